/*
 * Takes a phone number or mail address for password recovery, validates it, requests recovery and
 * then routes by input type. The trimmed input is kept in the static confirmPhone, which the
 * confirmation panel reads later. For a phone, the flow opens the ForgetCodeConfirmation sub-panel
 * in reset mode. For a mail address, it shows a mail-sent notice and returns to SignIn.
 */
using System;
using App.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels
{
    using Assets.Scripts.Cyvirio;
    using Assets.Scripts.Cyvirio.CyvirioSettingsPanels;
    using Assets.Scripts.Mdl.SettingsWindow;
    using Assets.Scripts.Mdl.SettingsWindow.subPanels;
    using AldeVex;
    public class CyvirioForgotPasswordPanelView : MonoBehaviour, IAlcSWSubPanelComp, IAlcSWSubPanelAnimListener
    {
        public Button recoverBtn;
        public InputField phoneMailField;
        /// <summary>
        /// This field is assigned before the emptiness check, so even a rejected blank entry
        /// overwrites the previous value.
        /// </summary>
        public static string confirmPhone;
        public void InitComp()
        {
            recoverBtn.onClick.AddListener(RecoverBtnClick);
        }

        void RecoverBtnClick()
        {
            confirmPhone = phoneMailField.text;
            // Whitespace-only input stops here. Trimming happens afterward, so an input of "  a@b
            // " is stored as "a@b".
            if (string.IsNullOrWhiteSpace(confirmPhone))
            {
                MessageBoxMed.ShowAlert(global::App.Dm.LangDm.ins.Lcl("please_fill_all_input_fields"));
                return;
            }
            confirmPhone = confirmPhone.Trim();
            // The initial true is always replaced by ValidateUsername or the method returns, so a
            // validation error never reaches ForgetPassword.
            var isPhone = true;
            try
            {
                isPhone = CyvirioProtocol.ValidateUsername(confirmPhone);
            }
            catch (Exception e)
            {
                MessageBoxMed.ShowAlert(e.Message);
                return;
            }

            // Despite its name, this flag becomes true only after ForgetPassword returns without
            // throwing, so the navigation below runs only on success.
            var fail = false;
            try
            {
                CyvirioProtocol.ForgetPassword(confirmPhone);
                fail = true;
                if (!isPhone)
                {
                    global::App.Comp.MessageBoxMed.ShowInfo(global::App.Dm.LangDm.ins.Lcl("msg_confirmation_mail_has_been_sent_please_check"),3);
                }
            }
            catch (Exception e)
            {
                MessageBoxMed.ShowAlert(e.Message);
            }

            if (fail)
            {
                if (isPhone)
                {
                    var settingWindow = global::App.EvneMex.Facade.ins
                    .GetMediator<AlcSettingsWindowMed>();
                    // The flag is reset so the confirmation panel takes its password-reset branch
                    // rather than sign-up.
                    CyvirioForgotPassConfirmPanelView.signUpModeActive = false;
                    settingWindow.GetView().OpenSubPanel("ForgetCodeConfirmation");

                }
                else
                {
                    global::App.EvneMex.Facade.ins
                   .GetMediator<AlcSettingsWindowMed>().GetView()
                   .OpenSubPanel("SignIn");
                }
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
