/*
 * Keeps a serialized list of IBCompHolderMdl entries and forwards lifecycle calls to them.
 * Initialize calls Init on each entry in list order. Destroy calls Destroy on each entry and then
 * empties the list.
 */
using Assets.Scripts.App.Comp.SceneComp;
using Assets.Scripts.Mdl.Lms.lmsComp;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Mdl.Lms.IB.core
{
    public class IBCompManager : MonoBehaviour
    {
        /// <summary>
        /// Serialized list. Initialize iterates it without a null check, so it must exist by the
        /// time Initialize is called.
        /// </summary>
        public List<IBCompHolderMdl> Comps;

        void Awake()
      {
           
        }


    

        public void Initialize(global::App.Dm.SceneDm sceneDm)
        {
          var lst =   this.Comps;
          foreach(var item in this.Comps)
            {
                item.Init();
            }
        }

        public void Destroy()
        {
            if (this.Comps != null)
            {
                foreach (var item in this.Comps)
                {
                    item.Destroy();
                }
            }
            this.Comps.Clear();
        }

        public void FindComps() { }
    }
}
