/*
 * An empty MonoBehaviour with no fields or behaviour.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Media.Video.VideoUI
{
    public class MimetoPcLayoutManager : MonoBehaviour
    {
        
    }
}
