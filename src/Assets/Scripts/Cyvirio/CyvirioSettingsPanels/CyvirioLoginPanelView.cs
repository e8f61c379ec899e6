/*
 * Backs the sign-in sub-panel and holds the shared static login routine that the sign-up panel
 * also calls. InitComp wires the three buttons: submit passes the two field texts to CyvirioLogin,
 * and the others open the sign-up or forgot-password panels through the settings window mediator.
 * CyvirioLogin signs in, stores the session info and asks for media info. Depending on whether
 * that media is purchased, it restarts the app, shows licence info or starts the purchase bridge.
 */
using UnityEngine;
using UnityEngine.UI;
using App.EvneMex;
using App.Dm;
using App.Comp;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.IAP;
using AldeVex;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Cyvirio.ZentezaApi;

namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels
{
    public class CyvirioLoginPanelView : MonoBehaviour, IRallarexSWSubPanelComp
        , IRallarexSWSubPanelAnimListener
    {
        public Button signUpBtn;
        public Button submitBtn;
        public Button forgotBtn;
        public InputField phoneMailField;
        public InputField passwordField;

        public void InitComp()
        {
            signUpBtn.onClick.AddListener(OpenSignUpPanel);
            submitBtn.onClick.AddListener(SubmitAction);
            forgotBtn.onClick.AddListener(OpenForgotPassPanel);
        }

        private void OpenForgotPassPanel()
        {
            var med = Facade.ins.GetMediator<RallarexSettingsWindowMed>();
            med.GetView().OpenSubPanel(CyvirioPanelNames.ForgotPassword);
        }

        private void SubmitAction()
        {
            CyvirioLogin(phoneMailField.text, passwordField.text);
        }

        public static void CyvirioLogin(string phoneMailField_text, string passwordField_text)
        {
            // Does nothing when a session id already exists, so a second submit after signing in
            // is ignored.
            if (string.IsNullOrEmpty(CyvirioPaymentListener.SessionId))
            {
                try
                {
                    var sessionInfo = CyvirioProtocol.SignIn(phoneMailField_text, passwordField_text);
                    Toast.Show(LangDm.ins.Lcl("log_in_success", "Giriş Yapıldı"), 3, ToastType.MESSAGE);
                    CyvirioPaymentListener.cyvirioSessionInfo = sessionInfo;
                    // If this call throws, cyvirioSessionInfo has already been replaced by the new
                    // session.
                    var medInf = CyvirioProtocol.GetMediaInfo(sessionInfo.sessionId);
                    if (medInf.purchased)
                    {
                        // Read before SetMedInfo so the test below sees whether media info existed
                        // before this login.
                        var hasMedInf = CyvirioPaymentListener.instance.hasMedInf;
                        CyvirioPaymentListener.instance.SetMedInfo(medInf);
                        // A restart with delay 3 happens only when neither earlier media info nor
                        // a receipt was present; otherwise the licence info panel opens.
                        if (hasMedInf == false && PaymentDm.hasReceip == false)
                        {
                            Facade.ins.Fire(new RestartCommand
                            {
                                delay = 3
                            });
                        }
                        else
                        {
                            RallarexSettingsWindowMed.OpenSubPanel(CyvirioPanelNames.licanse_info);
                        }
                        Debug.Log("ödeme alındı ... ");
                    }
                    else
                    {
                        CyvirioPurchaseBridge.GetInstance();
                    }
                }
                catch (System.Exception ex)
                {
                    // Any failure in the steps above, sign-in included, ends here with its message
                    // logged and shown, so no exception leaves this method.
                    Debug.LogError(ex.Message);
                    MessageBoxMed.ShowAlert(ex.Message);
                }
            }
        }

        private void OpenSignUpPanel()
        {
            var med = Facade.ins.GetMediator<RallarexSettingsWindowMed>();
            med.GetView().OpenSubPanel(CyvirioPanelNames.SignUp);
        }

        public void HideAnimEnded()
        {
        }

        public void HideAnimStarted()
        {
        }

        public void ShowAnimEnded()
        {
        }

        public void ShowAnimStarted()
        {
        }
    }
}
