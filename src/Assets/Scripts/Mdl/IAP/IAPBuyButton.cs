/*
 * Shows a buy button only while no purchase receipt is recorded and in-app purchasing is
 * supported, and otherwise deactivates it. It sets its label to localized buy text and routes
 * clicks by buttonType: the toolbar type opens the purchase dialog through IAPDialogTrigger, and
 * the other types start the purchase on the StorePaymentListener registered with PaymentDm.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Dm;

namespace Assets.Scripts.Mdl.IAP
{
	public class IAPBuyButton : MonoBehaviour
	{
		public enum ButtonType { buyBtn = 0, toolbarBuyBtn = 1, None = 2 }
		public Text textLabel;
		public ButtonType buttonType = ButtonType.buyBtn;

		void Start()
		{
			if (PaymentDm.hasReceip || !PaymentDm.IAPSupported)
			{
				gameObject.SetActive(false);
				return;
			}

			var _txt = global::App.Dm.LangDm.ins.Lcl("buy");

			// When LangDm.IsUz is set, the label names a store: Play Store text by default and on
			// Android, App Store text on iPhone.
			if (global::App.Dm.LangDm.IsUz)
			{
				_txt = global::App.Dm.LangDm.ins.Lcl("buy_from_play_store");

				if (Application.platform == RuntimePlatform.Android)
				{
					_txt = global::App.Dm.LangDm.ins.Lcl("buy_from_play_store");
					Debug.Log("_txt" + _txt);
				}
				else if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					_txt = global::App.Dm.LangDm.ins.Lcl("buy_from_app_store");
					Debug.Log("_txt" + _txt);
				}
			}

			if (textLabel)
			{
				textLabel.text = _txt;
			}
			// The listener is only attached when the button stays visible, so a hidden button
			// never gets a click handler.
			gameObject.GetComponent<Button>().onClick.AddListener(OnClickAction);
		}

		void OnClickAction()
		{
			if (buttonType == ButtonType.toolbarBuyBtn)
			{
				var dg = new Assets.Scripts.Mdl.IAP.IAPDialogTrigger();
				dg.InAppPurchaseTriggerAction();
				return;
			}
			Debug.Log("IapButtonType : " + buttonType + " go payment page");
			GoPaymentPage();
		}

		void GoPaymentPage()
		{
			var listener = PaymentDm.instance.GetListenerOfType<StorePaymentListener>();
			listener.BuyNonConsumable();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
