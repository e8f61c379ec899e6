/*
 * A reply counts as holding a valid key only when it exists and reports success.
 */
namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel
{
    public static class LisanceReqResultDm
    {
        public static bool HasValidKey(LisanceReqResultModel model)
        {
            return model != null && model.success;
        }
    }
}
