namespace App.Dm
{
    /// <summary>
    /// What a scene command does when it names no scene directly.
    /// </summary>
    public enum SceneAction
    {
        Default,
        BacktoMapMenu,
        ExitLmsContent,
        LoadNextLmsScene,
        LoadPrevLmsScene,
        LoadNextSiblingScene,
        LoadGame,
        LoadDefinedPrevScene,
        LoadLmsContent,
        LoadLmsMenu,
        CloseCurrentScene
    }
}
