/*
 * Serializable entry kept in IBCompManager's list, which calls its Init and Destroy hooks.
 */
using Assets.Scripts.App.Comp.SceneComp;
using UnityEngine;


namespace Assets.Scripts.Mdl.Lms.IB.core
{
    [System.Serializable]
   public class IBCompHolderMdl 
    {
        internal void Init()
        {

        }

        public void Destroy()
        {

        }
    }
}
