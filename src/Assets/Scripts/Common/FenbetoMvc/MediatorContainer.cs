/*
 * Keeps the registered mediators and finds them by type. RegisterMed first gives the mediator its
 * view prefab when one is passed, then stores it, then calls OnRegister, so any view creation at
 * registration already sees the prefab. When a scene unloads, mediators that are not single have
 * their views destroyed at once. Destroy destroys every mediator and drops the list.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoMvc
{
    public class MediatorContainer
    {
        protected List<IMediator> medList;


        public MediatorContainer()
        {
            medList = new List<IMediator>();
        }

        public T GetMediator<T>() where T : IMediator
        {
            // SingleOrDefault throws when more than one registered mediator is a T. A base type or
            // interface shared by several mediators therefore cannot be looked up this way.
            var container = medList.SingleOrDefault(x => x is T);
            if (container == null)
            {
                return default(T);
            }
            return (T)container;
        }

        public List<T> GetMediatorList<T>()
        {
            // ToList never yields null, so no match gives an empty list rather than null.
            var container = medList.Where(x => x is T).ToList();
            if (container == null)
            {
                return null;
            }
            return container.Cast<T>().ToList();
        }


        public void RegisterMed(IMediator med, IMedView viewRef = null)
        {
            if (viewRef != null)
            {
                med.RegisterPrefab((Object)viewRef);
            }

            medList.Add(med);

            med.OnRegister();
        }



        internal void SceneWillUnload(global::App.EvneMex.SceneResDm sceneDm)
        {
            if (medList != null)
            {
                foreach (IMediator i in medList)
                {
                    if (i.IsSingle==false)
                    {
                        // Passing false skips the 1.5 second delay that PrefabMediator.DestroyView
                        // otherwise applies.
                        i.DestroyView(false);
                    }
                    
                }
            }
        }



        public void Destroy()
        {
            if (medList != null)
            {
                foreach (IMediator i in medList)
                {
                    i.Destroy();
                }

                medList.Clear();
                medList = null;
            }
        }
    }
}
