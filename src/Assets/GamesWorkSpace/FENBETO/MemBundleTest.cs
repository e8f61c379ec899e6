/*
 * Measures how long it takes to load one Unity asset bundle from a file on disk and fetch a Sprite
 * named "hac_giris" from it. Start clears Unity's bundle cache, sets the bundle path and starts
 * the BeginLoadTest2 coroutine. Each coroutine polls the asynchronous load once per frame and logs
 * its progress. When the bundle loads, the coroutine loads the sprite, logs the elapsed
 * milliseconds and unloads the bundle. BeginLoadTest does the same steps but reads the bundle
 * through a FileStream rather than by path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

namespace Assets.GamesWorkSpace.FENBETO
{
    public class MemBundleTest : MonoBehaviour
    {
        string path;
        private void Start()
        {
            Caching.ClearCache();
            Debug.Log("cach temizlendi");
            path = @"D:\WorkSpace\ZenvaTra\Unity\ZenvaTra\ZenvaTra (2)\AssetBundles\lms_menu_hac";
            path = @"D:\WorkSpace\ZenvaTra\Unity\ZenvaTra\ZenvaTra (2)\AssetBundles\lms_menu_hac\a46f1a70913fabc6ce14e41560a2e8b8\__data";

            path = @"D:\WorkSpace\ZenvaTra\Unity\ZenvaTra\ZenvaTra (2)\AssetBundles\StandaloneWindows64\lms_menu_hac";

            // Converts backslashes to forward slashes before the path is checked and passed to the
            // loader.
            path = path.Replace("\\","/");

            // A missing file is only logged; the coroutine still starts, and no bundle is
            // produced, so it ends in the failure branch.
            if (!File.Exists(path))
            {
                Debug.LogError(path + " not exist");
            }
            StartCoroutine(BeginLoadTest2());
        }

        IEnumerator BeginLoadTest()
        {
            var startTime = System.DateTime.Now;
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            var myLoadedAssetBundleCor = AssetBundle.LoadFromStreamAsync(fs);

            // Yielding null resumes the coroutine on the next frame, so progress is logged once
            // per frame until the load finishes.
            while (!myLoadedAssetBundleCor.isDone)
            {
                Debug.Log("myLoadedAssetBundle.progress : " + myLoadedAssetBundleCor.progress);
                yield return null;
            }

            var myLoadedAssetBundle = myLoadedAssetBundleCor.assetBundle;

            // Unity's bool conversion on an object is false when the load produced no bundle.
            if (myLoadedAssetBundle)
            {
                Debug.Log("yükleme yapıldı");

                var textAsset = myLoadedAssetBundle.LoadAsset<Sprite>("hac_giris");

               
                Debug.Log(textAsset);

                if (textAsset == null)
                {
                    Debug.Log("prefab bull geldi");
                }

                // Elapsed time runs from before the bundle load to after the sprite load, so it
                // covers both steps.
                var duration = (System.DateTime.Now - startTime).TotalMilliseconds;

                Debug.Log("ms : " + duration);

                // Unload(false) frees the bundle but keeps assets already loaded from it, such as
                // the sprite.
                myLoadedAssetBundle.Unload(false);
            }
            else
            {
                Debug.Log("bundle yüklenemedi  ..............");
            }
        }


        IEnumerator BeginLoadTest2()
        {
            var startTime = System.DateTime.Now;

            var myLoadedAssetBundleCor = AssetBundle.LoadFromFileAsync(path);

            while (!myLoadedAssetBundleCor.isDone)
            {
                Debug.Log("myLoadedAssetBundle.progress : " + myLoadedAssetBundleCor.progress);
                yield return null;
            }

            var myLoadedAssetBundle = myLoadedAssetBundleCor.assetBundle;

            if (myLoadedAssetBundle)
            {
                Debug.Log("yükleme yapıldı");

                var textAsset = myLoadedAssetBundle.LoadAsset<Sprite>("hac_giris");


                Debug.Log(textAsset);

                if (textAsset == null)
                {
                    Debug.Log("prefab bull geldi");
                }

                var duration = (System.DateTime.Now - startTime).TotalMilliseconds;

                Debug.Log("ms : " + duration);

                myLoadedAssetBundle.Unload(false);
            }
            else
            {
                Debug.Log("bundle yüklenemedi  ..............");
            }
        }
    }
}
