/*
 * Loads the resource description XML, turns it into a ResDm and builds a BundleResManager over it.
 * Both dm and bundleManager stay null until the loader's ready event fires; at that point the
 * loader is destroyed and IsReady starts returning true. After that, the LoadAsset overloads and
 * PrepareSceneBundles pass their work to the bundle manager, so callers need IsReady to be true
 * first. The instance is reachable through the static ins from Initialize until Destroy.
 */
using App.EvneMex.Helpers;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Log;
using Assets.Scripts.Mdl.Reward;
using UnityEngine;
using UnityEngine.Networking;
 using Assets.Scripts.Common.Extensions;
using System;
using App.Core;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace App.EvneMex
{
    public class ResManager : IAsySingletion, ISingletion
    {
        private float _progress;

        private ResXmlLoader xmlLoader;
        private bool _isReady;
        
        
        
        public static ResManager ins { get; private set; }
        public BundleResManager bundleManager{ get; private set; }
        
        public ResDm dm { get; private set; }


        public ResManager()
        {
            _isReady = false;
             _progress = 0;
        }
        
        public void Initialize()
        {
            ins = this;
            xmlLoader = new ResXmlLoader();
             
            // The listener is attached before LoadLocal is called, so the result is handled even
            // if it arrives during that call.
            xmlLoader.readyEvent.AddListener((result) =>
            {
                var xmlParser = new ResXmlParser();
                this.dm = xmlParser.CreateResDm(result);
                this.bundleManager = new BundleResManager(this.dm);
                this.RVCGoOnAction();
            });
            xmlLoader.LoadLocal();
        }
        
        
        public void PrepareSceneBundles(SceneResDm sceneDm,Action onReady)
        {
            // When bundle loading is switched off in config, onReady runs at once, synchronously,
            // and the bundle manager is not used.
            if (!Dm.AlcConfig.BUNLE_LOAD_ACTIVE)
            {
                onReady();
                return;
            }
            this.bundleManager.PrepareSceneBundles(sceneDm,onReady);
        }
        
        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            return this.bundleManager.LoadAsset<T>(name);
        }
        
        public T LoadAsset<T>(BundleFileNamePair pair) where T : UnityEngine.Object
        {
            return this.bundleManager.LoadAsset<T>(pair);
        }
        
        
        /// <summary>
        /// Wraps the two names into a BundleFileNamePair, so this behaves like the pair overload.
        /// </summary>
        public T LoadAsset<T>(string fileName,string bundleName) where T:UnityEngine.Object
        {
            return this.bundleManager.LoadAsset<T>(new BundleFileNamePair()
            {
                bundleName = bundleName,
                name = fileName
            });
        }
        
        private void RVCGoOnAction()
        {
            // The loader is no longer needed once the XML is parsed, so it is released before the
            // manager reports ready.
            this.xmlLoader.Destroy();
            this._isReady = true;
        }
        
        public void NoNewVersionFoundAction()
        {
        }

        public void NewVersionFoundAction(ResCompareResultDm resDm)
        {
        }
        
        public bool IsReady() => _isReady;
        public float progress() => _progress;
        
        public void Destroy()
        {
            ins = null;
            if (this.bundleManager != null)
            {
                this.bundleManager.Destroy();
            }
            this.xmlLoader = null;
            
            // The dm is destroyed after the bundle manager that was built from it.
            if (this.dm != null)
            {
                this.dm.Destroy();
                this.dm = null;
            }
             
        }
    }
}
