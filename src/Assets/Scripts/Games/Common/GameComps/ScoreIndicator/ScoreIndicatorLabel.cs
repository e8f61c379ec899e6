/*
 * Counts a Text label from currentScore toward targetScore in steps of `increment`, one step every
 * 0.05 seconds. UpdateFields takes the new score from a reward entity, works out a step of one
 * tenth of the difference (at least 1 in the direction of travel), and restarts the AnimateScore
 * coroutine. EndAnimate stops the loop once the target has been reached or passed, and snaps the
 * value to the exact target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Assets.Scripts.App.Comp.SceneComp;
using App.Dm;
using Assets.Scripts.Mdl.Reward.RewardViews;

namespace Assets.Scripts.Games.Common.GameComps.ScoreIndicator
{
    public class ScoreIndicatorLabel : MonoBehaviour,IRewardView,IViewNode, IScoreIndicator
    {
	    public UnityEngine.UI.Text label;
    
	    public long currentScore;
	    public long targetScore;
	    public long deltaScore;

	    float duration = 3;
	    public int increment;
	    int direction; // -1 = down, 1 = up
	    float perWaitTime;

	    /// <summary>
	    /// Without an assigned label, the Text on the same GameObject is used. Every score starts
	    /// at zero.
	    /// </summary>
	    void Start () {
		    if (label == null)
		    {
			    this.label = GetComponent<UnityEngine.UI.Text>();
		    }
		    this.currentScore = 0;
		    this.targetScore = 0;
		    this.deltaScore = 0;
	    }
	    public void UpdateField(string fieldName,int count){
            
	    }

	    public void UpdateFields(RewardDm.RewardEntity newEntity, RewardDm.RewardEntity oldEntity)
	    {
		    this.targetScore = newEntity.score;

		    this.deltaScore = this.targetScore - currentScore;
		    int skip = 10;
		    // Example: current 0, target 95 gives delta 95 and increment 9, so the label shows 9,
		    // 18 … 90, 99 before being clamped to 95. A delta of 7 gives increment 0, which the
		    // lines below replace with the direction, 1.
		    this.increment = (int)this.deltaScore / skip;
		    {
			    this.direction = this.deltaScore < 0 ? -1:1;
		    }
		    if (this.increment == 0)
		    {
			    this.increment = this.direction;
		    }

		    // An equal target starts no animation, so the label keeps whatever it last showed.
		    if (targetScore!=currentScore)
		    {
			    StopCoroutine(AnimateScore());
			    StartCoroutine(AnimateScore());
		    }
		    
	    }

	    /// <summary>
	    /// Checks overshoot relative to the direction: going up, it is done when current &gt;=
	    /// target, and going down when current &lt;= target. Either way current is set to target
	    /// before returning true.
	    /// </summary>
	    bool EndAnimate()
	    {
		    if (this.direction > 0)
		    {
			    if (this.targetScore <= this.currentScore)
			    {
				    this.currentScore = this.targetScore;
				    return true;
			    }
		    }else if(this.targetScore>= this.currentScore){
			    this.currentScore = this.targetScore;
			    return true;
		    }
		    return false;
	    }

	    IEnumerator AnimateScore()
	    {
		    while (!EndAnimate())
		    {
			    this.currentScore += increment;
                
			    label.text = currentScore.ToString();
			    yield return new WaitForSeconds(0.05f);
		    }
		    // Writes the clamped final value, because the last loop step may have displayed a
		    // value past the target.
		    label.text = currentScore.ToString();
	    }

    }
}
