/*
 * Collects sign-up details, checks them locally and registers the account. Phone numbers are then
 * routed through code confirmation, while e-mail users are signed straight in. The credentials are
 * kept in static fields only after SignUp succeeds, so GoOnSignUp can later log in with them
 * through CyvirioLoginPanelView.CyvirioLogin.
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
    public class CyvirioSignUpPanelView : MonoBehaviour, IRallarexSWSubPanelComp
        , IRallarexSWSubPanelAnimListener
    {
        public InputField phoneMailField;
        public InputField firstNameField;
        public InputField lastNameField;
        public InputField pass0Field;
        public InputField pass1Field;

        public Toggle acceptToggle;

        public Button submitBtn;

        public void InitComp()
        {
            submitBtn.onClick.AddListener(SubmitAction);
        }

        private void SubmitAction()
        {
            // Fields are checked in this order, and the first empty one stops the submit with a
            // single alert.
            InputField[] fieldArr = new InputField[] { pass0Field, pass1Field, lastNameField, firstNameField, phoneMailField };
            foreach (var field in fieldArr)
            {
                if (string.IsNullOrEmpty(field.text))
                {
                    MessageBoxMed.ShowAlert(LangDm.ins.Lcl("please_fill_all_input_fields", "please fill all fields"));
                    return;
                }
            }

            // Only the first password's length is checked; for example, "abc12" has 5 characters
            // and is rejected before the match test.
            if (pass0Field.text.Length < 6)
            {
                MessageBoxMed.ShowAlert(LangDm.ins.Lcl("passwords_length_below_6", "minimum password length is 6"));
                return;
            }

            if (pass1Field.text != pass0Field.text)
            {
                MessageBoxMed.ShowAlert(LangDm.ins.Lcl("passwords_do_not_match"));
                return;
            }

            if (acceptToggle.isOn == false)
            {
                MessageBoxMed.ShowAlert(LangDm.ins.Lcl("please_accept_terms", "please accept terms of conditions"));
                return;
            }

            try
            {
                var phoneOrMail = phoneMailField.text;
                var pass = pass0Field.text;
                CyvirioProtocol.SignUp(phoneOrMail, pass, firstNameField.text, lastNameField.text);
                lastPhoneOrMailText = phoneOrMail;
                lastPassText = pass;
                // For a phone number, the confirmation panel is switched to sign-up mode and the
                // login is left to a later GoOnSignUp call.
                if (CyvirioProtocol.IsValidPhoneNumber(phoneOrMail))
                {
                    CyvirioForgotPassConfirmPanelView.signUpModeActive = true;
                    RallarexSettingsWindowMed.OpenSubPanel(CyvirioPanelNames.ForgetCodeConfirmation);
                }
                else
                {
                    // CyvirioLogin catches its own exceptions, so a failed login never reaches the
                    // catch below, and licanse_info is opened after whatever CyvirioLogin itself
                    // did.
                    GoOnSignUp();
                    RallarexSettingsWindowMed.OpenSubPanel(CyvirioPanelNames.licanse_info);
                }
            }
            catch (Exception ex)
            {
                MessageBoxMed.ShowAlert(ex.Message);
            }
        }

        public static string lastPhoneOrMailText, lastPassText;

        /// <summary>
        /// Public and static so another panel can complete the sign-up login with the stored
        /// credentials.
        /// </summary>
        public static void GoOnSignUp()
        {
            CyvirioLoginPanelView.CyvirioLogin(lastPhoneOrMailText, lastPassText);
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
