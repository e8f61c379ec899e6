/*
 * Shows a restore button only on iPhone when purchasing is supported, and otherwise deactivates
 * it; a click calls RestorePurchases on the StorePaymentListener registered with PaymentDm.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Dm;

namespace Assets.Scripts.Mdl.IAP
{
	public class IAPRestoreButton : MonoBehaviour
	{
		void Start()
		{
			if (!PaymentDm.IAPSupported || Application.platform != RuntimePlatform.IPhonePlayer)
			{
				gameObject.SetActive(false);
				return;
			}
			gameObject.GetComponent<Button>().onClick.AddListener(OnClickAction);
		}

		void OnClickAction()
		{
			var listener = PaymentDm.instance.GetListenerOfType<StorePaymentListener>();
			listener.RestorePurchases();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
