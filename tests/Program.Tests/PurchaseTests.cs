using App.EvneMex;
using Assets.Scripts.App.EvneMex.Entities.GroupParams;
using Assets.Scripts.Mdl.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
    [Fact]
    public void ABoughtProductIsStoredAndTheRestartedAppOpensTheLockedContent()
    {
        SettingsHost.StartApp();
        // Without a receipt the desktop build locks these games.
        Assert.True(CgGuardedParamInitializer.map.ContainsKey("zipZip"));
        try
        {
            // On a store platform PaymentDm builds the store listener, which initialises the billing.
            Application.SetPlatform(RuntimePlatform.Android);
            PurchaseHost.Rebuild();
            EngineHost.RunFrames(2);
            Assert.NotNull(PaymentDm.instance.GetListenerOfType<StorePaymentListener>());
            Assert.False(PaymentDm.hasReceip);

            // A locked game asks to buy; "buy" opens the settings window on the buy panel.
            var cancelled = false;
            new IAPDialogTrigger(null, () => cancelled = true).GameTriggerAction();
            EngineHost.RunFrames(3);
            SettingsHost.ClickMessageButton(0);
            EngineHost.RunFrames(30);
            Assert.False(cancelled);
            Assert.Equal("buy_product", SettingsHost.Med.GetView().subPanelManager.currPanel.name);
            var buyButton = SettingsHost.Panel<RectTransform>("buy_product").GetComponentInChildren<IAPBuyButton>();
            Assert.True(buyButton.gameObject.activeInHierarchy);

            // Unless the test has bought the product, the store cancels the purchase and the app stays unpaid.
            var failed = false;
            PaymentDm.instance.GetListenerOfType<StorePaymentListener>().onFailAction = () => failed = true;
            SettingsHost.Click(buyButton.GetComponent<Button>());
            Assert.True(failed);
            Assert.False(PaymentDm.hasReceip);
            Assert.True(buyButton.gameObject.activeSelf);

            UnityPurchasing.SetBoughtForTest(StorePaymentListener.kProductIDNonConsumable);
            SettingsHost.Click(buyButton.GetComponent<Button>());
            Application.SetPlatform(RuntimePlatform.WindowsEditor);

            // ProcessPurchase: the button hides, the receipt is stored and the app restarts.
            Assert.False(buyButton.gameObject.activeSelf);
            Assert.True(PaymentDm.hasReceip);
            Assert.Equal(1, PlayerPrefs.GetInt("hsrpt"));
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600));
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MapMenu", 600));
            Assert.Empty(CgGuardedParamInitializer.map);
        }
        finally
        {
            Application.SetPlatform(RuntimePlatform.WindowsEditor);
            PurchaseHost.ClearStoredReceipt();
        }
    }
}
