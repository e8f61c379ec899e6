/*
 * Scene listener that reports readiness through isReady and progress, backed by private fields.
 * Its only lifecycle work is on Start: ReadyAction hides the app splash through
 * Alc.ins.HideSplash. The awake and destroy hooks required by SmObservableTriggerBase are left
 * empty.
 */
using Assets.Scripts.Common.CommonComps.MiscComps;
using Assets.Scripts.Common.FenbetoMvc.Core;
using UniRx;
using App.Core;
using UnityEngine.SceneManagement;
namespace Assets.Scripts.App.Comp.SceneComp
{
    public class AsyncSceneListenerBase : SmObservableTriggerBase, IAsyncSceneListener
    {
        private bool _isReady;
        private float _progress;
        public bool isReady
        {
            get
            {
                return this._isReady;
            }
        }
        public float progress
        {
            get
            {
                return this._progress;
            }
        }

        protected override void RaiseOnAwake()
        {
        }

        protected override void RaiseOnCompletedOnDestroy()
        {

        }

        protected override void RaiseOnStart()
        {
            ReadyAction();
        }

        private void ReadyAction()
        {
            // Both Alc.ins and its splashMed are checked, so a scene started without the app
            // object, or after the splash is gone, doesn't call HideSplash.
            if (Alc.ins != null && Alc.ins.splashMed != null)
            {
                Alc.ins.HideSplash();
            }
        }

    }

}
