/*
 * Drives a score progress bar and the icons for sub-stages 1 and 2. Restart hides both icons and
 * collapses the bar to zero width. OnSubStageChanged pops an icon in from near zero with an
 * OutBack scale tween. OnScoreChanged tweens the bar's X scale to score divided by the current
 * level's endScore, capped at 1. Any running bar tween is killed first, so only one tween drives
 * the bar.
 */
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.Games.HamHam.gameModel;
using Assets.Scripts.Games.Common.GameModel;

namespace Assets.Scripts.Games.HamHam.hamHamUI
{
    public class HamHamFishIndicatorUI : MonoBehaviour
    {
        public RectTransform progressImg;
        public RectTransform fish_0;
        public RectTransform fish_1;
        public RectTransform fish_2;
        Tweener progressTween;

        void Start()
        {
            Restart();
        }

        public void Restart()
        {
            fish_2.gameObject.SetActive(false);
            fish_1.gameObject.SetActive(false);
            progressImg.localScale = new Vector3(0, 1, 1);

        }

        public void OnSubStageChanged(int index)
        {
            RectTransform subStageImg = null;

            if (index == 1)
            {
                subStageImg = fish_1;
            }
            else if (index == 2)
            {
                subStageImg = fish_2;
            }

            // Only indices 1 and 2 pick an icon; any other index leaves subStageImg null, and this
            // line then throws.
            subStageImg.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            subStageImg.gameObject.SetActive(true);
            subStageImg.DOScale(1, 1f).SetEase(Ease.OutBack);
        }

        public void OnScoreChanged(int x)
        {
            var totalProgressLength = GameBaseDm<HamHamDm, HamHamStageDm>.currentDm.currentLevel.endScore;
            // For example, a score of 150 with endScore 300 gives a scale of 0.5, and a score of
            // 360 gives 1.2, which is capped to 1 below.
            float scaleX = (float)x / (float)totalProgressLength;

            if (progressTween != null && progressTween.IsPlaying())
            {
                progressTween.Kill();
            }

            if(scaleX>1)
            {
                scaleX =1;
            }

            progressTween = progressImg.DOScaleX(scaleX,0.5f);
        }
    }
}
