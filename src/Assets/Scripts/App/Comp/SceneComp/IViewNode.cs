namespace Assets.Scripts.App.Comp.SceneComp
{
    /// <summary>
    /// Marks a component that a scene's component manager can register and look up.
    /// </summary>
    public interface IViewNode
    {
    }
}
