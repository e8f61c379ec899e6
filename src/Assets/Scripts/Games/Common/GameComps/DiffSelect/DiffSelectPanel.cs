/*
 * Panel component exposing OnDiffSelectClick, which receives the chosen difficulty level as an
 * int.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Common.GameComps.DiffSelect
{
    public class DiffSelectPanel : MonoBehaviour
    {
        void Start()
        {
        }

        public void OnDiffSelectClick(int level)
        {
        }
    }
}
