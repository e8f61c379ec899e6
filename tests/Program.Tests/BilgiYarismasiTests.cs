/*
 * Loads the quiz data from the "bilgiYarismasi" path into a BYGDm after TestApp.Start, then draws
 * a quiz with SelectEntity. With the default level of -1, the draw takes ten questions from the
 * full pool of 14. A level value narrows the pool.
 */
using System.Linq;
using Assets.Scripts.Games.BlgiYarismasi;
using Xunit;

public class BilgiYarismasiTests
{
    static BYGDm Load(int level = -1)
    {
        TestApp.Start();
        var dm = new BYGDm { level = level };
        dm.LoadByPath("bilgiYarismasi");
        return dm;
    }

    [Fact]
    public void TheQuizDataLoadsAndTenQuestionsArePickedEasiestFirstEachWaiting()
    {
        var dm = Load();
        Assert.Equal(new[] { "din", "tarix" }, dm.catList.Select(c => c.key));
        Assert.Equal("Tarix savollari", dm.GetCat(1).headLineText);
        Assert.Equal(14, dm.list.Count);
        Assert.Equal(1, dm.list.Last().catId);
        var first = dm.list[0];
        // The tuple checks the question text, its sound name, the answer index and the number of
        // options.
        Assert.Equal(("Savol 1", "by_q1", 1, 3), (first.question.text, first.question.soundName, first.answer, first.options.Count));

        var quiz = dm.SelectEntity();
        Assert.Equal(10, quiz.Count);
        // The ten picks are distinct, their levels are in ascending order and each starts Passive.
        Assert.Equal(10, quiz.Select(q => q.entity).Distinct().Count());
        Assert.Equal(quiz.Select(q => q.entity.level).OrderBy(l => l), quiz.Select(q => q.entity.level));
        Assert.All(quiz, q => Assert.Equal(QuizItemState.Passive, q.state));
    }

    [Fact]
    public void ALevelFilterNarrowsThePoolAndASmallPoolGivesFewerQuestions()
    {
        var quiz = Load(level: 2).SelectEntity();
        // Only five questions have level 2, so the quiz holds five rather than ten.
        Assert.Equal(5, quiz.Count);
        Assert.All(quiz, q => Assert.Equal(2, q.entity.level));
    }
}
