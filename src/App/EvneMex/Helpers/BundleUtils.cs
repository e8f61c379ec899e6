/*
 * Static shortcuts that find bundles in the current scene of SceneMediator by tag, by name or by a
 * name with a locale suffix, and load an asset from a named bundle.
 */
using App.Dm;
using System;
using UnityEngine;

namespace App.EvneMex.Helpers
{
    public class BundleUtils
    {
        public static BundleResDm GetBundleByTag(String tag)
        { return SceneMediator.ins.currentSceneDm.GetBundleByTag(tag); }

        public static BundleResDm GetBundleByName(String name)
        { return SceneMediator.ins.currentSceneDm.GetBundle(name); }

        public static BundleResDm GetLocaleBundleByName(String bundlePrefixName)
        {
            // The bundle name is the prefix, an underscore and the current langSt. For example,
            // prefix "ui" with langSt "en" looks up "ui_en".
            return SceneMediator.ins.currentSceneDm.GetBundle(bundlePrefixName + "_" + LangDm.ins.langSt);
        }

        public static T LoadAsset<T>(string bundleName, string fileName) where T : UnityEngine.Object
        {
            var b = SceneMediator.ins.currentSceneDm.GetBundle(bundleName) as BundleResDm;
            return b.LoadAsset<T>(fileName);
        }
    }
}
