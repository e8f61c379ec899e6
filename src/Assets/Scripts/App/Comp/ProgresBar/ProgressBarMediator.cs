/*
 * Mediator that binds the AlcProgressBar prefab under the name "ProgressBarView", with
 * ViewSetMethod.FromApp. It answers false for IsSingle and LazyLoad. ShowView and HideView only
 * defer to the base class. SetText and Progress pass their values to the view held by the base
 * mediator.
 */
using Assets.Scripts.Common.FenbetoMvc;
using Assets.Scripts.Common.FenbetoMvc.Core;
using App.Dm;
namespace Assets.Scripts.App.Comp.ProgresBar
{
    public class ProgressBarMediator : PrefabMediator<AlcProgressBar>
    {

        public const string NAME = "ProgressBarView";

        public ProgressBarMediator() : base(NAME, ViewSetMethod.FromApp)
        {

        }

        public override bool IsSingle
        {
            get
            {
                return false;
            }
        }
        public override bool LazyLoad
        {
            get
            {
                return false;
            }
        }

        public override void ShowView()
        {
            base.ShowView();
        }

        public override void HideView()
        {
            base.HideView();
        }

        /// <summary>
        /// Both forwarders use the base class's view field, so they assume the view has already
        /// been set.
        /// </summary>
        internal void SetText(string txt)
        {
            view.SetText(txt);
        }

        internal void Progress(float x)
        {
            this.view.Progress(x);
        }
    }

}
