/*
 * One confirmation-code panel serves two flows, chosen by the static signUpModeActive flag. In
 * sign-up mode it confirms the code and then logs in with the credentials kept static on the
 * sign-up panel. Otherwise it confirms the password-reset code and opens the ResetPassword
 * sub-panel. The prompt text comes from the phone that CyvirioForgotPasswordPanelView stored, and
 * any protocol exception is shown as an alert.
 */
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.Mdl.SettingsWindow;
using App.Comp;
using AldeVex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels {
    public class CyvirioForgotPassConfirmPanelView : MonoBehaviour, IAlcSWSubPanelComp,IAlcSWSubPanelAnimListener {
        public Button recoverBtn;
        public InputField codeField;
        public Text infoText;
        /// <summary>
        /// This flag is static and shared, so the panel that navigates here must set it first.
        /// CyvirioForgotPasswordPanelView sets it to false before opening this panel.
        /// </summary>
        public static bool signUpModeActive;

        public void InitComp() {
            if(signUpModeActive) {
                // The _PHONE_ token is passed to the localized lookup together with the value
                // stored statically by the forgot-password panel.
                infoText.text = global::App.Dm.LangDm.ins.Lcl("sign_up_confirm_desc", "_PHONE_",CyvirioForgotPasswordPanelView.confirmPhone);
            }
            else {
                infoText.text = global::App.Dm.LangDm.ins.Lcl("pass_confirm_desc","_PHONE_", CyvirioForgotPasswordPanelView.confirmPhone);
            }           
            recoverBtn.onClick.AddListener(ConfirmBtnClick);
        }

        void ConfirmBtnClick() {
            if(signUpModeActive) {
                // The login call runs only if ConfirmSignUp returns without throwing. Any
                // exception skips login and goes straight to the alert.
                try {
                    CyvirioProtocol.ConfirmSignUp(CyvirioSignUpPanelView.lastPhoneOrMailText, codeField.text);
                    CyvirioLoginPanelView.CyvirioLogin(CyvirioSignUpPanelView.lastPhoneOrMailText, CyvirioSignUpPanelView.lastPassText);
                }
                catch (Exception e) {
                    MessageBoxMed.ShowAlert(e.Message);
                }
            }
            else {
                try {
                    // The ResetPassword sub-panel opens only after ConfirmForget returns normally.
                    // A thrown error leaves the user on this panel with an alert.
                    CyvirioProtocol.ConfirmForget(
                    CyvirioForgotPasswordPanelView.confirmPhone, codeField.text);
                   
                    global::App.EvneMex.Facade.ins
                      .GetMediator<AlcSettingsWindowMed>().GetView().OpenSubPanel("ResetPassword");
                }
                catch (Exception e) {
                    MessageBoxMed.ShowAlert(e.Message);
                }
            }
           
            
        }
     

        public void HideAnimEnded() {
            
        }

        public void HideAnimStarted() {
         
        }

        public void ShowAnimEnded() {
          
        }

        public void ShowAnimStarted() {
            
        }
    }
}
