/*
 * Holds inspector-set component and method indices, a private-visibility flag and parameter
 * values; no behavior is defined.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Belnovio
{
    public class CallMethodScript : MonoBehaviour
    {
        public int SelectedComponentIndex;
        public int SelectedMethodIndex;
        public bool IsShowPrivate;
        public object[] ParamterValues;
    }
}
