/*
 * Email checks are passed unchanged to CyvirioProtocol.IsValidEmail, and its answer is returned.
 */
namespace Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel
{
    public static class UserLisanceModelValidator
    {
        public static bool IsValidEmail(string email)
        {
            return AldeVex.CyvirioProtocol.IsValidEmail(email);
        }
    }
}
