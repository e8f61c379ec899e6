/*
 * Adds a UI Button to its own game object in Awake, so the object becomes clickable. Each click
 * then either plays the named Animator state or rebinds the Animator, depending on a flag that
 * each click updates.
 */
using Assets.Scripts.App.Comp.SceneComp;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.IB.IBAnims
{
/// <summary>
/// bu animasyon bir game objecte atanır.
/// </summary>
public class BasicClickAndPlayAnimation : MonoBehaviour
{
	public string startAnimationName = "ttt2";

    public bool stopAnimSecondClick = true;
    private bool clickFlag;


    void Awake()
	{
        Button bt = this.gameObject.AddComponent<Button>();
        bt.onClick.AddListener(() => {
            OnMouseDownAction();
        });      

    }

    void OnMouseDownAction()
	{
		Animator anim = GetComponent<Animator>();

            if (this.stopAnimSecondClick)
            {
                // With stopAnimSecondClick on, clicks alternate: the first plays, the second
                // rebinds, and the third plays again. With it off, clickFlag is set true every
                // time, so every click plays.
                this.clickFlag = !this.clickFlag;
            }
            else
            {
                this.clickFlag = true;
            }
            if (this.clickFlag) 
            {
                anim.Play(this.startAnimationName);

            }
            else
            {
                Debug.Log("collision");
                anim.Rebind();            
            }
	}
}
}
