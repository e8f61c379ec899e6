namespace Assets.Scripts.App.Comp.SceneComp
{
    /// <summary>
    /// Reports when a newly loaded scene has finished its own loading.
    /// </summary>
    public interface IAsyncSceneListener
    {
        bool isReady { get; }
        float progress { get; }
    }
}
