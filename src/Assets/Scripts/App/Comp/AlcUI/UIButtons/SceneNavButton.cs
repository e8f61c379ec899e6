/*
 * Adds a click listener to the Button on this object. Each click fires a new SceneCommand built
 * from action, sceneKey and groupKey.
 */
using App.Dm;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.App.Comp.AlcUI.UIButtons
{
    public class SceneNavButton : MonoBehaviour
    {
        public SceneAction action = SceneAction.Default;

        public string sceneKey;
        public string groupKey;
        private void Start()
        {
            // The lambda reads the fields at click time, so changes made after Start still apply.
            // A Button component is required here.
            GetComponent<Button>().onClick.AddListener(() =>
            {
                global::App.EvneMex.Facade.ins.Fire(new Assets.Scripts.App.Commands.SceneCommand() { action = action, groupKey = groupKey, sceneKey = sceneKey });
            });
        }
        void Awake()
        {

        }
    }
}
