using System;
using UnityEngine;
namespace App.Dm
{
    /// <summary>
    /// Shape of a locale JSON file as read by JsonUtility; field names must match the JSON keys.
    /// </summary>
    public class LangModel {
        public LangEntity[] list;
        public string name;
        public string key;
    }

    [Serializable]
    public class LangEntity
    {
        public string key;
        public string value;//bu isim json la uyumlu ol
    }
}
