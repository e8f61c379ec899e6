/*
 * Resolves prefabs by loading a named GameObject asset from the BundleResDm given to InitProvider,
 * so InitProvider must run before any base creation call.
 */
using App.EvneMex;
using Assets.Scripts.App.Dm;
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.PrefabProvider
{
    public class BundlePrefabProvider : BasePrefabProvider
    {

        public BundleResDm bundle;

        public void InitProvider(BundleResDm bundle)
        {
            this.bundle = bundle;
        }

        public override GameObject FindPrefab(string viewName)
        {
            return bundle.LoadAsset<GameObject>(viewName);
        }
    }
}
