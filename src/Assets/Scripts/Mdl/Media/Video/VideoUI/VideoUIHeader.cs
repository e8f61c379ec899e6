/*
 * Attaches to the video header object; it holds no state, and its Awake does nothing.
 */
using Assets.Scripts.App.Comp.AlcUI.UIButtons;
using Assets.Scripts.Games.Common.GameScoreView;
using UnityEngine;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    
    public class VideoUIHeader : MonoBehaviour
    {

        void Awake()
        {

        }

    }
}
