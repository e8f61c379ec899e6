/*
 * Base mediator that owns one view of type T. As chosen by viewSetMethod, the view comes from the
 * scene, from a Resources prefab, or from a prefab handed over at registration. ShowView creates a
 * missing view, renames it to a per-instance key and subscribes to the view's ViewReady value; the
 * first emission calls OnViewReady. HideView hides the view. Destruction disposes that
 * subscription, destroys the GameObject and calls OnViewRemove. Commands go through the
 * application's shared facade.
 */
using Assets.Scripts.Common.FenbetoMvc.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Assets.Scripts.Common.FenbetoMvc
{
    public class PrefabMediator<T> : IMediator where T : MonoBehaviour, IMedView
    {
        /// <summary>
        /// When set, views cloned from a prefab are parented under this transform.
        /// </summary>
        internal Transform viewParent;

        /// <summary>
        /// Subclasses can add subscriptions here; Destroy clears them.
        /// </summary>
        protected CompositeDisposable disposables;
        private string medName;
        protected T prefab;
        protected T view;
        /// <summary>
        /// Built from the mediator name, an underscore and a new GUID, so views of two instances
        /// with the same name get different names.
        /// </summary>
        public string viewKey;
        protected string resFolder;
        protected ViewSetMethod _viewSetMethod;

        /// <summary>
        /// Watches ViewReady. It is disposed by OnViewReady or when the view is destroyed.
        /// </summary>
        private IDisposable _onViewReadyObserver;


        #region Interfaces
        /// <summary>
        /// Mediators that are not single have their views destroyed when a scene unloads (see
        /// MediatorContainer).
        /// </summary>
        public virtual bool IsSingle => false;
        public virtual bool LazyLoad => true;
        public bool ShowWhenReady => false;
        public virtual ViewSetMethod viewSetMethod => _viewSetMethod;

        public bool IsActive
        {
            get
            {
                if (view == null)
                {
                    return false;
                }

                return view.gameObject.activeSelf;
            }
        }

        #endregion


        /// <summary>
        /// Chains to the name constructor first, then stores how the view is found.
        /// </summary>
        public PrefabMediator(string _medName, ViewSetMethod _viewSetMethod) : this(_medName)
        {
            this._viewSetMethod = _viewSetMethod;
        }

        public PrefabMediator(string _medName)
        {
            medName = _medName;
            viewKey = medName + "_" + Guid.NewGuid().ToString();
            disposables = new CompositeDisposable();
        }

        public string GetMediatorName()
        {
            return medName;
        }

        virtual public void RegisterPrefab(UnityEngine.Object prefabRef)
        {
            // An object that is not a T throws InvalidCastException here.
            prefab = (T)prefabRef;
        }

        virtual public void InitPrefabFromResources()
        {
            var folder = GetPrefabPath();

            if (!string.IsNullOrEmpty(resFolder))
            {
                // Example: resFolder "Ui" and a prefab path of "Menu" give "Ui/Menu", which the
                // application's path helper then maps to a Resources path.
                folder = resFolder + "/" + folder;
            }

            var prefabPath =  global::App.Dm.Paths.GetPrefabPath(folder);
            var loaded = Resources.Load<T>(prefabPath);
            prefab = loaded;

            // Only logs; prefab stays null.
            if (prefab == null)
            {
                Debug.LogError(prefabPath + " yolundaki prefab yüklenmedi");
            }
        }

        virtual public void HideView()
        {
            if (view != null)
            {
                // Views implementing IToggleView hide themselves; all others are just deactivated.
                var toggleView = view as IToggleView;
                if (toggleView != null)
                {
                    toggleView.HideView();
                }
                else
                {
                    view.gameObject.SetActive(false);
                }
            }
        }

        public void SetView(T viewRef)
        {
            this.view = viewRef;
        }

        public T GetView()
        {
            return view;
        }

        public void SetView(MonoBehaviour viewRef)
        {
            // A MonoBehaviour that is not a T sets view to null.
            view = viewRef as T;
        }

        virtual public void SetViewName(string viewName)
        {
            view.name = viewName;
        }

        virtual public void OnViewCreated()
        {
            // UniRx checks the value each frame. The base OnViewReady disposes this subscription,
            // so it acts once unless an override changes that.
            _onViewReadyObserver = view.ObserveEveryValueChanged(x => x.ViewReady()).Subscribe(x =>
              {
                  OnViewReady();
              });
        }

        virtual public void OnRegister()
        {
            // Only single mediators with LazyLoad off create their view at registration; all
            // others wait for ShowView.
            if (!LazyLoad && IsSingle)
            {
                FindAndCreateView();
            }
        }

        virtual public void FindAndCreateView()
        {
            // With no prefab and no view: SceneObject searches only the scene, SceneOrResFolder
            // falls back to Resources when the scene has none, and FromResFolder loads from
            // Resources directly. With a registered prefab, a new clone is always made, even when
            // a view already exists. With only a view and no prefab, nothing happens.
            if (prefab == null && view == null)
            {
                if (viewSetMethod == ViewSetMethod.SceneObject || viewSetMethod == ViewSetMethod.SceneOrResFolder)
                {
                    T viewRef = UnityEngine.Object.FindObjectOfType<T>();
                    if (viewRef != null)
                    {
                        SetView(viewRef);
                    }
                    else
                    {
                        if (viewSetMethod == ViewSetMethod.SceneOrResFolder)
                        {
                            InitPrefabFromResources();
                            CreateViewFromPrefab();
                        }
                    }
                }
                else
                {
                    if (viewSetMethod == ViewSetMethod.FromResFolder)
                    {
                        InitPrefabFromResources();
                        CreateViewFromPrefab();
                    }
                }
            }
            else if (prefab != null)
            {
                CreateViewFromPrefab();
            }
        }

        internal void TryFindViewOnScene()
        {
            if (view == null)
            {
                T viewRef = UnityEngine.Object.FindObjectOfType<T>();
                if (viewRef != null)
                {
                    SetView(viewRef);
                }
            }
        }

        protected void CreateViewFromPrefab()
        {
            if (prefab == null)
            {
                Debug.LogError(medName + " prefabı atanmamıs");
            }

            T clone;
            clone = default(T);
            if (viewParent != null)
            {
                clone = UnityEngine.Object.Instantiate<T>(prefab, viewParent);
            }
            else
            {
                clone = UnityEngine.Object.Instantiate<T>(prefab);
            }

            // Activated so a prefab saved inactive still appears.
            clone.gameObject.SetActive(true);

            SetView(clone);
        }

        virtual public void OnViewRemove()
        {

        }

        virtual public void ShowView()
        {
            if (view == null)
            {
                FindAndCreateView();
            }

            // Unity's bool conversion also treats a destroyed view as absent, so renaming and
            // watching run only on a live view.
            if (view)
            {
                this.SetViewName(viewKey);
                OnViewCreated();
            }
        }

        public global::App.EvneMex.Facade GetFacade()
        {
            return global::App.EvneMex.Facade.ins;
        }

        public object FireCommand<K>(K command) where K : ICommand
        {
            return GetFacade().Fire<K>(command);
        }


        /// <summary>
        /// By default this waits 1.5 seconds in a UniRx coroutine before destroying; false destroys
        /// immediately.
        /// </summary>
        virtual public void DestroyView(bool delay = true)
        {
            if (delay)
            {
                IEnumerator coroutine = DestroyViewAsy();
                Observable.FromCoroutine(() => coroutine).Subscribe();
            }
            else
            {
                DestroyAndRemoveView();
            }
        }

        virtual public void Destroy()
        {
            if (disposables != null)
            {
                disposables.Clear();
            }

            // Always immediate, unlike the default of DestroyView.
            DestroyAndRemoveView();

            prefab = null;
            disposables = null;
        }

        private IEnumerator DestroyViewAsy()
        {
            yield return new WaitForSeconds(1.5f);
            DestroyAndRemoveView();
        }

        private void DestroyAndRemoveView()
        {
            if (view != null)
            {
                // The subscription is disposed before the view goes, so OnViewReady is not
                // triggered by a removed view.
                if (_onViewReadyObserver != null)
                {
                    _onViewReadyObserver.Dispose();
                    _onViewReadyObserver = null;
                }

                UnityEngine.Object.Destroy(view.gameObject);
                // Cleared before OnViewRemove, so overrides already see no view.
                view = default(T);
                this.OnViewRemove();
            }
        }

        virtual public void OnViewReady()
        {
            if (_onViewReadyObserver != null)
            {
                _onViewReadyObserver.Dispose();
                _onViewReadyObserver = null;
            }
        }

        public string GetName()
        {
            return medName;
        }

        /// <summary>
        /// Override to load the Resources prefab from a path other than the mediator name.
        /// </summary>
        public virtual string GetPrefabPath()
        {
            return medName;
        }

        public Component GetComponent()
        {
            return view;
        }
    }
}
