/*
 * Loads lesson assets for an Elifba scene from two bundles: the common bundle and the lesson's
 * bundle tagged "eb". InitProvider must run first. It publishes the instance through the static
 * current, creates one BundlePrefabProvider per bundle, and builds an atlas for each Atlas-type
 * resource entry of the lesson model. Sprite lookups then combine those atlases, the resource
 * table and the content bundle, and page views come from whichever bundle the page model selects.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Scripts.Common.CommonComps.PrefabProvider;
using Assets.Scripts.Common.Extensions;
using Assets.Scripts.Common.Extensions.GameObjectExt;
using Assets.Scripts.Common.FlashToUnity.F2UTexture;
using Assets.Scripts.Common.Utils;
using Lms.Elifba.EbSound;
using UnityEngine;
using UnityEngine.UI;

namespace Lms.Elifba
{
    public class EbAssetProvider : MonoBehaviour
    {
        /// <summary>
        /// Set by InitProvider and cleared in OnDestroy, so it is null before initialisation and
        /// after the object is destroyed.
        /// </summary>
        public static EbAssetProvider current;
        public BundlePrefabProvider sharedPrefabProvider;
        public BundlePrefabProvider contentPrefabProvider;
        public Dictionary<string,F2UTextureAtlas> atlasMap;
        /// <summary>
        /// Holds the lesson model's own dictionary, not a copy. It supplies atlas names, bundle
        /// asset name prefixes and the maxHeight used for scaling.
        /// </summary>
        private Dictionary<string, EbResNodeInfo> resInfoDic;
        public void InitProvider(App.EvneMex.SceneResDm sceneDm, EbLessonModel lessonModel)
        {
            current = this;
            sharedPrefabProvider = this.gameObject.AddComponentAsChild<BundlePrefabProvider>("sharedPrefabProvider");
            contentPrefabProvider = this.gameObject.AddComponentAsChild<BundlePrefabProvider>("contentPrefabProvider");
            
            var commonBundle = sceneDm.GetBundle(ElifbaConstants.ASSET_COMMON);
            var elifbaBundle = sceneDm.GetBundleByTag("eb");
            
            sharedPrefabProvider.InitProvider(commonBundle);
            contentPrefabProvider.InitProvider(elifbaBundle);

            atlasMap = new Dictionary<string, F2UTextureAtlas>();
            
            resInfoDic = lessonModel.resInfoDic;
            foreach (var pair in resInfoDic)
            {
                if (pair.Value.nodeType == EbResNodeType.Atlas)
                {
                    // The atlas is built from the entry's name and the content bundle but is
                    // stored under the entry's key, which is the key sprite lookups use.
                    var a = new F2UTextureAtlas(pair.Value.name, contentPrefabProvider.bundle);
                    atlasMap[pair.Key] = a;
                }
            }
        }

        private void WriteLineHeightInfo(string key, F2UTextureAtlas atlas, string fileName)
        {
        }

        public T LoadContentAsset<T>(string fileName) where T : Object
        {
            return contentPrefabProvider.bundle.LoadAsset<T>(fileName);
        }
        public T LoadSharedAsset<T>(string fileName) where  T : Object
        {
           return sharedPrefabProvider.bundle.LoadAsset<T>(fileName);
        }

        /// <summary>
        /// Looks up atlases only: for a key without an atlas it returns a null sprite with scale 1
        /// and does not try the bundle.
        /// </summary>
        public EbSprite TryGetAtlasSprite(string key, int index)
        {
            Sprite sprite = null;
            float scale = 1;
            if (atlasMap.ContainsKey(key))
            {
                sprite = atlasMap[key].GetSprite(key + index);
                // Scale is the texture height over the resource's maxHeight, e.g. a 256 pixel
                // texture with maxHeight 512 gives 0.5.
                scale = (float) sprite.texture.height / (float) resInfoDic[key].maxHeight;
            }

            return new EbSprite() {sprite = sprite, scale = scale};
        }
        /// <summary>
        /// Sprite names are the key followed by the index, e.g. key "k" with index 3 requests "k3"
        /// from the atlas.
        /// </summary>
        public EbSprite CreateEbSprite(string key, int index)
        {
            Sprite sprite = null;
            float scale;
            if (atlasMap.ContainsKey(key))
            {
                sprite = atlasMap[key].GetSprite(key + index);
            }
            else
            {
                // Keys without an atlas, such as Spread entries, load a sprite asset named after
                // the resource name plus the index.
                if (resInfoDic.TryGetValue(key, out var info))
                {
                    sprite = LoadContentAsset<Sprite>(info.name+index);
                }
                else
                {
                    Debug.LogError("key : "+key+" atlas keyi bulunamadı  aa");
                }
            }

            if (sprite == null)
            {
                Debug.LogError(key+"  : "+ index + " eb sprite  bulunamadı");
            }
            
            scale = (float) sprite.texture.height /(float)resInfoDic[key].maxHeight;
            return new EbSprite() {sprite = sprite, scale = scale};

        }
        /// <summary>
        /// Splits a name like "k12" into key "k" and index 12 using the first run of digits.
        /// Replace removes every occurrence of that run, so "a1b1" gives key "ab". A name without
        /// digits gives an empty match, and int.Parse throws FormatException.
        /// </summary>
        public EbSprite CreateEbSprite(string contentName)
        {
            string numberStr = Regex.Match(contentName, @"\d+").Value;
            int numbValue = int.Parse(numberStr);
            string key = contentName.Replace(numberStr, "");
            return CreateEbSprite(key, numbValue);
        }

        public GameObject CreateSharedAsset(string viewName)
        {
            return sharedPrefabProvider.Create(viewName);
        }
        
        public GameObject LoadPageView(EbPageBaseModel pageModel)
        {
            GameObject view = null;
            
            var viewName = pageModel.viewName;
            
            if (string.IsNullOrEmpty(viewName))
            {
                Debug.LogError(viewName+"  pageview name bos"+ pageModel.pageType.ToString());
            }
            
            // sharedView picks the provider of the common bundle; otherwise the view is created
            // from the lesson's own bundle.
            if (pageModel.sharedView)
            {
                view = sharedPrefabProvider.Create(viewName);
            }
            else
            {
               view =  contentPrefabProvider.Create( viewName);
            }
            Debug.Log(" pageview : " + viewName  +" type : "+ pageModel.pageType.ToString() +  "  shared : " + pageModel.sharedView.ToString());
            Debug.Log("rp"+contentPrefabProvider.bundle.filesRootPath);
            Debug.Log("rx "+contentPrefabProvider.bundle.name);
            return view;
        }

        private void OnDestroy()
        {
            current = null;
        }
    }
}
