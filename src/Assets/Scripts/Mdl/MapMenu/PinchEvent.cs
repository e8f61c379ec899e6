/*
 * A serializable Unity event that carries two float arguments, so it can be wired up in the
 * Inspector.
 */
using System;
using UnityEngine.Events;

namespace Assets.Scripts.Mdl.MapMenu
{
    [Serializable]
    public class PinchEvent : UnityEvent<float, float>{}
}
