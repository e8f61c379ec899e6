/*
 * Base component for a scene root. SetSceneDm stores the scene's SceneResDm and caches its name,
 * the getters hand the GameObject and that data to callers through IScene, and DestroyScene drops
 * the reference. Awake and Start are empty hooks for subclasses.
 */
using App.EvneMex;
using UnityEngine;

namespace App.Core
{
    public class AbstractSceneNode : MonoBehaviour,IScene
    {
        protected SceneResDm sceneDm;
        protected string sceneName;

        public virtual void SetSceneDm(SceneResDm sceneDm)
        {
            this.sceneDm = sceneDm;
            sceneName = sceneDm.name;
        }
        protected virtual void Awake()
        {

        }

        protected virtual void Start()
        {
            
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public SceneResDm GetSceneResDm()
        {
            return sceneDm;
        }

        public virtual void DestroyScene()
        {
            sceneDm = null;
        }
    }
}
