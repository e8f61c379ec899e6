/*
 * Loads the asset bundles that a scene or a single request needs. Before loading a scene's
 * bundles, it unloads loaded bundles the scene does not list, unloads every temporary bundle, then
 * runs one BundleDownloader for the rest. Splash progress follows that download, and onReady runs
 * when it completes. Scene download errors hide the splash and, three seconds later, may reload
 * the main scene. Single-bundle requests add their bundle to tempBundleDmList, so the next scene
 * preparation or ClearTempBundles unloads it. Lookup helpers resolve bundles by key and files by
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using App.EvneMex.ResDownloader;
using App.Dm;
using Common.Extensions;
using Assets.Scripts.App.Comp.RallarexUI.RallarexSplash;
using Assets.Scripts.Common.Log;
using Assets.Scripts.App.Installers;
using static Assets.Scripts.App.Commands.SceneCommand;

namespace App.EvneMex
{
    public class BundleResManager
    {
        /// <summary>
        /// Bundles loaded through PrepareSingleBundle. They are unloaded on every scene preparation
        /// and by ClearTempBundles.
        /// </summary>
        public List<BundleResDm> tempBundleDmList;

        /// <summary>
        /// The scene last passed to PrepareSceneBundles; FallBackAction reads its key.
        /// </summary>
        private SceneResDm currSceneDm;  

        public static string bundleVersion { get; set; }

        public ResDm dm { get; private set; }

        /// <summary>
        /// Only the latest scene or single-bundle download is held here. Starting a new one stops
        /// the previous download.
        /// </summary>
        public BundleDownloader bundleDownloader { get; private set; }
         
        public BundleResManager(ResDm _dm)
        {
            dm = _dm;
            tempBundleDmList = new List<BundleResDm>();
        }


        /// <summary>
        /// Temporary bundles are unloaded here even if the new scene lists them.
        /// PrepareSceneBundles then sees them as not in memory and loads them again.
        /// </summary>
        private void UnloadNotUsingBundles(SceneResDm sceneDm)
        {
            List<BundleResDm> lst = sceneDm.GetAllBundleDm();
            var passiveBundles = dm.bundleList.Where(x => x.onMemory && !lst.Contains(x)).ToList();
            foreach (var forRemove in passiveBundles)
            {
                forRemove.UnloadBundle();
            }
            ClearTempBundles();
            System.GC.Collect();
        }

        public void UnloadAllBundles()
        {
            foreach (var forRemove in dm.bundleList.Where(x => x.onMemory).ToList())
            {
                forRemove.UnloadBundle();
            }
            ClearTempBundles();
        }

        public void ClearTempBundles()
        {
            foreach (var r in tempBundleDmList)
            {
                r.UnloadBundle();
            }
            tempBundleDmList.Clear();
        }

        /// <summary>
        /// Unloads and removes every temporary bundle except exclude. The loop stops when only the
        /// entries of exclude are left if exclude is in the list, otherwise when the list is empty.
        /// </summary>
        public void ClearTempBundles(BundleResDm exclude)
        {
            var coutVal = 0;
            if (tempBundleDmList.IndexOf(exclude) > -1)
            {
                coutVal = tempBundleDmList.Count(x => x == exclude);
            }
            // If exclude appears more than once in the list, every one of its entries is kept.
            while (tempBundleDmList.Count != coutVal)
            {
                // Entries are removed in the order PickRandom returns them. Drawing exclude does
                // nothing, and the loop draws again.
                BundleResDm r = tempBundleDmList.PickRandom();
                if (r != exclude)
                {
                    r.UnloadBundle();
                    tempBundleDmList.Remove(r);
                }
            }
        }


        /// <summary>
        /// Runs onReady once the bundle is loaded, or at once when it is already loaded. If a
        /// download is needed, it replaces the shared downloader and shows progress. Otherwise a
        /// separate local downloader loads it quietly. On error in either path onReady is not
        /// called. The first path only hides the splash when a current scene exists, and the second
        /// ignores errors.
        /// </summary>
        public void PrepareSingleBundle(BundleResDm bundleDm, System.Action onReady)
        {
            if (bundleDm.needDownload)
            {
                var preloaderMed = GetSplashMed();
                if (bundleDownloader != null)
                {
                    bundleDownloader.StopDownloading();
                }
                bundleDownloader = new BundleDownloader(bundleDm, true);
                preloaderMed.ShowProgressView(false);
                bundleDownloader.progress.Subscribe(
                    delegate (float x)
                    {
                        preloaderMed.ProgressTo(x);
                    },
                    delegate (System.Exception err)
                    {
                        var s = SceneChangeHandler.currentHandler.currSceneDm;
                        if (s != null)
                        {
                            preloaderMed.HideSplash();
                        }
                    },
                    delegate
                    {
                        onReady();
                        preloaderMed.HideSplash();
                        bundleDownloader.Destroy();
                    });
                // Registered before starting, so a scene change during the download still unloads
                // it.
                tempBundleDmList.Add(bundleDm);
                bundleDownloader.StartDownload();
            }
            else
            {
                if (bundleDm.onMemory || bundleDm.GetBundle() != null)
                {
                    onReady();
                    return;
                }
                var bd = new BundleDownloader(bundleDm, true);
                bd.progress.Subscribe(
                    delegate
                    {

                    },
                    delegate (System.Exception err)
                    {
                    },
                    delegate
                    {
                        onReady();
                    });
                tempBundleDmList.Add(bundleDm);
                bd.StartDownload();
            }
        }

        /// <summary>
        /// Prefers Alc.ins.splashMed, which can itself be null, then the Facade mediator, then a
        /// new SplashMediator.
        /// </summary>
        public SplashMediator GetSplashMed()
        {
            SplashMediator preloaderMed;
            if(Alc.ins != null)
            {
                preloaderMed = Alc.ins.splashMed;
            }
            else
            {
                preloaderMed = Facade.ins.GetMediator<SplashMediator>();
                if (preloaderMed == null)
                {
                    preloaderMed = new SplashMediator();
                }
            }
            return preloaderMed;
        }

        /// <summary>
        /// Sets currSceneDm first so FallBackAction sees this scene. It then unloads unused bundles
        /// before checking which scene bundles are still not in memory. When none remain, onReady
        /// runs synchronously and no downloader is created.
        /// </summary>
        public void PrepareSceneBundles(SceneResDm sceneDm, System.Action onReady)
        {
            currSceneDm = sceneDm;

            UnloadNotUsingBundles(sceneDm);

            var c = sceneDm.GetAllBundleDm().Where(x => !x.onMemory);
            if (c == null ||  c.Count() == 0)
            {
                onReady();
                return;
            }
            // This only chooses the splash display: a progress view with downloading text, or
            // blank text. A downloader is created either way, to load cached bundles.
            var needsDownload = sceneDm.NeedsBundleDownload();

            var preloaderMed = GetSplashMed();
            if (bundleDownloader != null)
            {
                bundleDownloader.StopDownloading();
            }
            bundleDownloader = new BundleDownloader(sceneDm);
            if (needsDownload)
            {
                preloaderMed.ShowProgressView(false);
                preloaderMed.SetText((LangDm.ins.Lcl("files_are_downloading")));
            }
            else 
            {
                if(preloaderMed != null)
                {
                    preloaderMed.SetText("");
                }
            }
            bundleDownloader.progress.Subscribe(
                    delegate (float x)
                    {
                        if(preloaderMed != null)
                        {
                            preloaderMed.ProgressTo(x);
                        }
                    },
                    delegate (System.Exception err)
                    {
                        var s = SceneChangeHandler.currentHandler.currSceneDm;
                        if (s != null)
                        {
                            preloaderMed.HideSplash();
                        }

                        // onReady is never called after an error. Recovery is left to
                        // FallBackAction, which runs three seconds later.
                        Observable.FromCoroutine(FallBackAction).Subscribe();
                    }, delegate
                    {
                        // onReady runs before the downloader is destroyed, so a callback that
                        // starts a new preparation replaces bundleDownloader first.
                        onReady();
                        bundleDownloader.Destroy();
                    });
            bundleDownloader.StartDownload();
        }

        /// <summary>
        /// Clears scene-change progress, then reloads MainScene only when the active scene is
        /// neither MainScene nor MapMenu and the requested scene is not MapMenu. For example,
        /// active "Level1" with requested "Level2" reloads MainScene, while requested "MapMenu"
        /// does nothing more.
        /// </summary>
        private System.Collections.IEnumerator FallBackAction()
        {
            yield return new WaitForSeconds(3);
            var demandedSceneName = currSceneDm.key;
            var currSceneName = SceneManager.GetActiveScene().name;

            SceneChangeHandler.ClearCurrentProgress();

            if (!currSceneName.Equals(App.Dm.SceneName.MainScene.ToString()))
            {
                if (!currSceneName.Equals(App.Dm.SceneName.MapMenu.ToString()))
                {
                    if (!demandedSceneName.Equals(App.Dm.SceneName.MapMenu.ToString()))
                    {
                        AppStartupManager.SetLangChangeFlag(true);
                        SceneManager.LoadScene(App.Dm.SceneName.MainScene.ToString());
                    }

                }
            }
        }

        /// <summary>
        /// Returns the bundles of every scene in the group, each counted once, the subset needing
        /// download, and the summed size of each list. Moving priorTo to the front lists its
        /// bundles first. For scenes A, B, C with priorTo C, the order becomes C, B, A.
        /// </summary>
        public (List<BundleResDm>, List<BundleResDm>, ulong, ulong) GetBundleInfoUnder(SceneGroupDm groupDm, SceneResDm priorTo = null)
        {
            var mainList = new List<BundleResDm>();
            var downloadList = new List<BundleResDm>();
            var s = groupDm.GetAllSceneDm();

            if (priorTo != null && s.Count > 1)
            {
                var o = s.IndexOf(priorTo);
                SceneResDm f = s[0];
                s[0] = priorTo;
                s[o] = f;
            }
            ulong tSize = 0;
            ulong dSize = 0;
            foreach (var si in s)
            {
                // Scene bundle data is initialised before it is read, so sizes and needDownload
                // come from current entries.
                si.InitSceneBundlesDm();
                var cbl = si.GetAllBundleDm();
                if (cbl != null)
                {
                    foreach (var cBundle in cbl)
                    {
                        if (!mainList.Contains(cBundle))
                        {
                            mainList.Add(cBundle);
                            // Uses size, which includes linked files after SetLinkedFiles.
                            tSize += cBundle.size;
                            if (cBundle.needDownload)
                            {
                                downloadList.Add(cBundle);
                                dSize += cBundle.size;
                            }
                        }
                    }
                }
            }
            return (mainList, downloadList, tSize, dSize);
        }

        
        /// <summary>
        /// From the bundles available for this language and platform, returns those flagged for
        /// download that are also not in memory.
        /// </summary>
        public List<BundleResDm> GetAllNeedDownloadBundles()
        {
            var ss = GetAvaibleBundles();

            var nss = ss.Where(x => x.needDownload && !x.onMemory).ToList();

            return nss;
        }

        /// <summary>
        /// Keeps bundles in the current language, dropping mobileOnly ones on PC and pcOnly ones
        /// elsewhere.
        /// </summary>
        public List<BundleResDm> GetAvaibleBundles()
        {
            var _lang = LangDm.GetLang();
            if (AlcConfig.isPc)
            {
                var bl = dm.bundleList.Where((x) => (x.lang == _lang && !x.mobileOnly)).ToList();
                return bl;
            }
            else
            {
                var bl = dm.bundleList.Where((x) => (x.lang == _lang && !x.pcOnly)).ToList();
                return bl;
            }
        }

        #region -=[ Main interface for request Asset ]=- 
        /// <summary>
        /// A null name or an unknown bundle only logs an error; execution continues to the load.
        /// </summary>
        internal T LoadAsset<T>(BundleFileNamePair pair) where T : UnityEngine.Object
        {
            if (pair.name == null)
            {
                Debug.LogError("bos pair geldi");
            }
            var b = GetBundle(pair.bundleName);
            if (b == null)
            {
                Debug.LogError($"{pair.bundleName} : isimli bundle getirilemedi ");
            }
            AssertBundleOnRequireList(b);
            return b.LoadAsset<T>(pair.name);
        }        

        public void AssertBundleOnRequireList(BundleResDm bundleDm)
        {
            
        }

        /// <summary>
        /// Resolves the bundle and file through GetFileBundle, then loads by the file entry's Name.
        /// </summary>
        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            BundleAndFile bf = GetFileBundle(name);
            return bf.bundle.LoadAsset<T>(bf.file.Name);
        }

        public BundleResDm GetBundle(string name)
        {
            // The key is compared with the lowercased name, and SingleOrDefault throws if two
            // bundles share a key.
            var f = dm.bundleList.SingleOrDefault(x => x.key == name.ToLower());
            return f;
        }

        public class BundleAndFile
        {
            public BundleResDm bundle;
            public BundleFileDm file;
        }

        /// <summary>
        /// A path uses its last two segments, so "x/ui/icon" looks for file "icon" in bundle "ui"
        /// and needs that bundle's fileList to be built. A missing file still returns a pair with a
        /// null file. A bare name returns the first bundle, in list order, whose built fileList has
        /// it, or null when none does.
        /// </summary>
        public BundleAndFile GetFileBundle(string fileName)
        {
            if (fileName.Contains("/"))
            {
                var s = fileName.Split('/');
                string bundleName = s[s.Length - 2].ToLower();
                string bf = s[s.Length - 1];
                var bsd = dm.bundleList.SingleOrDefault(x => x.key == bundleName);
                if (bsd == null)
                {
                    AlcLogger.Error($"{bundleName} isimli bundle bulunamadı");
                    return null;
                }
                var bf2 = bsd.fileList.SingleOrDefault(x => x.Name == bf);
                if (bf2 == null)
                {
                    UnityEngine.Debug.LogError($"{fileName} isimli file bundle sonucu bulunamadı");
                }
                return new BundleAndFile() { bundle = bsd, file = bf2 };
            }
            else
            {
                foreach (BundleResDm br in dm.bundleList)
                {
                    if (br.fileList != null)
                    {
                        var bf = br.fileList.SingleOrDefault(x=> x.Name == fileName);
                        if (bf != null)
                        {
                            return new BundleAndFile { bundle = br, file = bf };
                        }
                    }
                }
            }
            return null;
        }

        #endregion
        /// <summary>
        /// Drops references only. Temporary bundles are removed from the list without being
        /// unloaded.
        /// </summary>
        public void Destroy()
        {
            dm = null;
            if (bundleDownloader != null)
            {
                bundleDownloader.Destroy();
                bundleDownloader = null;
            }

            currSceneDm = null;
            if (tempBundleDmList != null)
            {
                tempBundleDmList.Clear();
                tempBundleDmList = null;
            }
        }

    }

}
