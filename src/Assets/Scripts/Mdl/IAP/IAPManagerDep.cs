/*
 * Wraps Unity IAP for a single non-consumable product. Start initializes purchasing once when
 * PaymentDm reports support, and the store controller and extension provider are kept in static
 * fields shared by all instances; later calls check IsInitialized. BuyNonConsumable starts a
 * purchase, and the store then calls back either ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase hides the buy button, shows a success message when no receipt was recorded, and
 * reloads the main scene after a delay. OnPurchaseFailed runs the one-shot fail callback and sends
 * an analytics event. RestorePurchases restores transactions only on Apple platforms.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.Purchasing;
using UnityEngine.UI;

using System;
using App;
using App.EvneMex;
using App.Dm;
using App.Comp;

using Assets.Scripts.Mdl.AlcAnalytics;

namespace Assets.Scripts.Mdl.IAP
{
	public class IAPManagerDep : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Static, so a second instance's Start sees a non-null controller and skips initializing
		/// again.
		/// </summary>
		private static IStoreController m_StoreController;
		private static IExtensionProvider m_StoreExtensionProvider;

		/// <summary>
		/// Product id used to register the product, to look it up when buying, and to match
		/// incoming purchases in ProcessPurchase.
		/// </summary>
		public static string kProductIDNonConsumable
		{
			get
			{
				return "YOUR_PRODUCT_ID";
			}
		}
		/// <summary>
		/// Run once on purchase failure and then cleared, so each assignment fires at most once.
		/// </summary>
		public Action onFailAction;
		internal bool showFailToastFlag;

		void Start()
		{
			showFailToastFlag = false;
			if (PaymentDm.IAPSupported && m_StoreController == null)
			{
				InitializePurchasing();
			}
		}

		public void InitializePurchasing()
		{
			if (IsInitialized())
			{
				return;
			}
			// Initialization is asynchronous; the store reports back through OnInitialized or
			// OnInitializeFailed, and only OnInitialized fills the static fields that
			// IsInitialized checks.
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
			this.showFailToastFlag = true;
			BuyProductID(kProductIDNonConsumable);
		}

		void BuyProductID(string productId)
		{
			if (IsInitialized())
			{
				Product product = m_StoreController.products.WithID(productId);
				// When the product is missing or unavailable, or the store is not initialized,
				// this only logs, and no failure callback runs from here.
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

			// Restore uses the Apple extension, so other platforms only log; the result callback
			// logs the outcome.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				apple.RestoreTransactions((result) => {
					Debug.Log("RestorePurchases continuing: " + result.ToString() + ". If no further messages, no purchases available to restore.");
					var _msg = global::App.Dm.LangDm.ins.Lcl("restore_purchase_success", "Satın Almayı Geri Alma İşlemi Başarıyla Bitirildi");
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

			// Storing both values here is what makes IsInitialized true for every later purchase
			// or restore call.
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;

			var p = controller.products.WithID(kProductIDNonConsumable);

			if(!p.hasReceipt && RallarexPreInitializer.UzTargetted)
			{
				var hasMedInf = CyvirioPaymentListener.instance.hasMedInf;
			}


			Debug.Log("pr :: " + p.definition.id);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error + " ");
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// The id comparison is ordinal and case-sensitive. The method returns Complete for
			// every product, whether or not the id matches.
			if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

				var hasReceip = PaymentDm.hasReceip;

				// assumes a button is presented to purchase product
				var buyButton = FindObjectOfType<IAPBuyButton>();
				if (buyButton)
					buyButton.Hide();

				// When PaymentDm already reports a receipt, the success message is skipped and
				// only the button hiding and the reload happen.
				if (!hasReceip)
					global::App.Comp.MessageBoxMed.ShowInfo(global::App.Dm.LangDm.ins.Lcl("satin_alma_tamamlandi", "Satın Alma İşlemi Başarıyla Tamamlandı"), 4.5f, MessageBoxAlign.BottomLeft);

				StartCoroutine(this.GotoMapMenu(3));

			}

			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Waits delay seconds, then, only if ResManager.ins exists, unloads all bundles, sets the
		/// language-change flag and loads MainScene asynchronously, yielding once per frame until
		/// loading is done.
		/// </summary>
		IEnumerator GotoMapMenu(int delay)
		{
			yield return new WaitForSeconds(delay);

			if (ResManager.ins != null)
			{
				ResManager.ins.bundleManager.UnloadAllBundles();
				Assets.Scripts.App.Installers.AppStartupManager.SetLangChangeFlag(true);
				AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName.MainScene.ToString());
				while (!asyncLoad.isDone)
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Called by the store when a purchase fails; it clears showFailToastFlag and reports the
		/// product's store-specific id and the failure reason.
		/// </summary>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			if (this.onFailAction != null)
			{
				this.onFailAction();
				this.onFailAction = null;
			}

			if (showFailToastFlag)
			{
				showFailToastFlag = false;
			}

			string _message = string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason);
			SendLog(_message, "fail");
		}

		/// <summary>
		/// Sends a custom analytics event named "purchase" whose payload holds the message and the
		/// log type.
		/// </summary>
		void SendLog(string message, string logType)
		{
			var _dict = new System.Collections.Generic.Dictionary<string, object>();
			_dict["message"] = message;
			_dict["type"] = logType;
			RallarexAnalyticsEvent.Custom("purchase", _dict);
		}

	}
}
