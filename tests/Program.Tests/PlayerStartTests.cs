using System;
using System.IO;
using App.EvneMex;
using Assets.Scripts.Mdl.MapMenu;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerStartTests
{
    [Fact]
    public void TheStartRunsAsThePlayerOnDataFromTheServerAndTheUnpaidAppKeepsItsLocks()
    {
        // A new machine's persistent folder; the game's scenes are the test's part of the host.
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "player-start-" + Guid.NewGuid().ToString("N")));
        GameHost.Register();

        Assert.Equal(0, Program.Main(new string[0]));

        Assert.Equal(RuntimePlatform.WindowsPlayer, Application.platform);
        Assert.Contains(Host.Server.Requests, r => r.EndsWith("/StreamingAssets/Xml/rsMap.xml"));

        // A tap on a course that the unpaid desktop app locks asks for the product key, and the course stays shut.
        var map = (LmsMapMenu)SceneMediator.ins.currMainNode;
        map.CheckClick(map.bgGrid.mapButtons.Find(b => b.name == "duaEtmeyiSeviyorum").transform.position);
        EngineHost.RunFrames(30);
        Assert.Equal("Bu darsni ko'rish uchun mahsulot kalitini kiritishingiz kerak.", SettingsHost.MessageText);
        Assert.Equal("MapMenu", SceneManager.GetActiveScene().name);

        // A level past the game's demo count stays locked: a click only shakes its lock.
        var dm = GameHost.OpenLevelMenu();
        var demo = ResManager.ins.dm.sceneTree.GetGameGroup(GameHost.Game).guardedParams.demoContentCount;
        var item = GameHost.MenuItem(demo);
        Assert.False(dm.stageList[demo].accessible);
        EventSystem.SimulateClick(item.gameObject);
        Assert.True(DOTween.IsTweening(item.lockLayer.transform.Find("lockIcon")));
        EngineHost.RunFrames(30);
        Assert.Equal("ballBalanceLevelMenu", SceneMediator.ins.currentSceneDm.key);
        Assert.Null(dm.currentLevel);
    }
}
