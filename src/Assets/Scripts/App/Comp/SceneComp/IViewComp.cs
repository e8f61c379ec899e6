/*
 * A view component with a key, set up from a scene model and torn down by DestroyComp.
 */
using App.EvneMex;

namespace Assets.Scripts.App.Comp.SceneComp
{
    public interface IViewComp
    {
        string keyName { get; set; }
        void Initialize(SceneResDm sceneDm);
        void DestroyComp();
    }
}
