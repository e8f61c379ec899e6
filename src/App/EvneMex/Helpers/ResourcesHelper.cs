/*
 * Loads prefabs from Unity Resources under the Prefabs folder and returns the component of type T
 * on the loaded GameObject. The desktop and platform loaders both go through LoadPrefab, which
 * looks in Prefabs/PlatformSpecific. LoadSharedPrefab looks in Prefabs or in a named subfolder of
 * it.
 */
using System.IO;
using UnityEngine;

namespace App.EvneMex.Helpers
{
    public class ResourcesHelper
    {
        public static T LoadDeskopPrefab<T>(string fileName) where T : Object
        {
            return LoadPrefab<T>(fileName, "DeskopOnly");
        }

        public static T LoadPlatformPrefab<T>(string fileName) where T : Object
        {
            return LoadPrefab<T>(fileName, "DeskopOnly");
        }

        public static T LoadSharedPrefab<T>(string fileName, string folderName = null)
        {
            string path = "";
            if (folderName != null)
            {
                path = Path.Combine("Prefabs", folderName, fileName);
            }
            else
            {
                path = Path.Combine("Prefabs", fileName);
            }

            Debug.Log("pref path : " + path);

            // Resources.Load paths are relative to a Resources folder and leave out the file
            // extension, so folderName "UI" and fileName "Menu" load the UI/Menu prefab under
            // Prefabs.
            return (Resources.Load(path, typeof(GameObject)) as GameObject).GetComponent<T>();
        }


        static T LoadPrefab<T>(string fileName, string folderName) where T : Object
        {
            string path = Path.Combine("Prefabs", "PlatformSpecific", fileName);
            Debug.Log("pref path : " + path);

            return (Resources.Load(path, typeof(GameObject)) as GameObject).GetComponent<T>();
        }
    }
}
