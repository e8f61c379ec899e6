using App.EvneMex;
using UnityEngine;

namespace App.Core
{
    /// <summary>
    /// The root node of a loaded scene; it receives the scene's model once the scene is loaded.
    /// </summary>
    public interface IScene
    {
        GameObject GetGameObject();
        void SetSceneDm(SceneResDm sceneDm);
        SceneResDm GetSceneResDm();
        void DestroyScene();
    }
}
