/*
 * Listens to Unity IAP for one non-consumable product and reports the outcomes to PaymentDm.
 * InitListener starts store initialization only when IAP is supported and no controller exists
 * yet. The controller and extension provider are static, so every instance shares them.
 * OnInitialized confirms a receipt at once or checks again eight seconds later. ProcessPurchase
 * reports a finished purchase, and OnPurchaseFailed runs the one-shot fail action and logs an
 * analytics event.
 */
using System;
using System.Collections.Generic;
using App.Comp;
using Assets.Scripts.Mdl.AlcAnalytics;
using Assets.Scripts.Mdl.IAP;
using Assets.Scripts.Mdl.Lms;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Mdl.IAP
{
	public class StorePaymentListener : PaymentBaseListener, IStoreListener
	{
		#region fields
		/// <summary>
		/// Both are set only in OnInitialized; IsInitialized requires both, and the purchase and
		/// restore paths check it first.
		/// </summary>
		private static IStoreController m_StoreController;
		private static IExtensionProvider m_StoreExtensionProvider;
       
		/// <summary>
		/// The only product registered with the builder and the only id that ProcessPurchase acts
		/// on.
		/// </summary>
		public static string kProductIDNonConsumable{get{return "363";}}

		public Action onFailAction;
		/// <summary>
		/// Set when a purchase starts and cleared on failure.
		/// </summary>
		internal bool showFailToastFlag;

		bool isInitializeFailed;
		#endregion
		public StorePaymentListener(PaymentMethod paymentMethod) : base(paymentMethod)
		{
   
		}

		public override void VerifyPayment()
		{

		}

		public override void InitListener()
		{
			showFailToastFlag = false;
			Debug.Log("init store payment " + PaymentDm.IAPSupported + " " + (m_StoreController == null));
			if (PaymentDm.IAPSupported)
			{
				if (m_StoreController == null)
					InitializePurchasing();
			}
		}


		public void InitializePurchasing()
		{
			if (IsInitialized())
			{
				return;
			}


			// Registers the product and starts initialization, which runs asynchronously; the
			// result arrives in OnInitialized or OnInitializeFailed.
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		
			builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

			UnityPurchasing.Initialize(this, builder);
		}


		private bool IsInitialized()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		

		public void BuyNonConsumable()
		{
			// PaymentDm is told a purchase is in progress before the store is asked.
			PaymentDm.instance.OnBuyProgressBegin(this);
			showFailToastFlag = true;
			BuyProductID(kProductIDNonConsumable);
		}


		private void BuyProductID(string productId)
		{
			
			if (IsInitialized())
			{
				Product product = m_StoreController.products.WithID(productId);

				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
				
		}

		public void RestorePurchases()
		{
			
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			
			// Restore runs only on iPhone and macOS players, through the Apple extension; other
			// platforms log and stop.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
			    Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			
				apple.RestoreTransactions((result) => {
					Debug.Log ("RestorePurchases continuing: " + result.ToString() + ". If no further messages, no purchases available to restore.");
					global::App.Dm.LangDm.ins.Lcl("restore_purchase_success", "Satın Almayı Geri Alma İşlemi Başarıyla Bitirildi");
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
		
		
	
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");

			
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;

			var product = controller.products.WithID(kProductIDNonConsumable);

			// A receipt at start-up validates the payment immediately. Without one, the state is
			// checked again later, but only if a Rallarex instance exists to run the coroutine.
			if (product.hasReceipt)
			{
				PaymentDm.instance.OnPaymentValidationSuccess(this);
			}
			else
			{
				if (Rallarex.ins)
					Rallarex.ins.StartCoroutine(CheckProductState());
			}

			Debug.Log("pr :: " + product.definition.id);


		}


		System.Collections.IEnumerator CheckProductState()
		{
			// Waits eight seconds, then gives up without a message when offline or when the
			// product is missing.
			yield return new WaitForSeconds(8);

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				yield break;
			}

			var product = m_StoreController.products.WithID(kProductIDNonConsumable);

			if (product == null)
				yield break;
			
			if (!product.hasReceipt)
			{
				PaymentDm.instance.GetPaidMethod();
				// A mobile-store payment that PaymentDm records without a store receipt is
				// reported as a validation failure; payments from other method groups are left
				// alone.
				if (PaymentDm.hasReceip && PaymentMethodsExt.GetGroup(PaymentDm.instance.GetPaidMethod()) == PaymentMethodGroup.MobileStore)
				{
					PaymentDm.instance.OnPaymentValidationFail(this, null);
					Debug.Log("paymenthasnotreceip-----");
				}
			}
			else
			{
				PaymentDm.instance.OnPaymentValidationSuccess(this);
			}

		}

		
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error.ToString() +" ");

			isInitializeFailed = true;

		}

		
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			
			// The id is compared ordinally against the single product id; other products are
			// ignored but still completed.
			if (string.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				bool hasRcp = PaymentDm.hasReceip;
				
				var button = UnityEngine.Object.FindObjectOfType<IAPBuyButton>();
				if (button)
				{
					button.Hide();
				}

			
				// A first purchase shows a notice at the bottom left for 4.5 seconds and reports
				// success; if PaymentDm already had a receipt, the purchase is treated as a
				// validation instead.
				if (!hasRcp)
				{
					MessageBoxMed.ShowInfo(global::App.Dm.LangDm.ins.Lcl("satin_alma_tamamlandi",
						"Satın Alma İşlemi Başarıyla Tamamlandı"), 4.5f, MessageBoxAlign.BottomLeft);
		
					  PaymentDm.instance.OnPaymentSuccess (this);
				}
				else
				{
					PaymentDm.instance.OnPaymentValidationSuccess(this);
				}
			
			}
			// Complete tells the store the transaction is finished, so the store does not deliver
			// it again.
			return PurchaseProcessingResult.Complete;
		}

		
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// The fail action runs at most once and is cleared before the analytics log.
			if (this.onFailAction != null)
			{
				this.onFailAction();
				this.onFailAction = null;
			}

			if (showFailToastFlag)
			{
				showFailToastFlag = false;

			}

			// Logged with the store-specific id and the reason, under the purchase event with type
			// fail.
			string message = string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason);

			SendLog(message, "fail");
		}


		void SendLog(string message, string logType)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["message"] = message;
			dictionary["type"] = logType;

			RallarexAnalyticsEvent.Custom("purchase", dictionary);
		}

		public override string GetStatusText()
		{
			return null;
		}


		public override string GetUserInfo()
		{
			return null;
		}
	}
}
