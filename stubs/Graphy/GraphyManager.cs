// Stand-in for Tayx.Graphy.GraphyManager (Graphy stats monitor): only the module state and position enums.
using UnityEngine;

namespace Tayx.Graphy
{
    public class GraphyManager : MonoBehaviour
    {
        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
        public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
    }
}
