/*
 * Tracks one asset bundle's download and cache state, its loaded AssetBundle, its file list and
 * its tags. InitBundleInfo must run after name, key, fileHash and bundleSize are set. It derives
 * the local and remote paths and decides needDownload by looking for the exact hash in Unity's
 * cache for that key. SetBundle, and the two completion callbacks that call it, make the bundle
 * resident (onMemory). UnloadBundle reverses this and also closes fileStream. InitFileList needs a
 * loaded bundle, and file lookups use the loaded bundle when present, otherwise fileList.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using App.Dm;
using Assets.Scripts.Common.Log;
using Assets.Scripts.App.EvneMex.Helpers;
using Assets.Scripts.App.Dm.DirDm;

namespace App.EvneMex
{

    /// <summary>
    /// Pairs an asset name with a bundle key for BundleResManager.LoadAsset, which lowercases the
    /// bundle name before matching.
    /// </summary>
    public struct BundleFileNamePair
    {
        public BundleFileNamePair(string name, string bundleName)
        {
            this.name = name;
            this.bundleName = bundleName;
        }
        internal string bundleName;
        internal string name;
    }

    public class BundleResDm : BaseResDm
    {

        #region -=[Properties]=-

        public List<BundleResDm> reqList;
        public List<BundleFileDm> fileList;
        public List<BundleLinkedFileDm> linkedFileList;
        public string[] reqStringList;

        public string bundleLocalPath;
        public string filesRootPath;
        public string[] tags;

        public string key;

        public string name;

        public string fileHash;

        public uint version;

        public uint crc;

        public AlcLang lang;
        public bool inApp { get; private set; }

        private VersionData inAppData;
        
        public bool pcOnly;
        public bool mobileOnly;

        public ulong bundleSize;

        /// <summary>
        /// Total download size: bundleSize alone after InitBundleInfo, plus the linked files' sizes
        /// after SetLinkedFiles.
        /// </summary>
        public ulong size;

        public bool existOnDisc { get; set; }

        public string remotePath;

        private AssetBundle bundle;

        public bool needDownload { get; private set; }

        public bool onMemory { get; private set; }

        public bool downloaded;

        public CollectiveBundleGroup bundleGroup;

        public static bool forceHashControl = false;

        #endregion
        public BundleResDm() : base() 
        {
            downloaded = false;
            inApp = false;
        }

        public void InitBundleInfo()
        {
            size = bundleSize;
            bundleLocalPath = Application.persistentDataPath + "/Bundles" + "/" + name;
            remotePath = AlcUrlProvider.GetBundleUrl(name);

            // Hash128.Parse reads fileHash as a hex hash string.
            var hs = Hash128.Parse(fileHash);

            

            // An in-app copy is recorded only when the helper is enabled and reports a valid one.
            // CanUseInAppBundle later checks it against crc.
            if (InAppBundleHelper.enable)
            {
                var (tf, data) = InAppBundleHelper.Instance.HasValidInAppBundle(this);
                if (tf)
                {
                    inApp = true;
                    inAppData = data;
                }
            }

            List<Hash128> cachedHashes = new List<Hash128>();
            // Fills the list with every hash Unity's cache holds for this key.
            Caching.GetCachedVersions(key, cachedHashes);

            var cacheCount = cachedHashes.Where(x => x == hs).Count();

            // Only an exact match with fileHash counts as cached. A cache holding only other
            // hashes logs a message and leaves needDownload true.
            if (cacheCount > 0)
            {
                needDownload = false;
                downloaded = true;
            }
            else
            {
                if (cachedHashes.Count() > 0)
                {
                    Debug.Log($"missing bundle hash key  :   {key}  hash {fileHash}  c   : {cacheCount}/{cachedHashes.Count()}");
                }
                needDownload = true;
                downloaded = false;
            }
            if (!forceHashControl && !needDownload && cachedHashes.Count() > 0)
            {
                needDownload = false;
                downloaded = true;
            }
        }
        
        /// <summary>
        /// With FORCE_ADB_LOAD set, or with no bundle loaded, nothing is read from a bundle. Every
        /// miss logs a warning and returns null.
        /// </summary>
        public T LoadAsset<T>(string fileName) where T : UnityEngine.Object
        {
            T o = default(T);
            if (!AlcConfig.FORCE_ADB_LOAD)
            {
                if (bundle != null)
                {
                    o = bundle.LoadAsset<T>(fileName);
                }
            }
            if (o != null)
            {
                return o;
            }
            else
            {
                if (o == null)
                {
                    Debug.LogWarning(name + " paketinde " + fileName + " dosyası yok");
                }
            }

            return o;
        }

        public bool HasTag(string tagName)
        {
            if (tags == null)
            {
                return false;
            }
            bool tf = tags.Contains(tagName);
            return tf;
        }

        /// <summary>
        /// When the bundle is loaded, it answers the query directly. Otherwise the name is matched
        /// against fileList, and SingleOrDefault throws if two entries share the name.
        /// </summary>
        public bool HasFile(string fileName)
        {
            if (bundle != null)
            {
                return bundle.Contains(fileName);
            }
            else
            {
                if (fileList != null && fileList.Count() > 0)
                {
                    BundleFileDm bpd = fileList.SingleOrDefault(x => x.Name == fileName);
                    return bpd == null ? false : true;
                }
                return false;
            }
        }
                
        /// <summary>
        /// onMemory ends up false even when no bundle or stream was held. By default, objects
        /// already loaded from the bundle are unloaded too.
        /// </summary>
        public void UnloadBundle(bool unloadAllLoadedObjects = true)
        {
            AlcLogger.ELog($"{name} : bundle unload oldu");
            if (bundle)
            {
                bundle.Unload(unloadAllLoadedObjects);
                bundle = null;
            }
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream = null;
            }
            onMemory = false;
        }

        public FileStream fileStream;

        /// <summary>
        /// A finished download also marks the bundle as downloaded.
        /// </summary>
        public void OnDownloadCompleted(AssetBundle assetBundle)
        {
            SetBundle(assetBundle);
            needDownload = false;
            downloaded = true;
            existOnDisc = true;
        }

        /// <summary>
        /// Unlike OnDownloadCompleted, a stream load leaves downloaded unchanged, so
        /// CanUseInAppBundle can still return true afterwards.
        /// </summary>
        public void OnStreamLoadCompleted(AssetBundle assetBundle)
        {
            SetBundle(assetBundle);
            needDownload = false;
            existOnDisc = true;
        }

        /// <summary>
        /// Returns the matching entry's Path, or an empty string when no entry in fileList has that
        /// name.
        /// </summary>
        public string GetFilePath(string fileKey, string extension = "")
        {
            string vals = "";
            var f = GetFileDm(fileKey);
            if (f != null)
            {
                return f.Path;
            }
            return vals;
        }

        public BundleFileDm GetFileDm(string fileKey)
        {
            if (fileList == null || fileList.Count() == 0)
            {
                return null;
            }
            return fileList.SingleOrDefault(x => x.Name == fileKey);
        }

        public void SetBundle(AssetBundle assetBundle)
        {
            bundle = assetBundle;
            onMemory = true;
        }

        public AssetBundle GetBundle()
        {
            return bundle;
        }

        /// <summary>
        /// Builds the list from the loaded bundle's asset names once. It does nothing when no
        /// bundle is loaded or the list already exists.
        /// </summary>
        public void InitFileList()
        {
            if (!bundle)
            {
                return;
            }
            if (fileList == null)
            {
                fileList = new List<BundleFileDm>();
                var allFilesFullName = bundle.GetAllAssetNames();
                foreach (var fullName in allFilesFullName)
                {
                    var bpd = new BundleFileDm(fullName);
                    fileList.Add(bpd);
                }
            }
        }

        /// <summary>
        /// Replaces any earlier linked list and recomputes size from bundleSize. With bundleSize
        /// 100 and linked sizes 20 and 30, size becomes 150.
        /// </summary>
        public void SetLinkedFiles(params BundleLinkedFileDm[] _linkedFilelist)
        {
            linkedFileList = _linkedFilelist.ToList();
            var addValue = linkedFileList.Sum(x => (long)x.Size);
            size = bundleSize + (ulong)addValue;
        }

        /// <summary>
        /// True only when the helper is enabled, a valid in-app copy exists and no download has
        /// completed. A crc mismatch rejects it only while the network is reachable, so offline a
        /// mismatched in-app copy is still allowed.
        /// </summary>
        public bool CanUseInAppBundle()
        {
            bool tf = InAppBundleHelper.enable && inApp && (!downloaded);
            if (tf && inAppData != null)
            {
                if (this.crc != inAppData.crc && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    Debug.Log("inapp bundle crc uyumsuz ");
                    return false;
                }
            }
            return tf;
        }
    }
}
