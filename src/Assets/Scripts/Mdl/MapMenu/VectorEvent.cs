/*
 * A serializable Unity event that carries one Vector2 argument, so it can be wired up in the
 * Inspector.
 */
using System;
using UnityEngine.Events;

namespace Assets.Scripts.Mdl.MapMenu
{
    [Serializable]
    public class VectorEvent : UnityEvent<UnityEngine.Vector2>{}
}
