/*
 * Serializable UnityEvent passing a float to listeners assigned in the Inspector.
 */
using UnityEngine.Events;

namespace Assets.Scripts.Common.Events.CommonUnityEvents
{
    [System.Serializable]
    public class FloatEvent : UnityEvent<float>
    {
    }
}
