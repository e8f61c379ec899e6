/*
 * Shows the play scene's score as a whole number, updating on every value the score stream emits
 * and starting at 0.
 */
using Assets.Scripts.Games.CaveRun.gameModel;
using TMPro;
using UnityEngine;
using UniRx;
using System;

namespace Assets.Scripts.Games.CaveRun.caveRunUI
{
    public class CaveRunFixedUI : MonoBehaviour
    {
        [SerializeField]
        public TextMeshProUGUI textLabel;

        public void InitUI(CaveRunPlayScene playScene)
        {
            playScene.score.Subscribe(
                (x) =>
                {
                    UpdateScoreField(x);
                }
            );

            UpdateScoreField(0f);
        }

        public void UpdateScoreField(float score)
        {
            // The cast truncates, so 12.9 shows as 12.
            textLabel.text = ((int)score).ToString();
        }
    }
}
