/*
 * Tests the map's toolbar and reward windows and how game coins are kept. Each test gets the
 * running map through MapMenuTests.OpenMap, and window tests wait first so the map will open
 * another panel. The toolbar test checks the buttons and paging, that the window remembers its
 * page when reopened, and which buttons start games. The coin test adds rewards inside a game
 * session, restarts the app and reads them back. The reward window test adds a second user, checks
 * for one page per user and deletes that user afterwards.
 */
using System;
using System.IO;
using System.Linq;
using App.Dm;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.App.Comp.RallarexUI.RallarexWindows;
using Assets.Scripts.Mdl.MapMenu.MapMenuComps;
using Assets.Scripts.Mdl.Reward;
using Assets.Scripts.Mdl.Reward.RewardWindow;
using Assets.Scripts.Mdl.Reward.RewardWindow.RewardListObjects;
using RewardDm;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class MapWindowsTests
{
    // The map opens one panel a second; a second of frames lets the next one open.
    static void WaitForPanelTime() => EngineHost.RunFrames(70);

    /// <summary>
    /// The lambda stores the found window, so the wait ends only once every course and game has a
    /// button. Two more frames let the layout settle.
    /// </summary>
    static RallarexToolbarWindow OpenToolbar(LmsMapMenu menu)
    {
        WaitForPanelTime();
        menu.OpenToolBarWindow(false);
        RallarexToolbarWindow toolbar = null;
        Assert.True(EngineHost.RunUntil(() => (toolbar = Object.FindObjectOfType<RallarexToolbarWindow>()) &&
                                              toolbar.scrollContent.GetComponentsInChildren<RallarexToolbarBtn>().Length == ToolbarNames().Length, 100));
        EngineHost.RunFrames(2);
        return toolbar;
    }

    // Every course, then every game of the scene map.
    static string[] ToolbarNames() =>
        ResManager.ins.dm.sceneTree.GetAllLmsGroups().Concat(ResManager.ins.dm.sceneTree.GetAllGameGroups()).Select(g => g.name).ToArray();

    [Fact]
    public void TheToolbarPagesEveryCourseAndGameRemembersItsPageAndAButtonStartsItsGame()
    {
        GameHost.Register();
        MapWindowsHost.RegisterToolbar();
        var menu = MapMenuTests.OpenMap();
        var toolbar = OpenToolbar(menu);
        var buttons = toolbar.scrollContent.GetComponentsInChildren<RallarexToolbarBtn>();
        // Buttons follow the same order as ToolbarNames: courses first, then games.
        Assert.Equal(ToolbarNames(), buttons.Select(b => b.name));
        // Three buttons a page, rounded up: for example, 10 buttons give (10 + 2) / 3 = 4 pages.
        Assert.Equal((buttons.Length + 2) / 3, toolbar.scrollContent.transform.childCount);
        Assert.Equal("elifba", buttons[4].icon.sprite.name);
        Assert.Equal("Alifbo", buttons[4].label.text);

        // Going to page 1, then hiding and reopening the window, checks that the page is restored.
        // The RunUntil waits for the destroyed window to compare false.
        toolbar.scroller.GoToScreen(1);
        EngineHost.RunFrames(60);
        toolbar.GetComponent<DSWindow>().Hide();
        Assert.True(EngineHost.RunUntil(() => !toolbar, 120));
        toolbar = OpenToolbar(menu);
        Assert.Equal(1, toolbar.scroller.CurrentPage);

        // The hidden picture game has no play scene yet: it is not published, and its button says it comes soon.
        TestApp.Log.Clear();
        var hidden = toolbar.scrollContent.GetComponentsInChildren<RallarexToolbarBtn>().Single(b => b.name == "gizliResim");
        Assert.True(hidden.comingSoonIcon.activeSelf);
        // The click must show the coming-soon text and log no start. The message is then closed
        // before the next click.
        EventSystem.SimulateClick(hidden.gameObject);
        EngineHost.RunFrames(2);
        Assert.Equal(LangDm.ins.Lcl("coming_soon_click_desc"), SettingsHost.MessageText);
        Assert.DoesNotContain("gamestartcommad gizliResim", TestApp.Log);
        SettingsHost.ClickMessageButton(0);

        EventSystem.SimulateClick(toolbar.scrollContent.GetComponentsInChildren<RallarexToolbarBtn>().Single(b => b.name == "ballBalance").gameObject);
        Assert.Contains("gamestartcommad ballBalance", TestApp.Log);
        // Closed before the scene goes: an open window destroyed with its scene leaves the shared DSWindow.isActive
        // set (see the note).
        toolbar.GetComponent<DSWindow>().Hide();
        Assert.True(NavApp.RunUntilScene("ballBalanceLevelMenu"));
        // Puts the app back at the map menu for the tests that follow.
        GameHost.StartAtMapMenu();
    }

    [Fact]
    public void CoinsOfAGameSessionAddUpForTheGameAndTheUserAndShowAfterAReload()
    {
        GameHost.Register();
        MapMenuTests.OpenMap();
        var common = RewardService.ins.commontEntity;
        // The totals are read before the session so the checks hold whatever earlier tests added.
        int skill = common.GetCointCount(CoinType.Skill), info = common.GetCointCount(CoinType.Info);
        var gameSkill = CGReg.ins.GetGameReg(GameHost.Game).rewardEntity.GetCointCount(CoinType.Skill);

        Facade.ins.Fire(new GameStartCommand { gameName = GameHost.Game });
        Assert.True(NavApp.RunUntilScene("ballBalanceLevelMenu"));
        RewardService.ins.AddSkillCoin(3);
        RewardService.ins.AddInfoCoin(2);
        RewardService.ins.AddScore(40);
        var vm = RewardService.ins.CreateGameScoreVM();
        // The view model carries the session's score and coins and, separately, the user's total
        // including them.
        Assert.Equal((GameHost.Game, 40L, 3), (vm.gameName, vm.score, vm.rewardEntity.GetCointCount(CoinType.Skill)));
        Assert.Equal(skill + 3, vm.totalRewardEntity.GetCointCount(CoinType.Skill));
        Facade.ins.Fire(new SceneCommand { action = SceneAction.BacktoMapMenu });
        Assert.True(NavApp.RunUntilScene("MapMenu"));

        // Restarting the app shows the coins were saved, not just held in memory.
        TestApp.Start();
        Assert.True(NavApp.RunUntilScene("MapMenu"));
        var menu = (LmsMapMenu)SceneMediator.ins.currMainNode;
        var game = CGReg.ins.GetGameReg(GameHost.Game).rewardEntity;
        Assert.Equal(gameSkill + 3, game.GetCointCount(CoinType.Skill));
        // The check is at least 40 rather than equal, because an earlier run may have left a
        // higher maximum.
        Assert.True(game.maxScore >= 40);
        Assert.Equal((skill + 3, info + 2), (RewardService.ins.commontEntity.GetCointCount(CoinType.Skill), RewardService.ins.commontEntity.GetCointCount(CoinType.Info)));
        Assert.Equal((skill + 3).ToString(), menu.rewardBarsHolder.skillCoinText.text);
        Assert.Equal((info + 2).ToString(), menu.rewardBarsHolder.infoCoinText.text);
    }

    [Fact]
    public void TheRewardWindowHasAPagePerUserWithTheirTotalsCoursesAndGames()
    {
        var menu = MapMenuTests.OpenMap();
        // The second user gets a random six-character suffix so no leftover folder clashes. Its
        // folder is deleted in the finally block.
        var other = new AlcCookies("other-" + Guid.NewGuid().ToString("N").Substring(0, 6));
        menu.rewardWindowPrefab = MapWindowsHost.RewardWindow();
        WaitForPanelTime();
        menu.OpenRewardWindow();
        // Picks the one RewardWindowView whose page list is set; Single fails if there are none or
        // several.
        var window = Object.FindObjectsOfType<RewardWindowView>().Single(w => w.pageList != null);
        EngineHost.RunFrames(10);

        try
        {
            Assert.Equal(CookieHelper.GetAllCokkieId().Count, window.pageList.Count);
            Assert.Contains(window.pageList, p => p.userId == other.userId);
            // Two or more users mean a later page exists, so the right button is enabled.
            Assert.True(window.rightBtn.interactable);
            var page = window.pageList[0];
            Assert.Equal("+" + RewardService.ins.commontEntity.GetCointCount(CoinType.Skill), page.skillCountLabel.text);
            Assert.Equal(AlcCookies.ins.GetData<UserCookieDm>().userName, page.userNameLabel.text);
            // The course rows come first, each loading its content tree; the game rows follow.
            Assert.Contains(page.GetComponentsInChildren<RWLmsListItemView>(), r => r.label.text == "Alifbo");
            var game = page.GetComponentsInChildren<RwGameListItemView>().Single(r => r.label.text == "Muvozanat");
            Assert.Equal(CGReg.ins.GetGameReg(GameHost.Game).rewardEntity.GetCointCount(CoinType.Skill).ToString(), game.diamondLabel.text);
        }
        finally
        {
            window.GetComponent<DSWindow>().Hide();
            Directory.Delete(other.GetFolderPath(), true);
        }
    }
}
