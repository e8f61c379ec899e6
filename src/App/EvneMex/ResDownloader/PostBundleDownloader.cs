/*
 * Keeps one component per bundle key, each on its own GameObject, that loads a single bundle into
 * memory on demand and raises onReady once it is usable. CreateInstance reuses the instance
 * registered for a key unless its download was aborted, in which case a new instance replaces it
 * in the static map. PrepareBundle moves the state from Idle to Downloading and then to Ready or
 * DownloadAborted. It uses BundleDownloader whenever the bundle is not already loaded. Destroying
 * the GameObject runs Clear, which unregisters the instance and unloads the bundle.
 */
using App.EvneMex.Helpers;
using Assets.Scripts.Common.Log;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace App.EvneMex.ResDownloader
{

    /// <summary>
    /// This class manage post, unnecessary, additional bundle assets.
    /// it could contains a few different named bundles. 
    /// </summary>
    public class PostBundleDownloader : MonoBehaviour
    {
        /// <summary>
        /// Shared across all instances and scenes and keyed by bundle key. It is created on first
        /// use.
        /// </summary>
        public static Dictionary<String, PostBundleDownloader> map;
        BundleDownloader bundleDownloader;

        public PostBundleState currState;
        public BundleResDm bundleDm { get; private set; }

        public event Action onReady;

        void Awake()
        {

        }

        /// <summary>
        /// just create instance of bundle post asset loader, may be preload bundle no x percentage or dose not be.
        /// </summary>
        /// <param name="bundleName"></param>
        /// <returns></returns>
        public static PostBundleDownloader CreateInstance(String bundleName)
        {
            // Resolves the bundle through ResManager's bundle manager before the lookup by key.
            return CreateInstance(ResManager.ins.bundleManager.GetBundle(bundleName));
        }


        public static PostBundleDownloader CreateInstance(BundleResDm bundleDm)
        {

            if (map == null)
            {
                map = new Dictionary<string, PostBundleDownloader>();
            }


            // An instance in any state other than DownloadAborted is returned unchanged, including
            // one that is still downloading.
            if (map.ContainsKey(bundleDm.key))
            {
                var rrx = map[bundleDm.key];
                if (rrx.currState != PostBundleState.DownloadAborted)
                {
                    return rrx;
                }
                else
                {
                    //hata sonrasında artık kurtarmayıp 
                    //yenisini olarak initialize ediyoruz.
                }
            }

            // new instance
            var go = new GameObject("postBundle-" + bundleDm.key, typeof(PostBundleDownloader));
            var ppx = go.GetComponent<PostBundleDownloader>();
            ppx.InitPostBundleDownloader(bundleDm);

            // Overwrites any aborted instance in the map. The old instance stays alive, and its
            // Clear later sees that it was replaced.
            map[bundleDm.key] = ppx;

            return ppx;
        }

        /// <summary>
        /// Starts Idle, or Ready when the bundle is already loaded, in which case PrepareBundle
        /// does nothing.
        /// </summary>
        public void InitPostBundleDownloader(BundleResDm bundleDm)
        {
            this.currState = PostBundleState.Idle;
            this.bundleDm = bundleDm;

            var currSceneDm = SceneMediator.ins.currentSceneDm;

            var assetBundle = bundleDm.GetBundle();
            if (assetBundle)
            {
                currState = PostBundleState.Ready;
            }
        }


        void PrepareSingleBundle(BundleResDm bundleDm)
        {
            // Only an Idle instance starts work. Calls made while downloading, ready or aborted
            // are ignored.
            if (currState != PostBundleState.Idle)
                return;

            currState = PostBundleState.Downloading;

            // This branch keeps the downloader in a field, so Clear can destroy it.
            if (bundleDm.needDownload)
            {
                bundleDownloader = new BundleDownloader(bundleDm, true);
                bundleDownloader.progress.Subscribe(
                    x =>
                    {
                    },
                    err =>
                    {
                        //hata durumunda subscribe terkedilmiş durumda. yeniden
                        //indirebilmek için ekstra subscribe ediliyor. 
                        //bundle Download edilmeye çalışıldığı yerde de aynı şey yapılıyor...
                        this.currState = PostBundleState.DownloadAborted;
                    },
                    () =>
                    {
                        // onReady fires before the downloader is released.
                        OnReady();
                        bundleDownloader.Destroy();
                    });
                bundleDownloader.StartDownload();
            }
            else
            {
                // A bundle already in memory becomes ready at once, so onReady can fire inside
                // PrepareBundle. Handlers must be attached before PrepareBundle is called.
                if (bundleDm.onMemory == true || bundleDm.GetBundle() != null)
                {
                    OnReady();
                }
                else
                {
                    // This downloader is not stored in a field, so Clear cannot stop it. Errors
                    // here mark the state as DownloadAborted.
                    var downloader = new BundleDownloader(bundleDm, true);
                    downloader.progress.Subscribe(
                        x =>
                        {
                        },
                        err =>
                        {
                            this.currState = PostBundleState.DownloadAborted;
                        },
                        () =>
                        {
                            OnReady();
                        });
                    downloader.StartDownload();
                }
            }
        }

        void OnReady()
        {
            var bundleDm = this.bundleDm;
            // The state changes before the event, so handlers already see Ready.
            currState = PostBundleState.Ready;
            onReady?.Invoke();
        }



        /// <summary>
        /// called from PostBundleDownloader Manager
        /// </summary>
        public void PrepareBundle()
        {
            PrepareSingleBundle(bundleDm);
        }

        public T LoadAsset<T>(String fileName) where T : UnityEngine.Object
        {
            return bundleDm.LoadAsset<T>(fileName);
        }

        public void SetAsPermanentBundle()
        {
            // Keeps the GameObject, and with it this instance's bundle, across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        public void Destroy()
        {
            // Destroying the GameObject triggers OnDestroy, which runs Clear.
            Destroy(gameObject);
        }

        void OnDestroy()
        {
            Clear();
        }

        public void Clear()
        {
            // replaced is true when the map holds a different instance for this key, as after an
            // aborted download was recreated. The map entry and the bundle then belong to the
            // newer instance and are left alone.
            bool replaced = map != null && bundleDm != null && map.ContainsKey(bundleDm.key) && map[bundleDm.key] != this;
            if (!replaced && map != null && bundleDm != null && map.ContainsKey(bundleDm.key))
            {
                map.Remove(bundleDm.key);
            }

            if (bundleDownloader != null)
            {
                bundleDownloader.Destroy();
                bundleDownloader = null;
            }

            // Unload(true) also destroys the assets already loaded from the bundle.
            if (bundleDm != null && !replaced)
            {
                bundleDm.UnloadBundle(true);
            }

            if (onReady != null)
            {
                onReady = null;
            }

            // Clearing bundleDm makes a second Clear skip the map and unload steps.
            bundleDm = null;
        }
    }
}
