using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.Mdl.Lms.Services;
using Assets.Scripts.Mdl.SettingsWindow;
using Assets.Scripts.Mdl.IAP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
    // The store (the billing stand-in) is there on a store player.
    public PurchaseTests() => TestApp.AsPlayer(RuntimePlatform.Android);

    [Fact]
    public void NextIntoALevelPastTheDemoAsksToBuyAndTheBoughtProductOpensEveryLevelAndLesson()
    {
        SettingsHost.RegisterPrefab();
        GameHost.StartAtMapMenu();
        var dm = GameHost.OpenLevelMenu();
        try
        {
            Assert.NotNull(PaymentDm.instance.GetListenerOfType<StorePaymentListener>());
            LmsDataService.ins.InitLmsDm("rabbimiSeviyorum");
            Assert.Contains(LmsDataService.ins.treeDm.linearContentList, c => c.accessible == false);

            // Each won level opens the next, up to the last one of the demo; "next" from there asks to buy.
            var demo = dm.stageList.Count(l => l.accessible);
            var starter = GameHost.PlayLevel(0);
            for (var next = 1; next <= demo; next++)
            {
                GameHost.CollectAll();
                EngineHost.RunFrames(30);
                EventSystem.SimulateClick(starter.scorePanel.nextStageBtn.gameObject);
                if (next < demo) Assert.True(EngineHost.RunUntil(() => dm.currentLevel?.index == next && starter.scorePanel == null, 60));
            }
            Assert.True(EngineHost.RunUntil(() => SettingsHost.MessageText != null, 60));
            Assert.Equal(LangDm.ins.Lcl("must_buy_to_play_stage", "Bu Bölümü Oynayabilmek İçin Uygulamayı Satın Almalısınız."), SettingsHost.MessageText);
            Assert.False(dm.currentLevel.accessible);

            // "Buy" goes back to the map, where the settings window opens its buy panel.
            SettingsHost.ClickMessageButton(0);
            Assert.True(NavApp.RunUntilScene("MapMenu"));
            EngineHost.RunFrames(30);
            Assert.Equal("buy_product", SettingsHost.Med.GetView().subPanelManager.currPanel.name);
            var buyButton = SettingsHost.Panel<RectTransform>("buy_product").GetComponentInChildren<IAPBuyButton>();
            Assert.True(buyButton.gameObject.activeInHierarchy);
            Assert.Equal("Google Play orqali sotib olish", buyButton.textLabel.text);

            // Unless the test has bought the product, the store cancels the purchase and the app stays unpaid.
            var failed = false;
            PaymentDm.instance.GetListenerOfType<StorePaymentListener>().onFailAction = () => failed = true;
            SettingsHost.Click(buyButton.GetComponent<Button>());
            Assert.True(failed);
            Assert.False(PaymentDm.hasReceip);
            Assert.True(buyButton.gameObject.activeSelf);

            UnityPurchasing.SetBoughtForTest(StorePaymentListener.kProductIDNonConsumable);
            SettingsHost.Click(buyButton.GetComponent<Button>());

            // ProcessPurchase: the button hides, the receipt is stored and the app restarts.
            Assert.False(buyButton.gameObject.activeSelf);
            Assert.True(PaymentDm.hasReceip);
            Assert.Equal(1, PlayerPrefs.GetInt("hsrpt"));
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600));
            Assert.True(NavApp.RunUntilScene("MapMenu"));

            // Every level and every lesson is open; the settings menu has the licence info in place of the licence
            // entry, and no buy entry.
            dm = GameHost.OpenLevelMenu();
            Assert.All(dm.stageList, l => Assert.True(l.accessible));
            LmsDataService.ins.InitLmsDm("rabbimiSeviyorum");
            Assert.All(LmsDataService.ins.treeDm.linearContentList, c => Assert.True(c.accessible));
            var menu = RallarexSettingsWindowDm.CreateInstance();
            Assert.Null(menu.GetSubPanelVm("buy_product"));
            Assert.Contains(menu.menuPanelItems, x => x.name == "licanse_info");
        }
        finally
        {
            PurchaseHost.ClearStoredReceipt();
        }
    }
}
