/*
 * Shows a two-option message box that asks the user either to buy the app or, when PaymentDm
 * reports in-app purchasing as unsupported, to enter a product key. Each public trigger method
 * passes two localized messages for its context to ShowDialogAction, which picks one of them.
 * Option 0 runs the optional ok callback and then opens either the purchase panel or the licence
 * panel of the settings window. Option 1 runs the cancel callback. Buying from any scene other
 * than the map menu first goes back to the map menu, and the purchase panel opens once the next
 * scene has initialized.
 */
using App.Dm;
using System;


using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.SettingsWindow;

namespace Assets.Scripts.Mdl.IAP
{
	public class IAPDialogTrigger
	{
		/// <summary>
		/// Caller-supplied callbacks; each is set to null right after it runs, so one dialog
		/// instance fires each of them at most once.
		/// </summary>
		Action onOkSelect;
		Action onCancelSelect;
		Action onFail;

		public IAPDialogTrigger(Action onOkSelect = null, Action onCancelSelect = null)
		{
			this.onOkSelect = onOkSelect;
			this.onCancelSelect = onCancelSelect;
		}


		public void LmsContentTriggerAction()
		{
			var iapMessage = global::App.Dm.LangDm.ins.Lcl("must_buy_to_watch", "Bu İçeriği İzleyebilmek İçin Uygulamayı Satın Almalısınız.");
			var lisanceMessage = global::App.Dm.LangDm.ins.Lcl("must_register_to_watch", "Bu İçeriği İzleyebilmek İçin Urün Anahtarı Girmelisiniz");
			ShowDialogAction(lisanceMessage, iapMessage);
		}

		public void LmsContentDownloadTriggerAction()
		{
			var iapMessage = global::App.Dm.LangDm.ins.Lcl("must_buy_to_download", "Bu İçeriği İndirmek İçin Uygulamayı Satın Almalısınız.");
			var lisanceMessage = global::App.Dm.LangDm.ins.Lcl("must_register_to_download", "Bu İçeriği İndirmek İçin Urün Anahtarı Girmelisiniz");
			ShowDialogAction(lisanceMessage, iapMessage);
		}

		/// <summary>
		/// Only one of the two messages is shown, chosen by PaymentDm.IAPSupported; the first
		/// button in each options array maps to index 0.
		/// </summary>
		private void ShowDialogAction(string lisanceMessage, string iapMessage)
		{
			if (PaymentDm.IAPSupported)
			{
				var buy_txt = global::App.Dm.LangDm.ins.Lcl("buy", "Satın Al");
				var cancel_txt = global::App.Dm.LangDm.ins.Lcl("cancel");
				global::App.Comp.MessageBoxMed.ShowCustomOpts(iapMessage, new string[] { buy_txt, cancel_txt }, (index) =>
				{
					if (index == 0)
					{
						if (onOkSelect != null)
						{
							onOkSelect();
							onOkSelect = null;
						}
                        TriggerBuy();
                        
					}
					else
					{
						if (onCancelSelect != null)
						{
							onCancelSelect();
							onCancelSelect = null;
						}
					}
				});

			}
			else
			{
				var enter_product_key = global::App.Dm.LangDm.ins.Lcl("enter_product_key", "Ürün Anahtarı Gir");
				var cancel_txt = global::App.Dm.LangDm.ins.Lcl("cancel");
				global::App.Comp.MessageBoxMed.ShowCustomOpts(lisanceMessage, new string[] { enter_product_key, cancel_txt }, (index) =>
				{
					if (index == 0)
					{
						if (onOkSelect != null)
						{
							onOkSelect();
							onOkSelect = null;
						}
						TriggerLisancePanel();
					}
					else
					if (index == 1)
					{
						if (onCancelSelect != null)
						{
							onCancelSelect();
							onCancelSelect = null;
						}
					}
				});
			}
		}

		private void TriggerLisancePanel()
		{
			global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>().ShowAndActivateLisancePanel();
		}

        /// <summary>
        /// Does nothing if no StorePaymentListener is registered; otherwise it hands onFail to the
        /// listener as its failure callback before opening the purchase panel.
        /// </summary>
        private void TriggerBuy()
        {
			var listener = PaymentDm.instance.GetListenerOfType<StorePaymentListener>();

			if(listener != null)
			{
				listener.onFailAction = onFail;

                if (global::App.EvneMex.SceneMediator.ins.currentSceneDm.key == SceneName.MapMenu.ToString())
                {
                    global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>().ShowAndActivate_IAP_Panel();
                }
                else
                {
                    // The handler is subscribed before the scene command fires, so it is already
                    // in place when the map menu finishes initializing.
                    global::App.EvneMex.SceneMediator.ins.onSceneInitialized += OnMapMenuNavCompleted;

                    global::App.EvneMex.Facade.ins.Fire(new SceneCommand
                    {
                        action = SceneAction.BacktoMapMenu
                    });
                }
			}
        }

        private void OnMapMenuNavCompleted(global::App.Core.IScene obj)
        {
            // Unsubscribing first makes this run only once, for the first scene initialized after
            // the command, whichever scene that is.
            global::App.EvneMex.SceneMediator.ins.onSceneInitialized -= OnMapMenuNavCompleted;
            global::App.EvneMex.Facade.ins.GetMediator<RallarexSettingsWindowMed>().ShowAndActivate_IAP_Panel();
        }

		public void GameLevelTriggerAction()
		{
			var iapMessage = global::App.Dm.LangDm.ins.Lcl("must_buy_to_play_stage", "Bu Bölümü Oynayabilmek İçin Uygulamayı Satın Almalısınız.");
			var lisanceMessage = global::App.Dm.LangDm.ins.Lcl("must_register_to_play_stage", "Bu Bölümü Oynayabilmek İçin Urün Anahtarı Girmelisiniz");
			ShowDialogAction(lisanceMessage, iapMessage);

		}

		public void GameTriggerAction()
		{
			var iapMessage = global::App.Dm.LangDm.ins.Lcl("must_buy_to_play_game", "Bu Oyunu Oynayabilmek İçin Uygulamayı Satın Almalısınız.");
			var lisanceMessage = global::App.Dm.LangDm.ins.Lcl("must_register_to_play_game", "Bu Oyunu Oynayabilmek İçin Urün Anahtarı Girmelisiniz");
			ShowDialogAction(lisanceMessage, iapMessage);

		}

		public void InAppPurchaseTriggerAction()
		{
			var iapMessage = global::App.Dm.LangDm.ins.Lcl("in_app_buy_desc", "Parlak Yıldız uygulamasını SADECE bir kere satın alarak bütün oyun ve eğitim bölümlerini reklamsız ve sınırsız kullanabilirsiniz.");
			// Both messages use the same key and fallback, so the same text appears whether the
			// buy option or the product-key option is offered.
			var lisanceMessage = global::App.Dm.LangDm.ins.Lcl("in_app_buy_desc", "Parlak Yıldız uygulamasını SADECE bir kere satın alarak bütün oyun ve eğitim bölümlerini reklamsız ve sınırsız kullanabilirsiniz.");
			ShowDialogAction(lisanceMessage, iapMessage);
		}
	}
}
