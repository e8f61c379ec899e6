/*
 * Locks map panning while any popup panel is enabled. A static list tracks the active panel
 * objects, and the lock is released only when the last one disables.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Mdl.MapMenu.MapMenuComps
{
    public class MapMenuPopupPanel : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every panel instance.
        /// </summary>
        static List<GameObject> cache;
        void OnDisable()
        {
            if (cache != null && cache.Contains(this.gameObject))
            {
                cache.Remove(this.gameObject);
            }
            // Unlocks only when no panel remains; with two panels open, closing one keeps the map
            // locked.
            if (cache == null || cache.Count == 0)
            {
                CameraPanAndZoom.lockMap = false;
            }
        }

        void OnEnable()
        {
            if (cache == null)
            {
                cache = new List<GameObject>();
            }
            if (!cache.Contains(this.gameObject))
            {
                cache.Add(this.gameObject);
            }

            CameraPanAndZoom.lockMap = true;
        }
    }
}
