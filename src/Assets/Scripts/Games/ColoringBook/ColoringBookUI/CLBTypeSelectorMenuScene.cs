/*
 * Menu where the player picks a coloring game type. On Awake it drops each type button in from 177
 * units above its place, one after another, and fades in the other groups once the sequence ends.
 * Clicking a button reads the type number from the end of its name, stores it in the shared game
 * data and fires a scene command that loads that type's level select.
 */
using App.EvneMex;
using App.Core;
using App.Dm;
using Assets.Scripts.App.Commands;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.ColoringBook.ColoringBookUI
{
    public class CLBTypeSelectorMenuScene : AbstractSceneNode
    {
        public RectTransform[] buttons;
        public CanvasGroup[] fadeInAfterMoveList;



        public override void SetSceneDm(SceneResDm sceneDm)
        {
            base.SetSceneDm(sceneDm);

            Debug.Log("merhaba dostum  : " + sceneDm.name);
        }

        protected override void Awake()
        {
            base.Awake();

            // The groups start transparent and fade in only when the button sequence completes.
            foreach (var item in this.fadeInAfterMoveList)
            {
                item.alpha = 0;
            }

            var endPosArr = new Vector2[this.buttons.Length];
            var seq = DOTween.Sequence();

            int i = 0;

            foreach (var b in this.buttons)
            {
                var startPos = b.anchoredPosition;
                // The end position is taken before the offset is added, so each button lands back
                // on its layout place.
                endPosArr[i] = b.anchoredPosition;
                startPos.y += 177;
                b.anchoredPosition = startPos;

                // Each button stays inactive until the sequence reaches it.
                b.gameObject.SetActive(false);
                seq.AppendCallback(() =>
                {
                    b.gameObject.SetActive(true);
                });

                // Later buttons drop faster: 1.1 s for the first, 0.9 s for the second and 0.7 s
                // for the third.
                seq.Append(b.DOAnchorPosY(endPosArr[i].y, 1.1f - i * 0.2f).SetEase(Ease.OutBack));
                seq.AppendInterval(-.4f);

                // Only buttons that carry this component get a click handler.
                var btn = b.gameObject.GetComponent<CLBTypeSelectorMenuButton>();

                if (btn)
                {
                    btn.onClick.AddListener(() =>
                    {
                        BtnClickAction(b);
                    });
                }

                i++;
            }

            seq.OnComplete(() =>
            {
                foreach (var g in this.fadeInAfterMoveList)
                {
                    g.DOFade(1f, 1);
                }
            });
        }

        private void BtnClickAction(RectTransform item)
        {

            Debug.Log("hi " + item.name);

            // The part after the last underscore must be an integer, e.g. "btn_2" gives 2;
            // int.Parse throws otherwise.
            var strList = item.name.Split('_');
            int index = int.Parse(strList.Last());
            data.SetGameType(index);

            string sceneName = "";
            // 0 opens the image level select, 1 the free-style one, and any other number the maze
            // one.
            if (index == 0)
            {
                sceneName = "ColorinImageLevelSelect";
            }
            else if (index == 1)
            {
                sceneName = "ColoringBookFreeLevelSelect";
            }
            else
            {
                sceneName = "ColoringBookMazeLevelSelect";
            }

            if (sceneName != "")
            {
                // The group key and the scene key choose which scene the loader opens.
                var command = new SceneCommand()
                {
                    groupKey = "boyamaKitabi",
                    sceneKey = sceneName,
                    action = SceneAction.LoadGame
                };

                Facade.ins.Fire(command);
            }
        }

        public CBModel.ColoringBookDm data
        {
            // Reads the shared current instance, so the type stored here is what other code
            // reading currentDm gets.
            get { return CBModel.ColoringBookDm.currentDm; }
        }
    }
}
