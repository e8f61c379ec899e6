/*
 * Shows a purchase button only when every gate passes, and on click either sends the user to sign
 * in or starts the purchase bridge. Awake deactivates the button's GameObject and returns at the
 * first check that fails, so a hidden button never gets a click listener. BuyBtnClickAction is
 * public and static so other code can start the same flow without the button.
 */
using Assets.Scripts.Cyvirio.ZentezaApi;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.SettingsWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Cyvirio.CyvirioPurchase
{
    public class ZentezaPurchaseTriggerButton : MonoBehaviour
    {
        private void Awake()
        {
            if (RallarexPreInitializer.UzTargetted == false)
            {
                Debug.Log("cyvirio paymnet not targeted");
                gameObject.SetActive(false);
                return;
            }
            if (PaymentDm.blockCyvirioPay)
            {
                Debug.Log("cyvirio paymnet blocked");
                gameObject.SetActive(false);
                return;
            }
            // Checked before the two tests below, which read members of the instance.
            if (CyvirioPaymentListener.instance == null)
            {
                Debug.Log("cyvirio paymnet instance null");
                gameObject.SetActive(false);
                return;
            }
            if (CyvirioPaymentListener.instance.isCyvirioPurchaseSupported == false)
            {
                Debug.Log("cyvirio paymnet instance not supported");
                gameObject.SetActive(false);
                return;
            }
            if (CyvirioPaymentListener.instance.hasMedInf)
            {
                gameObject.SetActive(false);
                return;
            }

            GetComponent<Button>().onClick.AddListener(OnBtnClick);
        }

        private void OnBtnClick()
        {
            BuyBtnClickAction();
        }

        public static void BuyBtnClickAction()
        {
            var med = global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>();
            // A null or empty session id means no one is signed in; the literal "SignIn" equals
            // CyvirioPanelNames.SignIn.
            if (string.IsNullOrEmpty(CyvirioPaymentListener.SessionId))
            {
                med.GetView().OpenSubPanel("SignIn");
            }
            else
            {
                CyvirioPurchaseBridge.GetInstance();
            }
        }
    }
}
