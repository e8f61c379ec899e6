/*
 * Holds the loaded scene tree and the bundle lists. GetSceneDm looks a scene up in the tree and
 * prepares its bundle data before handing it out. Destroy releases the tree.
 */
using System.Collections.Generic;

namespace App.EvneMex
{
    public class ResDm
    {
        public SceneTreeDm sceneTree { get; set; }
        public List<BundleResDm> bundleList { get; set; }


        public List<BundleResDm> bundlePool;

        public ResDm()
        {
            this.bundlePool = new List<BundleResDm>();
        }

        public void SceneWillLoad(SceneResDm target)
        {
        }

        public void SceneWillUnload(SceneResDm target)
        {
        }

        public void SceneWillSwap(SceneResDm current, SceneResDm replace)
        {
        }

        /// <summary>
        /// Needs sceneTree to be set; InitSceneBundlesDm runs on every lookup, not just the first.
        /// </summary>
        public SceneResDm GetSceneDm(string sceneKey)
        {
            var scene = this.sceneTree.GetSceneDm(sceneKey);
            scene.InitSceneBundlesDm();

            return scene;
        }


        public void Destroy()
        {
            if (this.sceneTree != null)
            {
                this.sceneTree.Destroy();
                this.sceneTree = null;
            }
        }
    }
}
