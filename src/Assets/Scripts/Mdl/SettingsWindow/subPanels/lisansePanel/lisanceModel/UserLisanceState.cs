/*
 * Serializable license state: waitForConfirm 0, confirmed 1, passive -1, banned -2.
 */
namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel {
    [System.Serializable]
    public enum UserLisanceState {
        passive=-1,
        confirmed=1,
        waitForConfirm=0,
        banned=-2
    }
}
