/*
 * Serializable UnityEvent passing an int to listeners assigned in the Inspector.
 */
using UnityEngine.Events;

namespace Assets.Scripts.Common.Events.CommonUnityEvents
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int>
    {
    }
}
