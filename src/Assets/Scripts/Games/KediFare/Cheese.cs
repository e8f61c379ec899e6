/*
 * Maps a cheese's size to a score: Big gives 10 and Small gives 5, and any other enum value falls
 * back to 1.
 */
using Assets.Scripts.Games.KediFare;
using Assets.Scripts.Mdl.Media.Sound;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Games.KediFare
{
    public class Cheese : MonoBehaviour
    {
        public enum CheeseType { Big, Small }
        public CheeseType type;

        public int GetPoint()
        {
            if (type == CheeseType.Big)
            {
                return 10;
            }
            else if (type == CheeseType.Small)
            {
                return 5;
            }
            return 1;
        }
    }
}
