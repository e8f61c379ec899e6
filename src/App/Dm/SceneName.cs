/*
 * Scenes referred to by name: MainScene, MapMenu and Labirent.
 */
namespace App.Dm
{
    public enum SceneName
    {
        MainScene,
        MapMenu,
        Labirent
    }
}
