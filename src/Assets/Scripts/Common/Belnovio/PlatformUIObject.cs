/*
 * On each enable, keeps its GameObject active only when it is forced visible or the running
 * platform is in Platforms, and deactivates it otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common.Belnovio
{
    public class PlatformUIObject : MonoBehaviour
    {
        public List<RuntimePlatform> Platforms;
        public bool IsForceVisible;

        public void OnEnable()
        {
            this.UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            // Because of short-circuiting, Platforms is not read when IsForceVisible is true.
            gameObject.SetActive(IsForceVisible || Platforms.Contains(Application.platform));
        }
    }
}
