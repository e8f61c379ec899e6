/*
 * Serializable UnityEvent passing a Vector3 to listeners assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Common.Events.CommonUnityEvents
{
    [System.Serializable]
    public class Vector3Event : UnityEvent<Vector3>
    {

    }
}
