/*
 * Connects the current level's reactive score and lives to their labels and to the fish indicator.
 * The dm property re-reads the play scene's current level on every access. ResetView subscribes to
 * properties that the level's Reset creates, so it must run after that Reset. A ReactiveProperty
 * pushes its current value on Subscribe, so the labels update at once. CreateCatchedFishUI clones
 * the template that InitUIView hides and shows the copy.
 */
using Assets.Scripts.Games.HamHam.gameModel;
using TMPro;
using UnityEngine;
using UniRx;

namespace Assets.Scripts.Games.HamHam.hamHamUI
{
    public class HamHamUIView : MonoBehaviour
    {
        public TextMeshProUGUI scoreLabel;
        public TextMeshProUGUI liveCountLabel;
        public HamHamFishIndicatorUI fishIndicator;
        public HamHamCatchedFishUI catchedFishUI;

        HamHamStageDm dm { get { return HamHamPlayScene.ins.gameDm.currentLevel; } }

        void Awake()
        {

        }

        void Start()
        {
        }

        public void InitUIView()
        {
            catchedFishUI.gameObject.SetActive(false);
        }

        public void ResetView()
        {
            // Each score change updates the label and also rescales the progress bar.
            dm.totalScore.Subscribe(x =>
            {
                scoreLabel.text = x.ToString();
                fishIndicator.OnScoreChanged(x);
            });

            dm.liveCount.Subscribe(x =>
            {
                liveCountLabel.text = x.ToString();
            });

            fishIndicator.Restart();
        }

        public void OnSubStageChanged(int index)
        {
            fishIndicator.OnSubStageChanged(index);
        }

        public HamHamCatchedFishUI CreateCatchedFishUI()
        {
            // The hidden template stays in place; only the clone, parented under this view, is
            // shown.
            var ui = Instantiate(catchedFishUI,transform);
            ui.gameObject.SetActive(true);
            return ui;
        }
    }
}
