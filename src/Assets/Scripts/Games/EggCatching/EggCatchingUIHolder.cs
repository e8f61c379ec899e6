/*
 * Holds the score label and writes the already formatted score text the scene passes in.
 */
using Assets.Scripts.Games.Common.GameComps.GmTextNotifier;
using Assets.Scripts.Mdl.Reward;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Games.EggCatching
{
    public class EggCatchingUIHolder : MonoBehaviour
    {
        public TextMeshProUGUI scoreLabel;

        public void SetScoreVal(string val)
        {
            this.scoreLabel.text = val;
        }
    }
}
