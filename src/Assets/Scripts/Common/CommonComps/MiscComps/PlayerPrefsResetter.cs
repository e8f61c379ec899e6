/*
 * Empty MonoBehaviour component that declares no fields, methods or Unity callbacks.
 */
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.MiscComps
{
    public class PlayerPrefsResetter : MonoBehaviour
    {
    }
}
