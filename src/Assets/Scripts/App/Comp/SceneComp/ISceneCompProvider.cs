/*
 * Exposes the scene component manager that belongs to its owner.
 */
namespace Assets.Scripts.App.Comp.SceneComp
{
    public interface ISceneCompProvider
    {
        ISceneCompManager compManager { get; }
    }
}
