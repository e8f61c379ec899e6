/*
 * Serializable record pairing a name with a MonoBehaviour view reference and a fixedDisplay flag
 * that defaults to true.
 */
using UnityEngine;

namespace Assets.Scripts.App.Comp.SceneComp {
    [System.Serializable]
    public class SceneMediatorDm {
        public string name;
        public MonoBehaviour viewRef;
        public bool fixedDisplay=true;
    }
}
