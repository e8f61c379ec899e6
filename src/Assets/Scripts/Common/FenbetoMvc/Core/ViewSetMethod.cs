namespace Assets.Scripts.Common.FenbetoMvc.Core
{
    /// <summary>
    /// Where a mediator finds its view: in the scene, in Resources, from the app's prefab list or
    /// from a reference handed to it.
    /// </summary>
    public enum ViewSetMethod
    {
        SceneObject,
        SceneOrResFolder,
        FromResFolder,
        FromApp,
        FromReference
    }
}
