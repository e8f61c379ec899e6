/*
 * Sub-panel component with a single initialization hook, InitComp.
 */
namespace Assets.Scripts.Mdl.SettingsWindow.subPanels {
    public interface IAlcSWSubPanelComp {
        void InitComp();
    }
}
