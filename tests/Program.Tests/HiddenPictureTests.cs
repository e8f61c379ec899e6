/*
 * Opens the hidden-picture game's level menu from the map and checks what was parsed into its data
 * model: the title, and three stages in index order with their image names and regions. It also
 * checks the lock state of the first two stages. It then checks that the menu shows one bound item
 * view per stage, and that the first item's icon is taken from the first stage.
 */
using System.Linq;
using Assets.Scripts.Games.Common.GameMenu;
using Assets.Scripts.Games.GizliResim.GRDataModel;
using UnityEngine;
using Xunit;

public class HiddenPictureTests
{
    [Fact]
    public void TheHiddenPictureLevelsAreParsedIntoTheirModelAndListedInTheLevelMenu()
    {
        GameHost.StartAtMapMenu();
        var dm = GameHost.OpenLevelMenu<GizliResimDm>("gizliResim");

        Assert.Equal("Yashirin rasm", dm.title);
        Assert.Equal(new[] { 0, 1, 2 }, dm.stageList.Select(s => s.index));
        var first = dm.stageList[0];
        Assert.Equal(("gr_kontrol_01", "gr_soru_01", "gr_cevap_01", "gr_soru_01"), (first.controlImg, first.emptyImg, first.sampleImg, first.iconName));
        // Region y is counted from the picture's bottom (600 high).
        Assert.Equal(new[] { (120, 500), (300, 150), (480, 350) }, first.regionsList.Select(r => (r.x, r.y)));
        // Checks regions across every stage, not only the first one.
        Assert.All(dm.stageList.SelectMany(s => s.regionsList), r => Assert.False(r.found));
        // At the start the first stage is open and the second is locked.
        Assert.False(first.reg.locked);
        Assert.True(dm.stageList[1].reg.locked);

        var item = GameHost.MenuItem(0);
        Assert.Equal("gr_soru_01", item.model.model.iconName);
        // Views whose model is null are left out of the count, so the three counted views match
        // the three stages.
        Assert.Equal(3, Object.FindObjectsOfType<GameLevelMenuItemView>().Count(v => v.model != null));
    }
}
