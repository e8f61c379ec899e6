/*
 * Settings sub-panel shown before a license is active. It offers serial-key entry, purchase and
 * logout, plus a status label and a price description. InitComp wires the buttons and adapts the
 * layout to the platform. Each show animation disables buy and serial entry once
 * PaymentDm.hasReceip is set, hides the forgot button, and refreshes the status text and then the
 * price text.
 */
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Dm.Serializable;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Cyvirio.ZentezaApi;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Lms.Dm;
using System;
using App.Comp;
using App.EvneMex;
using App.Dm;
using AldeVex;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels { 
    public class CyvirioLicanseInitialPanel : MonoBehaviour, IAlcSWSubPanelComp, IAlcSWSubPanelAnimListener {
        public Button enterSerialKeyBtn;
        public Button buyBtn;
        public Button forgotBtn;
        public Text keyStatuLabel;
        public Text cyvirioDescriptionLabel;
        public Button logOutButton;
        public Text userInfoLabel;

        public void InitComp() {
            enterSerialKeyBtn.onClick.AddListener(EnterSerialKeyBtnClick);
            buyBtn.onClick.AddListener(OnBuyBtnClick);
            logOutButton.onClick.AddListener(OnLogOut);
            // Android and iPhone hide serial-key entry. Other non-editor builds hide the
            // description block's parent. The editor keeps both visible.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                enterSerialKeyBtn.gameObject.SetActive(false);
            }
            else if(!Application.isEditor) {
                cyvirioDescriptionLabel.transform.parent.gameObject.SetActive(false);
            }
        }

        void OnLogOut() {
            CyvirioLicanseInfoPanel.LogOutAction();
        }

        void EnterSerialKeyBtnClick() {
            AlcSettingsWindowMed.OpenSubPanel("licanse_settings");
        }

        void OnForgotBtnClick() {
            Application.OpenURL(AppSettings.ins.forgetKeyUrl);
        }

        void OnBuyBtnClick() {
            AlcSettingsWindowMed.BuyBtnClick();
        }

        /// <summary>
        /// With a receipt, the status comes from the paid listener and the user-info label and
        /// logout button keep their current visibility. Without a receipt, the restricted label
        /// shows and those two are toggled by session presence.
        /// </summary>
        private void SetKeyStatusLabel() {
            string txt = null;
            bool hasEntitument = PaymentDm.hasReceip;
            if (hasEntitument) {
                 txt = PaymentDm.instance.GetPaidListener().GetStatusText();                             
            }
            else {
                txt = LangDm.ins.Lcl("restricted_app_mode_label");
            }

            if (!hasEntitument) {
                 var cyvirio= CyvirioPaymentListener.instance;
                // With a session, the user info and logout button are shown; without one, both are
                // hidden.
                if (CyvirioPaymentListener.cyvirioSessionInfo != null) {
                    string userInf = cyvirio.GetUserInfo();
                    logOutButton.gameObject.SetActive(true);
                    userInfoLabel.gameObject.SetActive(true);
                    userInfoLabel.text = userInf;
                }
                else {
                    userInfoLabel.gameObject.SetActive(false);
                    logOutButton.gameObject.SetActive(false);
                }
            }
            keyStatuLabel.text = txt;
            
        
        }

        public void HideAnimEnded() {

        }

        public void HideAnimStarted() {

        }

        public void ShowAnimEnded() {

        }

        public void ShowAnimStarted() {
            // Once a receipt exists, both buttons are disabled, and nothing in this class
            // re-enables them.
            if (PaymentDm.hasReceip) {
                buyBtn.interactable = false;
                enterSerialKeyBtn.interactable = false;
            }

            // Unity's object truthiness skips this when the button is unassigned or destroyed.
            if (forgotBtn) {
                forgotBtn.gameObject.SetActive(false);
            }

            SetKeyStatusLabel();
            SetPriceInfo();
        }

        /// <summary>
        /// The mobile product is preferred and the PC product is the fallback; with neither, the
        /// description block is hidden. The _PRICE_ token is replaced in the label's current text.
        /// Example: "Buy for _PRICE_" with price "9.99" becomes "Buy for 9.99". Later calls find no
        /// token, so the first price shown stays.
        /// </summary>
        void SetPriceInfo() {
            if(PaymentDm.hasReceip) {
                cyvirioDescriptionLabel.transform.parent.gameObject.SetActive(false);   
            }
            else {               
                var product = CyvirioProtocol.mobileProduct;
                if(product == null) {
                    product = CyvirioProtocol.pcProduct;
                }
                if(product != null){
                    var price = product.price;
                    string txt = cyvirioDescriptionLabel.text;
                    txt = txt.Replace("_PRICE_",price);
                    cyvirioDescriptionLabel.text = txt;
                }
                else {
                    cyvirioDescriptionLabel.transform.parent.gameObject.SetActive(false);
                }  
            }
         }


    }
}
