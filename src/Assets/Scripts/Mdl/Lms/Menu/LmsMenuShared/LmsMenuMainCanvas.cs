/*
 * Scene root for an LMS menu. It sends a ContentPlayCommand named after whichever button is
 * clicked. Buttons whose names end in "UIB" are left out of this wiring. The back button returns
 * to the map menu. SetSceneDm ignores its input and GetSceneResDm returns null.
 */
using System.Linq;
using Assets.Scripts.App.Commands;
using App.EvneMex;
using App.Core;
using App.Dm;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Mdl.Lms.Menu.LmsMenuShared {
    public class LmsMenuMainCanvas : MonoBehaviour, IScene {
        public Button backButton;

        private void Awake() {
            // FindObjectsOfType only returns active objects that exist when Awake runs, so buttons
            // created or activated later get no listener.
            var btnList = FindObjectsOfType<Button>().ToList();
            foreach (var item in btnList) {
                if (!item.name.EndsWith("UIB")) {
                    // Each loop pass captures its own item, so each listener reports the name of
                    // its own button.
                    item.onClick.AddListener(() => { MenuBtnClick(item.name);});
                }
            }

            backButton.onClick.AddListener(() => { BackAction();});
        }


        public void BackAction() {
            global::App.EvneMex.Facade.ins.Fire<SceneCommand>(new SceneCommand() {
                action = SceneAction.BacktoMapMenu
            });
        }

     

        public void SetSceneDm(SceneResDm sceneDm) {
          
            
        }

        private void MenuBtnClick(string btnName) {
            Debug.Log("tiklandi " + btnName + " key : " + btnName);
            // The button's GameObject name is used as the chapter name, so a button named "abdest"
            // fires a command with chapterName "abdest".
            global::App.EvneMex.Facade.ins.Fire<ContentPlayCommand>(new ContentPlayCommand() {
                chapterName =  btnName
            });
        }

        public GameObject GetGameObject() {
            return gameObject;
        }

        public void DestroyScene() {
           
        }

        public SceneResDm GetSceneResDm() {
            return null;
        }
    }

   
}
