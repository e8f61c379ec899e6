/*
 * Drives one sub panel: it fades the CanvasGroup in or out with DOTween and tells
 * IRallarexSWSubPanelAnimListener components on itself and its descendants when each fade starts
 * and ends. The first show initialises IRallarexSWSubPanelComp components once. Each action kills
 * the previous tween, so only one fade runs at a time.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Mdl.SettingsWindow.subPanels
{
    public class RallarexSettingsSubPanelView : MonoBehaviour
    {
        public CanvasGroup cg;
        /// <summary>
        /// Killing this tween stops an earlier hide's OnComplete from deactivating the panel after
        /// a show.
        /// </summary>
        Tweener _tween;

        public RallarexSettingsSubPanelVm vm;


        /// <summary>
        /// Keeps InitComp to one run per instance.
        /// </summary>
        bool initBefore;


        List<IRallarexSWSubPanelAnimListener> _animListeners;


        void Start()
        {
            if (!cg)
            {
                cg = GetComponent<CanvasGroup>();
            }
        }

        public void HideAction()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            GetAnimListeners().ForEach(x => { x.HideAnimStarted(); });

            // Activates the object so the fade is visible, and deactivates it when the 1 s fade
            // completes.
            gameObject.SetActive(true);

            _tween = cg.DOFade(0, 1f).OnComplete((() =>
            {
                GetAnimListeners().ForEach(x => { x.HideAnimEnded(); });

                gameObject.SetActive(false);
            }));
        }

        public void ShowAction(bool animate = true)
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            Debug.Log(vm.name + " paneli  aciliyor");

            gameObject.SetActive(true);

            GetAnimListeners().ForEach(x => { x.ShowAnimStarted(); });


            // Runs after activation and after ShowAnimStarted, so components are initialised on an
            // active object.
            if (!initBefore)
            {
                initBefore = true;
                InitComp();
            }

            // Without animation, alpha jumps to 1 and ShowAnimEnded fires at once.
            if (animate)
            {
                cg.alpha = 0;

                _tween = cg.DOFade(1, 1f);
                _tween.OnComplete((() => { GetAnimListeners().ForEach(x => { x.ShowAnimEnded(); }); }));
            }
            else
            {
                cg.alpha = 1;
                GetAnimListeners().ForEach(x => { x.ShowAnimEnded(); });
            }
        }

        private void InitComp()
        {
            // GetComponentsInChildren also returns this object's own components, so those are
            // skipped here and initialised below.
            var children = gameObject.transform.GetComponentsInChildren<IRallarexSWSubPanelComp>();
            // Descendants are initialised before the panel's own components. This call leaves out
            // inactive descendants.
            if (children != null)
            {
                children.Except(gameObject.transform.GetComponents<IRallarexSWSubPanelComp>()).ToList().ForEach(x => { x.InitComp(); });
            }

            var comps = gameObject.transform.GetComponents<IRallarexSWSubPanelComp>();
            if (comps != null)
            {
                comps.ToList().ForEach(x => { x.InitComp(); });
            }
        }


        /// <summary>
        /// Built on first use and cached, so listeners added later are not picked up. Inactive
        /// descendants are included here, descendants first and then the panel's own listeners.
        /// </summary>
        private List<IRallarexSWSubPanelAnimListener> GetAnimListeners()
        {
            if (_animListeners != null)
                return _animListeners;

            var returnArr = new List<IRallarexSWSubPanelAnimListener>();


            var children = gameObject.transform.GetComponentsInChildren<IRallarexSWSubPanelAnimListener>(true);

            // The panel's own listeners are among the children too; they are added once, below.
            if (children != null)
            {
                returnArr.AddRange(children.Except(gameObject.transform.GetComponents<IRallarexSWSubPanelAnimListener>()));
            }

            var comps = gameObject.transform.GetComponents<IRallarexSWSubPanelAnimListener>();

            if (comps != null)
            {
                returnArr.AddRange(comps);
            }

            _animListeners = returnArr;
            return returnArr;
        }


        private void OnDestroy()
        {
            vm = null; 
            cg = null; 
            // Kills a live tween so its OnComplete does not run on a destroyed object.
            if (_tween != null && _tween.active == true)
            {
                _tween.Kill();
            }

            _tween = null; 
        }
    }
}
