using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace App.EvneMex.Helpers
{
    public class AssetDatabaseSearcher
    {

        BundleResDm bundleResDm;
        List<String> dirList;

        Dictionary<Type, String[]> extensionMap;

        public AssetDatabaseSearcher(BundleResDm bundleResDm)
        {
            this.bundleResDm = bundleResDm;

            if (String.IsNullOrEmpty(bundleResDm.filesRootPath))
            {
                InitDefinedFolders();
            }
            else
            {
                dirList = new List<string>();
                InitSubFolders(bundleResDm.filesRootPath);
            }


            extensionMap = new Dictionary<Type, string[]>();
            extensionMap[typeof(Sprite)] = new String[] { "png", "jpg", "gif" };
            extensionMap[typeof(GameObject)] = new String[] { "prefab" };
            extensionMap[typeof(TextAsset)] = new String[] { "xml", "txt" };
            extensionMap[typeof(AudioClip)] = new String[] { "mp3", "wav" };
        }


        private void InitSubFolders(String path)
        {

            if (dirList.Contains(path) == false)
                dirList.Add(path);

            String srcDir = UnityEngine.Application.dataPath + @"/";
            String[] subDirs = Directory.GetDirectories(srcDir + path);
            if (subDirs != null)
            {
                foreach (String d in subDirs)
                {
                    var subPath = d.Replace(srcDir, "");
                    subPath = subPath.Replace("\\", "/");
                    InitSubFolders(subPath);
                }
            }
        }


        private void InitDefinedFolders()
        {
            dirList = new List<string>();

            foreach (var x in bundleResDm.fileList)
            {
                var dir = x.Dir;
                if (dirList.Contains(dir) == false)
                {
                    dirList.Add(dir);
                }
            }
        }

        public List<BundleFileDm> GetAllSubFiles()
        {
            var list = new List<BundleFileDm>();

            var root = Application.dataPath;
            var targetDir = Path.Combine(root, this.bundleResDm.filesRootPath);

            Queue<String> dirList = new Queue<string>();
            dirList.Enqueue(targetDir);

            while (dirList.Count > 0)
            {
                targetDir = dirList.Dequeue();

                try
                {
                    String[] subDirs = Directory.GetDirectories(targetDir);
                    foreach (var x in subDirs)
                    {
                        dirList.Enqueue(x);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex);
                }

                String[] childFileList = null;
                try
                {
                    childFileList = Directory.GetFiles(targetDir);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning(ex);
                }

                if (childFileList != null)
                {
                    for (int i = 0; i < childFileList.Length; i++)
                    {
                        String filePath = childFileList[i];

                        if (filePath.EndsWith(".meta"))
                        {
                            continue;
                        }

                        filePath = filePath.Replace(root, "");
                        var fileDm = new BundleFileDm(filePath);
                        list.Add(fileDm);
                    }
                }

            }

            return list;
        }



        public T LoadAsset<T>(String fileName) where T : UnityEngine.Object
        {
            return null;
        }


        public T LoadAsset2<T>(String fileName) where T : UnityEngine.Object
        {

#if UNITY_EDITOR
            fileName = fileName.ToLower();
            foreach (var dir in dirList)
            {
                var pathPrefix = Application.dataPath + "/" + dir + "/" + fileName;
                Debug.Log(pathPrefix);
                if (File.Exists(pathPrefix + ".png"))
                {
                    return (T)UnityEditor.AssetDatabase.LoadAssetAtPath(dir + "/" + fileName + ".png", typeof(T));
                }
            }

            return null;
#else
            return null;
#endif
        }

        public String FindPath(String fileName, String extension)
        {

            foreach (var dir in dirList)
            {
                var pathPrefix = Application.dataPath + "/" + dir + "/" + fileName;
                UnityEngine.Debug.Log(pathPrefix);
                if (File.Exists(pathPrefix + extension))
                {
                    return dir;
                }
            }
            return null;
        }

        public void Dispose()
        {
            bundleResDm = null;

        }


    }
}
