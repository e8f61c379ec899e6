/*
 * String keys for the Cyvirio sub-panels passed to OpenSubPanel. Each value matches its constant's
 * name, and the purchase button passes the literal "SignIn" directly, so that value must stay in
 * step with it.
 */
namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels
{
    public class CyvirioPanelNames
    {
        public const string ResetPassword = "ResetPassword";
        public const string ForgetCodeConfirmation = "ForgetCodeConfirmation";
        public const string licanse_info = "licanse_info";
        public const string licanse_settings = "licanse_settings";
        public const string buy_product = "buy_product";
        public const string UzLicanseInitial = "UzLicanseInitial";
        public const string ForgotPassword = "ForgotPassword";
        public const string SignUp = "SignUp";
        public const string SignIn = "SignIn";
    }
}
