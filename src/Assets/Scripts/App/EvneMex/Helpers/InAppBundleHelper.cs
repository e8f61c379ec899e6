/*
 * Finds out which asset bundles ship inside the app and copies the app's initial data files out of
 * streaming assets. InAppBundleHelper is a singleton created through InitSingletion. Its
 * Initialize locates a Bundles folder, reads info.dat as JSON into dataList, and sets enable,
 * which gates every HasValidInAppBundle lookup by bundle name. InitialFileMover starts work in its
 * constructor. It reads RsFile.dat, stores a copy, decrypts it into XML and parses it into the
 * file tree. It then fetches each file not yet on disk and writes it under persistentDataPath with
 * a .dat extension, and calls onComplete once all of these steps are done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.EvneMex;
using App.Dm;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace Assets.Scripts.App.EvneMex.Helpers
{
    /// <summary>
    /// One entry of info.dat, matched by bundleName.
    /// </summary>
    [Serializable]
    public class VersionData
    {
        public string bundleName;
        public string fileHash;

        public uint version;
        public uint crc;
    }

    [Serializable]
    public class VersionDataCollection
    {
        /// <summary>
        /// JsonUtility cannot parse a top-level JSON array, so the list is wrapped in this object.
        /// </summary>
        public VersionData[] bundles;
    }




    public class InAppBundleHelper : global::App.Core.ISingletion
    {
        /// <summary>
        /// When true, bundles are read from an AssetBundles folder beside Assets, and every bundle
        /// counts as valid without reading info.dat.
        /// </summary>
        private static readonly bool onlyEditorModeOn = false;
        /// <summary>
        /// False unless Initialize finds the bundle folder and info.dat.
        /// </summary>
        public static bool enable { get; private set; } = false;

        public const string FOLDER_WINDOWS = "StandaloneWindows64";
        public const string FOLDER_OSX = "StandaloneOSX";
        public const string FOLDER_IPHONE = "iOS";

        /// <summary>
        /// Set only for Windows, macOS and iOS; other platforms leave it null.
        /// </summary>
        public string folder_os;
        public string targetDir;
        public List<VersionData> dataList;
        private static InAppBundleHelper _instance;
        public static InAppBundleHelper Instance { get => _instance; }
        public InAppBundleHelper() { }

        public delegate void LoadBundleErrorDelegate(string error);
        public delegate void LoadBundleFinisehdDelegate(AssetBundle ab);


        public void Initialize()
        {
            var ff = false;
            // Only the first instance becomes the singleton; later Initialize calls on other
            // instances change nothing.
            if (_instance == null)
            {
                _instance = this;
                if (ff)
                {
                    enable = false;
                    return;
                }

                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        folder_os = FOLDER_WINDOWS;
                        break;
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                        folder_os = FOLDER_OSX;
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        folder_os = FOLDER_IPHONE;
                        break;
                }
                if (Application.isPlaying)
                {

                    if (onlyEditorModeOn)
                    {
                        var path = Application.dataPath;
                        // Drops the last path segment. For example, "/p/Proj/Assets" becomes
                        // "/p/Proj", giving "/p/Proj/AssetBundles/StandaloneWindows64" on Windows.
                        var list = path.Split('/').ToList();
                        list.RemoveAt(list.Count - 1);
                        path = string.Join("/", list);
                        targetDir = Path.Combine(path, "AssetBundles", folder_os);

                        enable = Directory.Exists(targetDir);
                        return;
                    }

                    if (Application.isEditor)
                    {
                        // In the editor the Windows folder name, with a leading dot, is used
                        // whatever the editor's OS.
                        targetDir = Path.Combine(Application.dataPath, "PostBuildStreamingAssets", "." + FOLDER_WINDOWS, "Bundles");
                    }
                    else
                    {
                        targetDir = Path.Combine(Application.streamingAssetsPath, "Bundles");
                    }


                    enable = Directory.Exists(targetDir);
                    if (!enable)
                    {
                        Debug.LogWarning(targetDir + " inappbundle klasoru  mevcut degil ");
                    }



                    if (enable == true)
                    {
                        // dataList is reset before info.dat is checked; a missing info.dat turns
                        // enable off, so the list is never read.
                        dataList = new List<VersionData>();
                        var fileVersionPath = targetDir + "/info.dat";
                        if (!File.Exists(fileVersionPath))
                        {
                            enable = false;
                            return;
                        }
                        var text = File.ReadAllText(fileVersionPath);
                        var collect = JsonUtility.FromJson<VersionDataCollection>(text);
                        dataList = collect.bundles.ToList();
                    }
                }
                else
                {
                    enable = false;
                }
            }


        }

        //================================================
        // GENERAL
        //===============================================

        public static void InitSingletion()
        {
            // Only the editor, iOS and the Windows player create an instance; elsewhere enable is
            // false and Instance stays null.
            if (Application.isPlaying)
            {
                if (Application.isEditor ||
                    Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.WindowsPlayer
                )
                {
                    var inABh = new InAppBundleHelper();
                    inABh.Initialize();
                    return;
                }
            }

            enable = false;
        }

        public (bool result,VersionData version) HasValidInAppBundle(string bundleName)
        {
            if (!enable) return (false,null);
            // Looks up the bundle data by key in the bundle manager's list and delegates to the
            // overload below; SingleOrDefault throws if two bundles share the key.
            var target = ResManager.ins.bundleManager.dm.bundleList.SingleOrDefault(x => x.key == bundleName);
            return HasValidInAppBundle(target);

        }

        public (bool result, VersionData version) HasValidInAppBundle(BundleResDm resDm)
        {
            if (!enable) return (false, null);
            if (onlyEditorModeOn)
            {
                return (true, null);
            }


            var bundleName = resDm.key;
            // Valid means info.dat lists the bundle, whose entry is returned with the result;
            // SingleOrDefault throws when info.dat has the same name twice.
            var bundleData = dataList.SingleOrDefault(x => x.bundleName == bundleName);
            if (bundleData == null)
            {
                return (false, null);
            }

            return (true, bundleData);


        }








        public void Destroy()
        {
            // Only the instance is cleared; enable keeps its value.
            _instance = null;
        }

    }

    public class InitialFileMover
    {
        const bool isSourceFilesSecured = true;

        private FileResTreeDm localData;
        private Action onComplete;
        private string currentLoadPath;
        private string currentTextData;

        private string fileResTextData;

        /// <summary>
        /// The constructor starts the whole chain: LoadFile, then ParseXml on its result, then
        /// LoadAll, then onComplete. The fields are cleared afterwards.
        /// </summary>
        public InitialFileMover(FileResTreeDm localData, System.Action act)
        {
            this.localData = localData;
            this.onComplete = act;
            currentLoadPath = Paths.CombinePath("Xml", "RsFile.dat");
            
            Observable
                .FromCoroutine(LoadFile)
                .Subscribe(_ => { },()=>
                {
                    Debug.Log("parse ediliecek");
                    Debug.Log(fileResTextData);

                    localData.ParseXml(fileResTextData);
                  
                    
                    Observable
                        .FromCoroutine(LoadAll)
                        .Subscribe(_ => { }, () =>
                        {
                            onComplete.Invoke();

                            onComplete = null;
                            localData = null;
                            currentTextData = null;
                            fileResTextData = null;

                        });
                });
        }

      


        /// <summary>
        /// Fetches every file the tree reports as not on disk, one after another, stripping any
        /// streaming-assets prefix. For example, "StreamingAssets/Xml/a.xml" becomes "Xml/a.xml"
        /// and is requested from streamingAssetsPath/Xml/a.dat.
        /// </summary>
        IEnumerator LoadAll()
        {
            var files = localData.root.GetAllFiles();
            foreach (var fileDm in files)
            {
                if (!fileDm.existOnDisc)
                {
                    var filePath = fileDm.path.Replace("PostBuildStreamingAssets\\", "");
                    filePath = filePath.Replace("PostBuildStreamingAssets/", "");
                    filePath = filePath.Replace("StreamingAssets\\", "");
                    filePath = filePath.Replace("StreamingAssets/", "");
                
                    var resPath = Path.Combine(Application.streamingAssetsPath, filePath);
                    if (Application.isEditor)
                    {
                        resPath = Path.Combine(Application.dataPath, "PostBuildStreamingAssets", filePath);
                    }

                    resPath = ReplaceToDatExtension(resPath);
                    var www = UnityWebRequest.Get(resPath);
                    yield return www.SendWebRequest();

                    // Failed requests are only logged, so that file is not marked ready and the
                    // loop moves on.
                    if (!www.isHttpError && !www.isNetworkError)
                    {
                        var text = www.downloadHandler.text;
                        currentTextData = text;
                        Debug.Log("current path " + resPath);
                        // WriteCurrentData derives its target from currentLoadPath, so the path
                        // has to be set before the write.
                        currentLoadPath = filePath;
                        fileDm.OnDiscFileReady();
                        WriteCurrentData();
                    
                    }
                    else
                    {
                        Debug.Log(resPath + " bulunamadı");
                    }
                }
            }
            

        }
        

        /// <summary>
        /// Rebuilds the path from its directory and name with a ".dat" extension.
        /// </summary>
        string ReplaceToDatExtension(string path)
        {
            var afi = new RallarexFileInfo(path);
            path = Path.Combine(afi.dirPath, afi.name) + ".dat";
            return path;


        }

        /// <summary>
        /// Reads RsFile.dat, storing the raw text under persistentDataPath before decrypting it.
        /// The decrypted text is trimmed and has its UTF-8 mark removed. An XML declaration is
        /// prepended when none is present, and the result goes into fileResTextData.
        /// </summary>
        IEnumerator LoadFile()
        {

            var resPath = Path.Combine(Application.streamingAssetsPath, currentLoadPath);
            if (Application.isEditor)
            {
                resPath = Path.Combine(Application.dataPath, "PostBuildStreamingAssets", currentLoadPath);
            }

            var www = UnityWebRequest.Get(resPath);
            yield return www.SendWebRequest();
            
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("loadfile Call : " + resPath);
            if (!www.isHttpError && !www.isNetworkError)
            {
                var text = www.downloadHandler.text;
                var byteArrayText = www.downloadHandler.data;


                // The body is decoded from the raw bytes as UTF-8 and replaces the handler's text.
                var sbuffer = System.Text.Encoding.UTF8.GetString(byteArrayText);
                text = sbuffer;
                currentTextData = text;
                WriteCurrentData();

                Debug.Log(text.Substring(0, Math.Min(100, text.Length)));
                Debug.Log("len  : " + text.Length);
                var sourceString = text;
                Debug.Log("descript ediliyor ... ");
                
                sourceString = Common.Utils.EncryptedXmlSerializer.DecryptData(sourceString);
                Debug.Log("descript edildi ");
                sourceString = sourceString.Trim();
                sourceString = sourceString.Trim(new char[] {'\r', '\n', ' ', '\t'});
                sourceString = Common.Utils.XmlUtils.RemoveMarkUTF8(sourceString);
                
                if (!sourceString.Contains("<?xml"))
                {
                    sourceString = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + sourceString;
                }

                fileResTextData = sourceString;

            }
            else
            {
                Debug.Log(resPath + " bulunamadı");

            }


        }

        /// <summary>
        /// Writes currentTextData to
        /// persistentDataPath/StreamingAssets/&lt;dir&gt;/&lt;name&gt;.dat, creating the folder
        /// when needed. For example, "Xml/RsFile.dat" goes to
        /// persistentDataPath/StreamingAssets/Xml/RsFile.dat.
        /// </summary>
        private void WriteCurrentData()
        {
            var afi = new RallarexFileInfo(currentLoadPath);
            var datPath = Path.Combine(afi.dirPath, afi.name) + ".dat";
            var targetPath = Path.Combine(Application.persistentDataPath,"StreamingAssets", datPath);
            var targetFileInfo = new RallarexFileInfo(targetPath);
            if (!Directory.Exists(targetFileInfo.dirPath))
            {
                Directory.CreateDirectory(targetFileInfo.dirPath);
            }
            
            // Sources with an xml extension are written with Encoding.UTF8, which adds a byte
            // order mark; all others use File.WriteAllText's default UTF-8 without one.
            if (afi.extension == "xml")
            {
                File.WriteAllText(targetPath, currentTextData, System.Text.Encoding.UTF8);
            }
            else
            {
                File.WriteAllText(targetPath, currentTextData);
            }
            
           
            
        }

        public void Destroy()
        {
            this.onComplete = null;
            this.localData = null;
            this.currentLoadPath = null;
            this.fileResTextData = null;
            this.currentTextData = null;
        }
    }



}
