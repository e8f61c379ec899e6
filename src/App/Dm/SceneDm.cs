/*
 * An inspector-edited asset listing scene entries, looked up either by SceneName enum or by a
 * string parsed into it.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Common.Extensions;
using UnityEngine.SceneManagement;


namespace App.Dm
{
    [CreateAssetMenu(fileName = "Data", menuName = "Data/Scene/SceneDm", order = 2)]
    public class SceneDm : ScriptableObject
    {
        public List<SceneInfo> list;

        public SceneInfo GetByName(SceneName name)
        {
            // SingleOrDefault returns null when no entry matches and throws when two entries share
            // a name.
            return list.SingleOrDefault(x => x.sceneName == name);
        }

        public SceneInfo GetByName(string name)
        {
            var nameEnum = name.ParseEnum<SceneName>();
            return list.SingleOrDefault(x => x.sceneName == nameEnum);
        }
    }

    [System.Serializable]
    public class SceneInfo
    {
        public SceneName sceneName;

        public SceneType type;

        public LoadSceneMode loadMode;

        public string fileName;
        public string xmlFile;
        public string encName;//şifrelemeli tanımlanmalı        

        public string title;
        public string assetBundleName;
    }
}
