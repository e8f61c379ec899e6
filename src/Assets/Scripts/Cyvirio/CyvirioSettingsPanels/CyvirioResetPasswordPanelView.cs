/*
 * Finishes a forgotten-password reset: pass0 is read as the confirmation code and pass1 as the new
 * password, and both are sent with the phone stored in
 * CyvirioForgotPasswordPanelView.confirmPhone. On success it shows a localized info message and
 * moves to the sign-in panel. Any exception only shows its message and leaves this panel open.
 */
using App.EvneMex;
using App.Dm;
using App.Comp;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using AldeVex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels
{
    public class CyvirioResetPasswordPanelView : MonoBehaviour, IRallarexSWSubPanelComp
        , IRallarexSWSubPanelAnimListener
    {
        public Button submitBtn;
        public InputField pass0, pass1;

        public void InitComp()
        {
            submitBtn.onClick.AddListener(SubmitBtnClick);
        }

        private void SubmitBtnClick()
        {
            var code = pass0.text;
            var pass = pass1.text;

            try
            {
                // Relies on confirmPhone having been stored by the forgot-password flow before
                // this panel is submitted.
                CyvirioProtocol.PasswordChange(CyvirioForgotPasswordPanelView.confirmPhone, code, pass);

                MessageBoxMed.ShowInfo(LangDm.ins.Lcl("password_change_completed"));
                var med = Facade.ins.GetMediator<RallarexSettingsWindowMed>();
                med.GetView().OpenSubPanel(CyvirioPanelNames.SignIn);
            }
            catch (Exception ex)
            {
                MessageBoxMed.ShowAlert(ex.Message);
            }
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
