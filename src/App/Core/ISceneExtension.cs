/*
 * Creates an empty GameObject named childName under the scene's root object, adds a new T
 * component to it and returns that component.
 */
using UnityEngine;
using App.Core;

namespace App.Core
{
    public static class ISceneExtension
    {
        public static T AddComponentAsChild<T>(this IScene target, string childName = "empty") where T : Component
        {
            var empty = new GameObject(childName);
            
            var targetGO = target.GetGameObject();
            
            empty.transform.SetParent(targetGO.transform);
            
            return empty.AddComponent<T>();
        }
    }
}
