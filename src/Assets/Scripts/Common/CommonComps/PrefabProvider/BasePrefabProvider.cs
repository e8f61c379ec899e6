using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.App.Dm;
using UnityEngine;

namespace Assets.Scripts.Common.CommonComps.PrefabProvider
{
    /// <summary>
    /// Creates instances from templates looked up by GameObject name. Clones keep the active state
    /// their template had when cloned.
    /// </summary>
    public class BasePrefabProvider : MonoBehaviour
    {

        public Dictionary<string, GameObject> cache;

        public GameObject[] prefabList;

        public bool useChildObjectsAsPrefab;
        void Awake()
        {
            cache = new Dictionary<string, GameObject>();

            // Child objects replace any assigned prefabList, in hierarchy order.
            if (useChildObjectsAsPrefab)
            {
                var childCount = transform.childCount;

                prefabList = new GameObject[childCount];
                for (var i = 0; i < childCount; i++)
                {
                    var child = transform.GetChild(i).gameObject;
                    prefabList[i] = child;
                }

            }

            if (prefabList != null && prefabList.Count() > 0)
            {
                foreach (var obj in prefabList)
                {
                    // Scene templates are hidden so they do not show. Prefab assets are not in a
                    // hierarchy, report inactive, and are skipped.
                    if (obj.activeInHierarchy)
                        obj.gameObject.SetActive(false);
                }
            }
        }
        // * HOLDER - USE OBJECT NAME AS PREFAB IDENTIFIRE
        public GameObject Create(string viewName)
        {
            var view = FindPrefab(viewName);

            // A missing name is only logged; Instantiate then gets null and throws.
            if (view == null)
                Debug.LogError($"{viewName} isimli prefab bulunamadı");

            var _view = Instantiate(view);
            // Deactivated after cloning, so this clone keeps the template's earlier active state
            // and later clones start inactive.
            view.SetActive(false);
            return _view;
        }


        // * HOLDER
        public GameObject Create(string viewName, Transform holder)
        {
            var view = FindPrefab(viewName);

            if (!view)
                Debug.LogError($"{viewName} isminde prefab bulunamadı");

            // worldPositionStays false keeps the template's local layout values under the new
            // holder.
            return Instantiate(view, holder, false);
        }


        // HOLDER
        public T Create<T>(string viewName, Transform holder) where T : Component
        {
            return Create(viewName, holder).GetComponent<T>();
        }


        // ! REFERENCABLE SINGLE OBJECTS
        /// <summary>
        /// If object cached returns cached object - else creates new one
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public GameObject GetAsSingle(string viewName, Transform holder)
        {
            var instance = default(GameObject);
            // Cached by name. holder is used only on the first call; later calls return the same
            // instance wherever it now lives.
            var isPreviuslyCreated = cache.TryGetValue(viewName, out instance);

            if (isPreviuslyCreated) return instance;

            var prefab = FindPrefab(viewName);

            instance = Instantiate(prefab, holder, false);

            cache[viewName] = instance;

            return instance;
        }

        /// <summary>
        /// Creates or takes from cache T instance of view name , parent is given this.transform
        /// </summary>
        /// <param name="viewName"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns> 
        public T GetAsSingle<T>(string viewName) where T : Component
        {
            return GetAsSingle<T>(viewName, transform);
        }


        /// <summary>
        /// create or take from cache T instance of view name , parent is given transform
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="holder">The New parent</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetAsSingle<T>(string viewName, Transform holder) where T : Component
        {
            return (GetAsSingle(viewName, holder)).GetComponent<T>();
        }

        //  * OVERRIDED ON DERIVED CLASSES 
        /// <summary>
        /// Base method, for finding prefabs. 
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public virtual GameObject FindPrefab(string viewName)
        {
            // SingleOrDefault throws if two templates share a name and returns null when none
            // match.
            return prefabList.SingleOrDefault(x => x.name == viewName);
        }
    }
}
