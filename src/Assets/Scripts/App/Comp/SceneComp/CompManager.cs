/*
 * Keeps a list of the scene's view components and lets callers look them up by type. It also holds
 * the front and rear cameras handed to SceneRootCache. Initialize replaces each listed component
 * with the IViewNode on the same GameObject, then passes the scene data to each IViewComp. Views
 * created or removed at runtime go through InstantiateView, GetOrCreateView and DestroyView, which
 * keep the list in step. Type lookups use SingleOrDefault, so at most one registered view may
 * match a type.
 */
using App.EvneMex;
using App.Core;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Common.Extensions.GameObjectExt;
namespace Assets.Scripts.App.Comp.SceneComp
{
    public class CompManager : MonoBehaviour, ISceneCompManager
    {

        /// <summary>
        /// The list can be filled in the inspector. Initialize creates an empty one when none is
        /// set.
        /// </summary>
        public List<Component> viewList;

        public Camera frontCamera;
        public Camera rearCamera;

        void Awake()
        {
        }

        public T InstantiateView<T>(T original) where T : Component, IViewNode
        {
            T o = Instantiate<T>(original);
            this.RegisterView(o);
            return o;
        }
        public void DestroyView<T>(T view) where T : Component, IViewNode
        {
            // The view leaves the list before it is destroyed, so type lookups stop finding it at
            // once.
            viewList.Remove(view);
            // Unity's Destroy takes effect at the end of the frame. Detaching first takes the
            // object out of this hierarchy immediately.
            view.transform.parent = null;
            if (view is IViewComp)
            {
                (view as IViewComp).DestroyComp();
            }
            Destroy(view.gameObject);
        }
        public void RegisterView<T>(T view) where T : Component, IViewNode
        {
            // A duplicate is logged but still added. A second entry of the same type then makes
            // SingleOrDefault in GetComp and GetOrCreateView throw.
            if (viewList.Contains(view))
                Debug.LogError("list : hata");


            this.viewList.Add(view);
        }
        public void UnRegisterView<T>(T view) where T : Component, IViewNode
        {
            if (viewList.Contains(view))
            {
                viewList.Remove(view);
            }
        }
        public void sil_FindComps()
        {
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        }
        public void Initialize(SceneResDm sceneDm)
        {
            if (viewList == null)
            {
                this.viewList = new List<Component>();
            }
            else
            {
                var count = viewList.Count;
                // This pass rewrites entries in place by index. A component that isn't an
                // IViewNode, such as a Transform dropped in the inspector, is swapped for the
                // IViewNode component on the same GameObject.
                for (int i = 0; i < count; i++)
                {
                    var compRef = viewList[i];
                    IViewNode compView = null;
                    if (compRef is IViewNode)
                    {
                        compView = compRef as IViewNode;
                    }
                    else
                    {
                        var compReNode = compRef.GetComponent<IViewNode>();
                        if (compReNode == null)
                        {
                            Debug.LogError(compRef + " objesi IViewNode componenti barındırmıyor");
                        }
                        compView = compReNode;
                        viewList[i] = compView as Component;
                    }
                }

               
            }

            // Initialization runs only after the whole list is normalized, so every IViewComp sees
            // the final list.
            foreach (var comp in viewList)
            {
                if (comp is IViewComp)
                {
                    ((IViewComp)comp).Initialize(sceneDm);
                }
            }

        }
        public T GetComp<T>()
        {
            // SingleOrDefault returns null when nothing matches and throws when more than one
            // entry matches T.
            var com = this.viewList.SingleOrDefault(x => x is T);

            if (com == null)
            {
                Debug.LogError(typeof(T) + " typeli component bulunamadı");
                // When no view matches, the error is logged and default(T) is returned, which is
                // null for reference types.
                return default(T);
            }
            return com.GetComponent<T>();
        }
        public List<T> GetComps<T>()
        {
            // Filters by runtime type, then casts. The order follows viewList.
            var ss = viewList.Where(x => x is T).ToList().Cast<T>().ToList();
            return ss;
        }
        public void CompAction<T>(Action<T> func)
        {
            var comp = this.GetComp<T>();
            // The action runs only when GetComp found a view.
            if (comp!=null)
            {
                func.Invoke(comp);
            }
        }
        public void Destroy()
        {
        }

        public Camera GetFrontCamera()
        {
            return frontCamera;
        }

        public Camera GetRearCamera()
        {
            return rearCamera;
        }

        public T GetOrCreateView<T>() where T : Component, IViewNode
        {
            // Same single-match rule as GetComp. When nothing matches, an empty child named
            // "empty_" plus the type name is created, for example "empty_AlcProgressBar", and
            // registered so the next call finds it.
            var com = this.viewList.SingleOrDefault(x => x is T);
            if (com == null)
            {
                var typeName = typeof(T).Name;
                var newView = this.gameObject.AddComponentAsChild<T>("empty_"+ typeName);
                this.RegisterView(newView);
                return newView;
            }
            return com.GetComponent<T>();
        }
    }
}
