/*
 * Callbacks for sub-panel show and hide animations, each at start and at end.
 */
namespace Assets.Scripts.Mdl.SettingsWindow.subPanels {
    public interface IAlcSWSubPanelAnimListener
    {
        void ShowAnimStarted();
        void ShowAnimEnded();

        void HideAnimStarted();
        void HideAnimEnded();
    }
}
