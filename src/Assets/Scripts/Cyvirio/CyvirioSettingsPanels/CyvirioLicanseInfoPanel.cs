/*
 * Settings sub-panel that shows license state. The status is rebuilt from CyvirioPaymentListener's
 * static media and session info every time the show animation starts. When media info is
 * purchased, it shows a status header and a rich-text block with the user, product name and an
 * optional key header. Otherwise it hides the info labels and shows full-app or not-purchased text
 * based on PaymentDm.hasReceip. The static LogOutAction is shared with CyvirioLicanseInitialPanel.
 */
using Assets.Scripts.App.Commands;
using Assets.Scripts.Common.Utils;
using Assets.Scripts.Cyvirio;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.SettingsWindow.subPanels;
using Assets.Scripts.Mdl.SettingsWindow.subPanels.lisansePanel.lisanceModel;
using Lms.Dm;
using System;
using App.Comp;
using App.EvneMex;
using App.Dm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.CyvirioSettingsPanels {
    public class CyvirioLicanseInfoPanel : MonoBehaviour, IAlcSWSubPanelComp, IAlcSWSubPanelAnimListener {
        public Button logoutBtn;
        public Text keyStatuLabel;
        public Text sessionInfoLabelHeader;
        public Text sessionInfoLabel;
  
        public void InitComp() {
            logoutBtn.onClick.AddListener(LogOutAction);
        }

        /// <summary>
        /// The listener is cleared and a RestartCommand with delay 1 is fired, only after the user
        /// confirms with Yes.
        /// </summary>
        public static void LogOutAction() {
            MessageBoxMed.ShowYesNo(LangDm.ins.Lcl("are_you_sure_log_out", "Oturumu Kapatıp Lisans Bilgilerini Sıfırlamak İstiyor musunuz ?"), () => {
                CyvirioPaymentListener.instance.LogOutAction();
                Facade.ins.Fire<RestartCommand>(new RestartCommand() { delay = 1 });
            });

        }

        /// <summary>
        /// The separator is forced to "\n" regardless of Environment.NewLine. Example: for res ""
        /// with header "A" and text "b", the result is "\n&lt;color=#ff0000ff&gt; A
        /// &lt;/color&gt;\nb". With res "x", the result is "x\n\n&lt;color=#ff0000ff&gt; A
        /// &lt;/color&gt;\nb", which adds an extra blank line between blocks.
        /// </summary>
        string AddLabelLine(string res, string header, string _text) {
            string nlStr = Environment.NewLine;
            nlStr = "\n";
            if (res != "") {
                res = res + nlStr;
            }
            res = res + nlStr + "<color=#ff0000ff> " + header + " </color>";
            res = res + nlStr + _text;
            return res;
        }

        public void ShowAnimStarted() {
            // This is the hex color without '#', passed to AlcRichText.AppendColorText for
            // highlighted values.
            string col = "ff0000ff";
            var sInfo = CyvirioPaymentListener.cyvirioSessionInfo;
            var cyvirioMediaInfo = CyvirioPaymentListener.cyvirioMediaInfo;
            string purchaseHeader = LangDm.ins.Lcl("purchased_info_desc_for_id_362",
                "Alim Çocuk Tam Sürüm Ürün Lisansı Aktif");
            string purchasedHeader2 = LangDm.ins.Lcl("purchased_info_desc_for_id_363",
                "Alim Çocuk Tam Sürüm Ürün Lisansı Aktif");
            
            string notPurchasedHeader = LangDm.ins.Lcl("not_purchased_info_desc",
                "Lisans Henüz Aktif Değil");
            string prodInfoHeader = LangDm.ins.Lcl("product_lisance_record_info",
                "Ürün ve Lisans Kayıt Bilgileri");
            string userNameHeader = LangDm.ins.Lcl("user_name_label",
                "Kullanıcı Adı");
            string prodNameHeader = LangDm.ins.Lcl("product_name_label",
                "Ürün Adı");
            string pubHeader = LangDm.ins.Lcl("publisher",
                "Yayınlayan");
            string keyHeader = LangDm.ins.Lcl("product_key", "product_key");

            // The logout button is shown whenever media info exists, whether or not it is
            // purchased.
            if (cyvirioMediaInfo == null) {
                logoutBtn.gameObject.SetActive(false);
            }
            else {
                logoutBtn.gameObject.SetActive(true);
            }
            // The purchased layout requires non-null media info with purchased set. Any other case
            // falls to the restricted layout below.
            if (cyvirioMediaInfo !=  null && cyvirioMediaInfo.purchased) {
                keyStatuLabel.gameObject.SetActive(true);
                // Media id 362 selects one localization key and every other id selects the second.
                // Both keys share the same fallback text.
                if(cyvirioMediaInfo.mediaId == 362){
                    keyStatuLabel.text = purchaseHeader;
                }else {
                    keyStatuLabel.text = purchasedHeader2;
                }   
             
                if (cyvirioMediaInfo != null) {   
                    sessionInfoLabelHeader.gameObject.SetActive(true);
                    sessionInfoLabel.gameObject.SetActive(true);

                    string prodName = cyvirioMediaInfo.title;
                    string prodPublish = cyvirioMediaInfo.author;
                  
                    AlcRichText rt = new AlcRichText();
                    //user name
                    if(sInfo!=null) {
                      var uName = sInfo.username;
                        // The phone check runs first, so a username that also looked like a mail
                        // address gets the phone template.
                        if (AldeVex.CyvirioProtocol.IsValidPhoneNumber(uName)) {
                            rt.AppendText(global::App.Dm.LangDm.ins.Lcl("active_user_phone","_PHONE_",
                                "<color=#ff0000ff> "+uName+"</color>"));
                        }
                        else if (UserLisanceModelValidator.IsValidEmail(uName)) {
                            rt.AppendText( global::App.Dm.LangDm.ins.Lcl("active_user_mail", "_MAIL_"
                                , "<color=#ff0000ff> " + uName + "</color>") );
                        }
                    }                   
                    rt.AppendLineBreak();
                    

               

                    rt.AppendText(prodNameHeader);
                    rt.AppendColorText(" " + prodName,col);
                    rt.AppendLineBreak();


                    // The ?. makes a missing model count as an empty key. Only the key header is
                    // appended, not the key value.
                    if (!string.IsNullOrEmpty(UserLisanceModelHelper.GetModel()?.LisanceKey)) {
                        rt.AppendColorText( keyHeader," "+col);
                        rt.AppendLineBreak();
                    }

                    sessionInfoLabel.text = rt.ToString();
                    sessionInfoLabelHeader.text = prodInfoHeader;
                }
            }
            else {
                sessionInfoLabelHeader.gameObject.SetActive(false);
                sessionInfoLabel.gameObject.SetActive(false);
                // Without Cyvirio purchase info, an existing receipt shows the full-app label;
                // otherwise the not-purchased header is shown.
                if (PaymentDm.hasReceip) {
                    keyStatuLabel.text = LangDm.ins.Lcl("full_app_mode_label");
                }
                else {
                    keyStatuLabel.text = notPurchasedHeader;
                }
            }

        }

        public void ShowAnimEnded() {

        }

        public void HideAnimStarted() {

        }

        public void HideAnimEnded() {

        }
       
    }

}
