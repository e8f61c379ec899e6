/*
 * Shows a toolbar button that, when clicked, opens a localized two-choice dialog offering to
 * download another app. If the first choice is picked, it opens a localized store URL. Start flips
 * the label of the KP button under some payment conditions and hooks up the click listener.
 * ButtonType picks both the message and the URL key.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Mdl.IAP;
using App.Comp;
using App.Dm;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ToolbarLinkButton : MonoBehaviour
{
    /// <summary>
    /// None matches neither branch, so clicking such a button does nothing.
    /// </summary>
    public enum ButtonType
    {
        downloadAlcBtn,
        downloadKPBtn,
        None
    }
    
    /// <summary>
    /// Each callback runs at most once per assignment, because it is cleared right after it is
    /// invoked.
    /// </summary>
    private System.Action onOkSelect;
    private System.Action onCancelSelect;

    public ButtonType buttonType;
    public GameObject text;

    /// <summary>
    /// GoMobileAppPage overwrites this with the localized value before opening it, so any value set
    /// in the Inspector is replaced.
    /// </summary>
    public string url;

    private void Start()
    {
        Debug.Log("tolbarlinkbuttons");

        // When a receipt exists or IAP is unsupported, the KP button's label is mirrored
        // horizontally and aligned left. For example, an anchored x of 40 becomes -40.
        if (PaymentDm.hasReceip || !PaymentDm.IAPSupported)
        {
            if (buttonType == ButtonType.downloadKPBtn)
            {
                Debug.Log(text.gameObject.GetComponent<RectTransform>().anchoredPosition.x);
                Vector2 pos = text.GetComponent<RectTransform>().anchoredPosition;
                text.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * pos.x, pos.y);                
                text.GetComponentInChildren<Text>().alignment = TextAnchor.MiddleLeft;
            }
        }
        
        var button = gameObject.GetComponent<Button>();
        button.onClick.AddListener(OnClickAction);
    }

    public void OnClickAction()
    {
        if (buttonType == ButtonType.downloadAlcBtn)
        {
            string downloadAlcMessage = LangDm.ins.Lcl("download_calvarex_desc", "Daha Fazla Dini Bilgiler ve Eğlenceli Oyunlar İçin Alim Çocuk Uygulamasını Yükle");
            ShowDownlaodAlcDialogAction(downloadAlcMessage);
        }
        else if (buttonType == ButtonType.downloadKPBtn)
        {
            string downloadKPMessage = LangDm.ins.Lcl("download_kp_ads_desc", "Daha Fazla Eğlenceli Oyunlar İçin KidsPark Uygulamasını Yükle");
            ShowDownlaodAlcDialogAction(downloadKPMessage);
        }
    }

    private void GoMobileAppPage()
    {
        if (buttonType == ButtonType.downloadAlcBtn)
        {
            // This lookup passes no fallback text, unlike the message lookups.
            url = LangDm.ins.Lcl("alcAndroidUrl");
            Debug.Log("url : ");
            Application.OpenURL(url);
            return;
        }else if (buttonType == ButtonType.downloadKPBtn)
        {
            url = LangDm.ins.Lcl("kpAndroidUrl");
            Debug.Log("url : ");
            Application.OpenURL(url);
            return;
        }

    }

    private void ShowDownlaodAlcDialogAction(string downloadAlcMessage)
    {
        var okStr = LangDm.ins.Lcl("free_download", "Ücretsiz İndir");
        var cancelStr = LangDm.ins.Lcl("cancel");

        MessageBoxMed.ShowCustomOpts(downloadAlcMessage, new[] {okStr, cancelStr},
            index =>
            {
                // Index 0 is the download option; any other index is treated as cancel.
                if (index == 0)
                {
                    if (onOkSelect != null)
                    {
                        onOkSelect();
                        onOkSelect = null;
                    }

                    // Any onOkSelect callback runs before the store page is opened.
                    GoMobileAppPage();
                }

                else
                {
                    if (onCancelSelect != null)
                    {
                        onCancelSelect();
                        onCancelSelect = null;
                    }
                }
            }, false)
            ;
    }

}
