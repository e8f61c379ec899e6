/*
 * Extension methods that find components of type T on a scene's root GameObjects. Results come as
 * a list, optionally including children, or as the first match by type or by root name.
 */
using System;
using System.Collections.Generic;
using App.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Common.Extensions
{
    public static class SceneExtensions
    {
        public static void OnSceneReady(this IScene sceneRef)
        {
        }
        
        
        public static List<T> GetSceneComponents<T>(this Scene scene, bool deepSearch = false)
        {
            var res = new List<T>();
        
            var gbs = scene.GetRootGameObjects();

            // Shallow mode checks only the components on each root object, not its children.
            if (!deepSearch)
            {
                foreach (var s in gbs)
                {
                    var itm = s.GetComponent<T>();

                    if (itm != null)
                    {
                        res.Add(itm);
                        Debug.Log("item is T");
                    }
                }
            }
            else
            {
                foreach (var s in gbs)
                {
                    var itm = s.GetComponent<T>();

                    if (itm != null)
                    {
                        res.Add(itm);
                        Debug.Log("item is T");
                    }

                    // GetComponentsInChildren also returns the root's own components and, by
                    // default, skips inactive objects. The Contains check drops the root match
                    // already added above.
                    var l = s.GetComponentsInChildren<T>();

                    if (l != null && l.Length > 0)
                    {
                        foreach (var k in l)
                        {
                            if (!res.Contains(k))
                                res.Add(k);
                        }
                    }
                }
            }
    
    
            return res;
        }
        
        public static T GetSceneComp<T>(this Scene scene)
        {
        
            var gbs = scene.GetRootGameObjects();

            foreach (var s in gbs)
            {
                var itm = s.GetComponent<T>();

                if (itm != null)
                {
                    // Returns the first match in root order, or default when no root has a T.
                    return itm;
                }
            }

            return default;
        }
        public static T GetSceneComp<T>(this Scene scene, string compName)
        {
        
            var gbs = scene.GetRootGameObjects();

            foreach (var s in gbs)
            {
                // Only the first root with this name is used, and its GetComponent result is
                // returned even when that root has no T.
                if (s.name == compName)
                {
                    return s.GetComponent<T>();
                }
            }

            return default;
        }
    }
}
