/*
 * Adds an extension method that empties a list of components and destroys each remaining
 * component's GameObject. A null list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common.Utils.Display
{
    public static class ViewListUtils
    {
        public static void ClearViewList<T>(this List<T> list) where T : Component
        {
            if (list == null)
                return;

            while (list.Count > 0)
            {
                T i = list[0];
                list.RemoveAt(0);
                // Unity's bool check skips entries that are null or already destroyed, though they
                // are still removed from the list.
                if (i)
                {
                    GameObject.Destroy(i.gameObject);
                }
            }
        }
    }
}
