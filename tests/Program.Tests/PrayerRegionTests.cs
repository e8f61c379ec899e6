using System.Linq;
using App.Dm;
using Assets.Scripts.Mdl.PrayerTimes;
using Assets.Scripts.Mdl.PrayerTimes.Views;
using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews;
using Assets.Scripts.Mdl.PrayerTimes.Views.NvRegionViews.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PrayerRegionTests
{
    // The prayer window's region pages as its prefab holds them: the page manager with one child per page, each list
    // with a clickable row template. Art is blank.
    static NvPageManager RegionPages()
    {
        var manager = Blank.SceneObject<NvPageManager>("regions");
        Page<NvRegionStartMenuPage>(manager, "regionStartMenu").pageManager = manager;
        foreach (var page in new NvBasePageContent[]
                 {
                     Page<NvUlkeSelectPage>(manager, "ulkeSelect"), Page<NvSehirSelectPage>(manager, "sehirSelect"),
                     Page<NvIlceSelectPage>(manager, "ilceSelect")
                 })
            page.GetComponentInChildren<NvRegionListView>(true).itemPrefab.gameObject.AddComponent<Button>();
        foreach (var button in manager.GetComponentsInChildren<Button>(true).Where(b => b.name.EndsWith("Btn")))
            new GameObject("label").AddComponent<Text>().transform.SetParent(button.transform, false);
        EngineHost.RunFrame();
        return manager;
    }

    static T Page<T>(NvPageManager manager, string name) where T : NvBasePageContent
    {
        var page = Blank.SceneObject<T>(name);
        page.transform.SetParent(manager.transform, false);
        page.gameObject.SetActive(false);
        return page;
    }

    static NvRegionListItemRenderer[] Rows(NvPageManager manager, string page) =>
        manager.transform.Find(page).GetComponentInChildren<NvRegionListView>(true).viewList.ToArray();

    // A frame first: a page shown this frame gets its Start, which hooks up its list, before a tap can reach it.
    static void Click(NvPageManager manager, string page, string label)
    {
        EngineHost.RunFrame();
        Assert.True(manager.transform.Find(page).gameObject.activeSelf);
        EventSystem.SimulateClick(Rows(manager, page).Single(r => r.label.text == label).gameObject);
    }

    static (int, int, int) Saved() =>
        (CookieHelper.nvCookie.selectedUlkeId, CookieHelper.nvCookie.selectedSehirId, CookieHelper.nvCookie.selectedIlceId);

    [Fact]
    public void ACountryFromTheApiHostCityAndDistrictAreSavedInTheCookieAndTheStartMenuChangesOnlyTheDistrict()
    {
        using (var world = new ContentWorld(RuntimePlatform.WindowsEditor))
        {
            Assert.True(world.StartApp());
            var pages = RegionPages();
            pages.ShowPage("ulkeSelect");
            Assert.Equal(new[] { "O'zbekiston", "Turkiya" }, Rows(pages, "ulkeSelect").Select(r => r.label.text).OrderBy(t => t));

            // Another country than the saved one: its cities come from the API host's country file.
            Click(pages, "ulkeSelect", "Turkiya");
            Assert.True(EngineHost.RunUntil(() => Rows(pages, "sehirSelect").Length == 2, 100));
            Click(pages, "sehirSelect", "Istanbul");
            Assert.Equal(new[] { "Kadikoy", "Uskudar" }, Rows(pages, "ilceSelect").Select(r => r.label.text));
            Click(pages, "ilceSelect", "Kadikoy");
            Assert.Equal((2, 539, 9541), Saved());
            Assert.Equal("Kadikoy", RallarexPrayerTime.ins.GetSelectedRegionName());

            // After a restart the saved region is used, read from the country file kept on disk.
            Assert.True(world.StartApp());
            Assert.True(EngineHost.RunUntil(() => RallarexPrayerTime.ins.active, 100));
            Assert.Equal("Kadikoy", RallarexPrayerTime.ins.GetSelectedRegionName());
            pages = RegionPages();
            pages.ShowPage("regionStartMenu");
            var menu = pages.GetComponentInChildren<NvRegionStartMenuPage>();
            Assert.Equal(new[] { "Turkiya", "Istanbul", "Kadikoy" },
                new[] { menu.ulkeBtn, menu.sehirBtn, menu.ilceBtn }.Select(b => b.GetComponentInChildren<Text>().text));
            EngineHost.RunFrame();
            EventSystem.SimulateClick(menu.ilceBtn.gameObject);
            Click(pages, "ilceSelect", "Uskudar");
            Assert.Equal((2, 539, 9551), Saved());
            Assert.Equal("Uskudar", RallarexPrayerTime.ins.GetSelectedRegionName());
        }
    }

    [Fact]
    public void ACountryWithOneCityGoesStraightToItsDistricts()
    {
        TestApp.Start();
        Assert.True(NavApp.RunUntilScene("MapMenu"));
        var pages = RegionPages();
        pages.ShowPage("ulkeSelect");
        Click(pages, "ulkeSelect", "O'zbekiston");
        // Back from its districts goes past the skipped city page to the countries.
        pages.BackPage();
        Click(pages, "ulkeSelect", "O'zbekiston");
        Click(pages, "ilceSelect", "Tashkent");
        Assert.Equal((131, 791, 27), Saved());
        Assert.True(RallarexPrayerTime.ins.active);
    }
}
