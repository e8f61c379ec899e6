/*
 * Declares an empty scene component with no fields or behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Games.Okcu
{
    public class sceneSettings : MonoBehaviour
    {
    }
}
