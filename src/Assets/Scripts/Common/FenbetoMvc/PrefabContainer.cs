/*
 * Finds prefabs in a caller-supplied list by the component they carry, and instantiates them.
 * GetPrefab returns the T component of the one prefab that has it. InstantiatePrefab clones that
 * component, under a parent when one is given. Destroy clears the list it was handed, which is the
 * caller's own list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoMvc
{
    public class PrefabContainer
    {

        private List<GameObject> prefabs { get; set; }


        /// <summary>
        /// Leaves the list null, so GetPrefab needs the other constructor.
        /// </summary>
        public PrefabContainer()
        {

        }

        public PrefabContainer(List<GameObject> prefabs)
        {
            this.prefabs = prefabs;
        }


        public T GetPrefab<T>() where T : UnityEngine.Object
        {
            // SingleOrDefault throws if two prefabs carry a T component. No match returns null.
            var go = prefabs.SingleOrDefault(x => x.GetComponent<T>() != null);
            if (go == null)
            {
                return default(T);
            }
            return go.GetComponent<T>();
        }

        public T InstantiatePrefab<T>(Transform parent = null) where T : UnityEngine.Object
        {
            var origin = GetPrefab<T>();
            T clone;
            clone = default(T);
            if (parent == null)
            {
                clone = Object.Instantiate<T>(origin);
            }
            else
            {
                // The false argument keeps the prefab's local transform values relative to the
                // parent instead of preserving its world position.
                clone = Object.Instantiate<T>(origin, parent, false);
            }

            return clone;
        }



        public void Destroy()
        {
            if (prefabs != null)
            {
                prefabs.Clear();
                prefabs = null;
            }
        }
    }
}
