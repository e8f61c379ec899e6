/*
 * Fires the course start command for the "elifba" course and waits for its menu scene. It then
 * checks that the data service holds an elifba tree of six chapters with the first one current,
 * and that the mediator's main node is the menu scene.
 */
using System.Linq;
using App.EvneMex;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using Lms.Elifba;
using Lms.Elifba.Dm;
using Lms.Elifba.EbMenu;
using UnityEngine;
using Xunit;

public class CourseTests
{
    [Fact]
    public void TheCourseStartBuildsTheTreeAndLoadsItsMenu()
    {
        CourseHost.StartApp();

        CourseHost.Fire(new LmsStartCommand { lmsName = "elifba" });
        // If the wait times out, the failure message carries up to 40 log lines starting at the
        // first "Rethrow" entry, so an exception raised during the load shows in the report.
        Assert.True(CourseHost.WaitForScene("EBMenu"), string.Join("\n", TestApp.Log.SkipWhile(m => !m.Contains("Rethrow")).Take(40)));

        var tree = Assert.IsType<ElifbaContentTree>(LmsDataService.ins.treeDm);
        Assert.Equal("EBMenu", tree.menuSceneName);
        Assert.Equal(new[] { "eb_ders_01", "eb_ders_02", "eb_ders_03", "eb_ders_04", "tc_ders_01", "tc_ders_02" },
            tree.chapters.Select(c => c.Name));
        Assert.Same(tree.chapters[0], LmsDataService.ins.currChapter);
        Assert.IsType<EBMenuScene>(SceneMediator.ins.currMainNode);
    }
}
