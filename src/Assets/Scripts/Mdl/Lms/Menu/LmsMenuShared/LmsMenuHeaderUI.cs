/*
 * Header bar for LMS menu scenes. Its back button fires a BacktoMapMenu SceneCommand through the
 * facade, and Initialize sets the title from the scene's "title" parameter. DestroyComp does
 * nothing, and keyName always reads as an empty string and ignores assignment.
 */
using Assets.Scripts.App.Comp.SceneComp;
using App.EvneMex;
using App.Dm;
using Assets.Scripts.App.Commands;
using Lms.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.Menu.LmsMenuShared {
    public class LmsMenuHeaderUI : MonoBehaviour, IViewComp, IViewNode {
        public Text titleLabel;
        public Button backButton;

        private void Start() {
            // The listener is added in Start, so the back button does nothing before Start runs.
            backButton.onClick.AddListener(() => { BackAction();});
        }
       

        public void BackAction() {
            global::App.EvneMex.Facade.ins.Fire<SceneCommand>(new SceneCommand() {
                action = SceneAction.BacktoMapMenu
            });
        }

        public void Initialize(SceneResDm dm) {
            titleLabel.text = dm.sceneParams.GetStringValue("title");
        }

        public void DestroyComp() {
        }

        public string keyName { get=>"";
            set {} }
    }
   
}
