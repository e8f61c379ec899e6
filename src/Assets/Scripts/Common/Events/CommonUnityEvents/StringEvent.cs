/*
 * Serializable UnityEvent passing a string to listeners assigned in the Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Common.Events.CommonUnityEvents
{
    [Serializable]
    public class StringEvent : UnityEvent<string>
    {
    }
}
