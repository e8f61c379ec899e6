/*
 * Drives the elifba course's lesson menu through the app's command flow and checks what its item
 * views show and what a click on one does. OpenMenu starts the app, runs an optional seeding
 * callback, fires the LMS start command and waits for the EBMenu scene; tests then read the item
 * views under the eb and tc holders. Clicks go through each item's Button, and the results show up
 * in the bookmark cookie, the LMS data service's current chapter and content, or the settings
 * host's message text.
 */
using System.Linq;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Elifba.EbMenu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ElifbaMenuTests
{
    public ElifbaMenuTests() => TestApp.AsPlayer();

    /// <summary>
    /// Only items whose own game object is active are kept, so the returned indexes count visible
    /// items in hierarchy order.
    /// </summary>
    static EbMenuItemView[] Items(RectTransform holder) => holder.GetComponentsInChildren<EbMenuItemView>(true)
        .Where(v => v.gameObject.activeSelf).ToArray();

    static EBMenuScene OpenMenu(System.Action before = null)
    {
        CourseHost.StartApp();
        // The callback runs after the app starts but before the LMS start command, so the seeded
        // cookie and progress are in place when the menu builds.
        before?.Invoke();
        CourseHost.Fire(new LmsStartCommand { lmsName = "elifba" });
        Assert.True(CourseHost.WaitForScene("EBMenu"));
        return CourseHost.Menu;
    }

    [Fact]
    public void TheMenuListsBothSetsWithStarsBookmarkAndLocks()
    {
        var menu = OpenMenu(() =>
        {
            CookieHelper.appCookie.lastVisitedEbLesson = "eb_ders_02";
            LmsDataService.ins.InitLmsDm(LmsName.elifba);
            var chunks = LmsDataService.ins.treeDm.chapters[0].contentList[0].contentRegDm.progressChunks;
            // Marks seven of the first lesson's progress chunks done, which the first item then
            // shows with its startImg_2_ref sprite.
            for (int i = 0; i < 7; i++) chunks[i] = 1;
        });

        var eb = Items(menu.ebRectHolder);
        Assert.Equal(new[] { "1", "2", "3", "4" }, eb.Select(v => v.numLabel.text));
        Assert.Equal("Alif", eb[0].label.text);
        Assert.Same(eb[0].startImg_2_ref, eb[0].startBgImg.sprite);
        Assert.Equal(new[] { false, true, false, false }, eb.Select(v => v.bookmarkRect.gameObject.activeSelf));
        // In the eb set only the fourth lesson is locked; in the tc set only the second.
        Assert.Equal(new[] { false, false, false, true }, eb.Select(v => v.lockLayer.gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, Items(menu.tcRectHolder).Select(v => v.lockLayer.gameObject.activeSelf));
    }

    [Fact]
    public void AClickOnAnOpenLessonSavesTheBookmarkAndPlaysIt()
    {
        var menu = OpenMenu();

        Items(menu.tcRectHolder)[0].GetComponent<Button>().onClick.Invoke();

        Assert.Equal("tc_ders_01", CookieHelper.appCookie.lastVisitedTcLesson);
        Assert.Equal("tc_ders_01", LmsDataService.ins.currChapter.Name);
        Assert.Equal("tc_01", LmsDataService.ins.currContent.GetScreenKey());
    }

    [Fact]
    public void ALockedLessonOpensTheProductKeyDialog()
    {
        var menu = OpenMenu();
        Items(menu.ebRectHolder)[3].GetComponent<Button>().onClick.Invoke();
        // Two frames give the dialog time to appear before its message is read.
        EngineHost.RunFrames(2);

        Assert.NotEqual("eb_ders_04", CookieHelper.appCookie.lastVisitedEbLesson);
        Assert.NotEqual("eb_ders_04", LmsDataService.ins.currChapter.Name);
        Assert.Equal(LangDm.ins.Lcl("must_register_to_watch", "Bu İçeriği İzleyebilmek İçin Urün Anahtarı Girmelisiniz"), SettingsHost.MessageText);
    }
}
