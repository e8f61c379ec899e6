/*
 * Holds a single Tag value on a GameObject, set in the inspector.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Pinpon
{
    public class TagManager : MonoBehaviour
    {
        public Tag myTag;
    }
}
