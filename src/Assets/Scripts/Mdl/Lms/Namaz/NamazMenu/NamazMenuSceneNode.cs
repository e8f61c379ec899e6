/*
 * Entry point for the namaz menu scene. SetSceneDm loads LMS data for the scene's "target"
 * parameter only when no chapter is current. It then fills and lays out the tabs and saves -1 as
 * the last part index. OpenDownPanel shows the video download view held by an
 * LmsSharedAssetsProvider on the same GameObject.
 */
using Assets.Scripts.Mdl.Lms.lmsComp;
using App.EvneMex;
using App.Core;
using Assets.Scripts.Mdl.Lms.Menu.LmsMenuShared;
using Assets.Scripts.Mdl.Lms.Namaz.NamazPlayer;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.Media.Video.VideoDm;
using DG.Tweening;
using Lms.Dm;
 using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Mdl.Lms.Namaz.NamazMenu {
    public class NamazMenuSceneNode : MonoBehaviour, IScene {
        
        public NamazMenuTabManager tabManager;

        

        public void DestroyScene() {
            
        }

        public GameObject GetGameObject() {
            return gameObject;
        }

        public SceneResDm GetSceneResDm() {
            return null;
        }

        public void SetSceneDm(SceneResDm sceneDm) {
            
            var target = sceneDm.sceneParams.GetStringValue("target");
            // Data is loaded only when no chapter is current, so a chapter that is already loaded
            // is kept.
            if (LmsDataService.ins.currChapter == null) {
                LmsDataService.ins.InitLmsDm(target);
            }
            // This runs after the data load because the tab manager reads
            // LmsDataService.ins.treeDm to fill its panels.
            tabManager.InitTabManager();
            NamazVideoTracker.SaveLastPartIndex(-1);
        }

        public void OpenDownPanel() {
            // The provider must sit on this same GameObject, because GetComponent looks nowhere
            // else.
            var provider = gameObject.GetComponent<LmsSharedAssetsProvider>();
         
            provider.videoDownMed.ShowView();
        }
    }
    
}
