/*
 * Runs course content through the activity host. OpenMenu starts the app, fires the course start
 * command and waits for the course menu. PlayChapter clicks a chapter button there and waits for
 * the chapter's first scene. The tests cover the nav bar buttons, the drag-and-collect activity
 * and the narrated timeline scene.
 */
using System.Linq;
using Assets.Scripts.App.Commands;
using Assets.Scripts.Mdl.Lms.IB.IBActivty.ActivityGames;
using Assets.Scripts.Mdl.Lms.LmsActivity.ActivityObjects;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.lmsNav;
using Assets.Scripts.Mdl.Lms.lmsComp.lmsUI.timelineUI;
using Assets.Scripts.Mdl.Lms.Services;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChapterActivityTests
{
    static void OpenMenu()
    {
        ActivityHost.StartApp();
        CourseHost.Fire(new LmsStartCommand { lmsName = "duaEtmeyiSeviyorum" });
        // ds_menu is the course menu's content key.
        Assert.True(ActivityHost.WaitForContent("ds_menu"));
    }

    // Opens the course menu and clicks a chapter's button, which plays the chapter's first scene.
    static void PlayChapter(string button, string firstScene)
    {
        OpenMenu();
        // Single fails unless exactly one active button has this name.
        Object.FindObjectsOfType<Button>().Single(b => b.name == button && b.gameObject.activeInHierarchy).onClick.Invoke();
        Assert.True(ActivityHost.WaitForContent(firstScene));
    }

    [Fact]
    public void AChapterButtonPlaysItsFirstActivityAndTheNavBarStepsThroughTheChapter()
    {
        PlayChapter("ds_bolum2", "ds_2_1");
        var nav = ActivityHost.Find<LmsNavView>();
        // On a chapter's first scene the bar shows only the next button.
        Assert.Equal(new[] { false, true, false, false },
            new[] { nav.prevButton, nav.nextButton, nav.homeButton, nav.listButton }.Select(b => b.gameObject.activeSelf));

        nav.nextButton.onClick.Invoke();
        Assert.True(ActivityHost.WaitForContent("ds_2_2"));
        nav = ActivityHost.Find<LmsNavView>();
        // On ds_2_2 only the previous button shows, and the data service's current content points
        // to this scene.
        Assert.Equal(new[] { true, false }, new[] { nav.prevButton, nav.nextButton }.Select(b => b.gameObject.activeSelf));
        Assert.Equal("ds_2_2", LmsDataService.ins.currContent.GetScreenKey());

        nav.prevButton.onClick.Invoke();
        Assert.True(ActivityHost.WaitForContent("ds_2_1"));
    }

    [Fact]
    public void TheCollectingActivityCountsDroppedItemsAndShowsTheWinWindow()
    {
        OpenMenu();
        // ContentPlayCommand opens a scene by chapter and content name without going through the
        // menu's buttons.
        CourseHost.Fire(new ContentPlayCommand { chapterName = "ds_bolum1", contentName = "ds_1_2" });
        Assert.True(ActivityHost.WaitForContent("ds_1_2"));
        var game = ActivityHost.Find<IBACollecterGame>();
        var target = ActivityHost.Find<DragTargetGameObject>().GetComponent<Collider2D>();
        Assert.Equal("0/2", game.collectedItemCountField.text);

        foreach (var item in game.GetComponentsInChildren<DragGameObject>())
        {
            // Each item gets a drag at a screen point and then a collision with the target; a
            // caught item turns kinematic and stays.
            Input.SetMouse(new Vector3(800, 450, 0));
            item.SendMessage("OnMouseDrag");
            Physics2D.SendCollisionEnter(item.GetComponent<Collider2D>(), target);
            Assert.True(item.GetComponent<Rigidbody2D>().isKinematic);
        }
        // A condition that is never true makes RunUntil run the full 90 frames.
        EngineHost.RunUntil(() => false, 90);

        Assert.Equal("2/2", game.collectedItemCountField.text);
        // Both items are counted, the bar is full, the win window shows and every sprite has faded
        // to zero alpha.
        Assert.Equal(1f, game.progressBar.imageRef.fillAmount, 3);
        Assert.True(game.winWindow.gameObject.activeSelf);
        Assert.All(game.GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(0f, r.color.a, 3));
    }

    [Fact]
    public void TheNarratedSceneShowsEachCueWhileItsClipPlays()
    {
        PlayChapter("ds_bolum1", "ds_1_1");
        var view = ActivityHost.Find<LmsTimelineView>();
        // The clip's start time, taken from the current time minus how far the clip has played.
        var start = Time.time - view.mp3Source.time;
        Assert.True(view.mp3Source.isPlaying);
        Assert.Equal("Bismillah", view.textView.text);

        Assert.True(EngineHost.RunUntil(() => view.textView.text == "Alhamdulillah", 200));
        // The second cue appears between 1.5 and 2 seconds into the clip.
        Assert.InRange(view.mp3Source.time, 1.5f, 2f);
        // The clip is longer than the timeline; it is stopped at the last cue's end.
        Assert.True(EngineHost.RunUntil(() => !view.mp3Source.isPlaying, 200));
        // The clip stops between 3 and 3.5 seconds after it started.
        Assert.InRange(Time.time - start, 3f, 3.5f);
        Assert.Equal("Alhamdulillah", view.textView.text);
    }
}
