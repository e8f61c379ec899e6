/*
 * Finds and caches the main IScene node, the component manager and two cameras from the root
 * objects of the scene named in currSceneDm. InitCache visits root objects in order and fills each
 * slot only while it is empty. The first root with an IScene becomes mainSceneNode, and if it also
 * provides a component manager, that manager is adopted. Otherwise a root carrying an
 * ISceneCompManager is adopted. Any remaining root with a Camera fills backCamera or mainCamera by
 * name. Whenever a manager is adopted, SetCompManager lets its non-null cameras replace either
 * camera found so far.
 */
using App.EvneMex;
using App.Core;
using Assets.Scripts.App.Comp.SceneComp;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Assets.Scripts.App.Comp.SceneComp
{
    public class SceneRootCache
    {
        public Camera mainCamera;
        public Camera backCamera;
        public IScene mainSceneNode;
        public ISceneCompManager compManager;
        public SceneResDm currSceneDm;
        public SceneRootCache(SceneResDm currSceneDm)
        {
            this.currSceneDm = currSceneDm;
        }
        public void InitCache()
        {
            
            // The scene must already be loaded, because its root objects are read directly.
            var scene = SceneManager.GetSceneByName(currSceneDm.name);
            foreach (var rootGo in scene.GetRootGameObjects())
            {
                if (this.mainSceneNode == null)
                {
                    var scene_ref = rootGo.GetComponent<IScene>();
                    if (scene_ref != null)
                    {
                        mainSceneNode = scene_ref;
                        if (scene_ref is ISceneCompProvider provider)
                        {
                            var cp_ref = provider.compManager;
                            SetCompManager(cp_ref);
                        }
                        // A root used as the scene node is not also checked for a manager or a
                        // camera.
                        continue;
                    }
                }
                if (this.compManager == null)
                {
                    var cp_ref = rootGo.GetComponent<ISceneCompManager>();
                    if (cp_ref != null)
                    {
                        SetCompManager(cp_ref);
                        continue;
                    }
                }

                if (this.mainCamera == null || this.backCamera == null)
                {
                    var cam_ = rootGo.GetComponent<Camera>();
                    if (cam_ != null)
                    {
                        var camName = rootGo.name.ToLower();
                        // Cameras whose root name contains "back" or "rear", in any case, go to
                        // backCamera, for example "RearCam". A later match doesn't replace an
                        // earlier one. Any other camera becomes mainCamera if that slot is still
                        // empty.
                        if (camName.IndexOf("back", System.StringComparison.InvariantCultureIgnoreCase) > -1 || camName.IndexOf("rear", System.StringComparison.InvariantCultureIgnoreCase) > -1)
                        {
                            if (this.backCamera == null)
                                this.backCamera = cam_;
                        }
                        else if (this.mainCamera == null)
                        {
                            this.mainCamera = cam_;
                        }
                    }
                }
            }
        }

        private void SetCompManager(ISceneCompManager _compManager)
        {
            compManager = _compManager;
            if (_compManager != null)
            {
                // The manager's cameras take priority: a non-null one overwrites a camera found
                // earlier by name. A null one leaves the earlier camera in place.
                var cm_mh = _compManager.GetFrontCamera();
                if (cm_mh != null)
                {
                    mainCamera = cm_mh;
                }
                var cm_fd = _compManager.GetRearCamera();
                if (cm_fd != null)
                {
                    backCamera = cm_fd;
                }
            }
        }
    }
}
