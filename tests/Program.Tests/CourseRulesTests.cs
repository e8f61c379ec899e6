using System.Linq;
using App.Dm;
using Assets.Scripts.Mdl.Lms.Services;
using Lms.Dm;
using Xunit;

// The rules of a plain course tree, on the activity course of the shipped scene map (two chapters of three and two
// scenes, one with access preset).
public class CourseRulesTests
{
    static LmsContentTree Tree()
    {
        CourseHost.StartApp();
        LmsDataService.ins.InitLmsDm(LmsName.duaEtmeyiSeviyorum);
        return LmsDataService.ins.treeDm;
    }

    [Fact]
    public void TheDemoAllowanceIsSharedByTheBookAndAPresetSceneTakesNoSlot()
    {
        var tree = Tree();

        // The UZ-targeted build allows two scenes of a course without a receipt and shows no ads.
        Assert.Equal(new bool?[] { true, true, false, true, false }, tree.linearContentList.Select(n => n.accessible));
        Assert.Equal(new[] { AccessibleMode.SemiBlocked, AccessibleMode.SemiBlocked }, tree.chapters.Select(c => c.accessibleMode));
        Assert.DoesNotContain(tree.linearContentList, n => n.showAdsBeforeStart);
    }

    [Fact]
    public void NextAndPreviousStopAtChapterEndsWhileTheLinearListRunsOn()
    {
        var tree = Tree();
        var (first, second) = (tree.chapters[0], tree.chapters[1]);

        Assert.Equal("ds_2_1", tree.GetNextLinearNode("ds_1_3").GetScreenKey());
        Assert.Null(tree.GetNextLinearNode("ds_2_2"));
        Assert.Same(second, tree.GetNextChapter(first));
        Assert.Null(tree.GetNextChapter(second));
        Assert.Same(first, tree.GetPrevChapter(second));
        Assert.Null(tree.GetPrevChapter(first));

        Assert.Equal(new[] { "ds_1_1", "ds_1_2", "ds_1_3" }, Enumerable.Range(0, 3).Select(_ => first.PopContentNode().GetScreenKey()));
        Assert.True(first.EndOfChapter());
        Assert.Null(first.PopContentNode());
        Assert.Equal("ds_1_3", first.currContent.GetScreenKey());
        Assert.Equal("ds_1_2", first.ShiftContentNode().GetScreenKey());
        Assert.Equal("ds_1_1", first.ShiftContentNode().GetScreenKey());
        Assert.True(first.BeginningOfChapter());
        Assert.Null(first.ShiftContentNode());
    }

    [Fact]
    public void ProgressRatiosCountCompletedChunksOfTheChapterAndTheBook()
    {
        var tree = Tree();
        var chunks = tree.chapters[0].contentList[0].contentRegDm.progressChunks;
        for (int i = 0; i < 5; i++) chunks[i] = 1;
        tree.chapters[1].contentList[1].contentRegDm.progressChunks[0] = 1;

        Assert.Equal(10, chunks.Length);
        // A chapter's ratio is over the scenes it holds records of, seeded for all its scenes at the first start; the
        // book's over all its scenes.
        Assert.Equal(5 / 30f, tree.chapters[0].chapterRegDm.GetChunkProgress(), 4);
        Assert.Equal(6 / 50f, tree.GetCompletedRatio(), 4);
        Assert.Equal(5 / 30f, tree.chapters[0].chapterRegDm.GetChunkProgress(), 4);
    }
}
