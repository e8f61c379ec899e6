/*
 * Drives the shared dialog widgets on the map scene: message box variants, the toast queue and its
 * ids, a toast caught by a language switch, and the parental gate window. Each test starts on the
 * map, calls static entry points, then advances frames through the engine host so show and hide
 * animations finish before it asserts.
 */
using System.Collections.Generic;
using System.Linq;
using App.Comp;
using App.Dm;
using Assets.Scripts.App.Comp.Notifier;
using Assets.Scripts.Common.CommonComps.AskParent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Assets.Scripts.Common.CommonComps.AskParent.AskParentWindow;

public class DialogTests
{
    /// <summary>
    /// The box is looked up again on every read, so once a closed box's view is destroyed this
    /// reads null; the close asserts depend on that.
    /// </summary>
    static MessageBoxView Box => Object.FindObjectOfType<MessageBoxView>();

    static void Click(Button button)
    {
        EventSystem.SimulateClick(button.gameObject);
        // 90 frames let the hide animation run out, so the box is already gone when the next
        // assertion runs.
        EngineHost.RunFrames(90);
    }

    [Fact]
    public void TheMessageBoxShowsAlertsInfoOptionsAndYesNo()
    {
        NavApp.StartOnMap();
        var clicks = new List<int>();

        // The callback receives the clicked button as an int, so clicks gets Ok here and 2 later
        // from the third custom option.
        MessageBoxMed.ShowAlert("alert", clicks.Add);
        EngineHost.RunFrames(60);
        Assert.Equal("alert", Box.textArea.text);
        Assert.Equal(MessageBoxState.Visible, Box.boxState);
        Click(Box.btnsHolder.btnOk);
        Assert.Null(Box);

        // An info box has no buttons and closes on its own once its duration of 1 passes, which
        // happens within the 120 frames below.
        MessageBoxMed.ShowInfo("info", 1);
        EngineHost.RunFrames(10);
        Assert.Equal("info", Box.textArea.text);
        Assert.False(Box.btnsHolder.gameObject.activeSelf);
        EngineHost.RunFrames(120);
        Assert.Null(Box);

        MessageBoxMed.ShowCustomOpts("pick", new[] { "a", "b", "c" }, clicks.Add);
        EngineHost.RunFrames(10);
        var options = Box.btnsHolder.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "a", "b", "c" }, options.Select(b => b.GetComponentInChildren<Text>().text));
        Click(options[2]);
        Assert.Null(Box);

        bool yes = false, no = false;
        MessageBoxMed.ShowYesNo("sure?", () => yes = true, () => no = true);
        EngineHost.RunFrames(10);
        Click(Box.btnsHolder.btnYes);
        // The second Yes/No writes yes only on Yes, so clicking No leaves yes true; the final
        // asserts show each button ran only its own callback.
        MessageBoxMed.ShowYesNo("sure?", () => yes = false, () => no = true);
        EngineHost.RunFrames(10);
        Click(Box.btnsHolder.btnNo);

        Assert.Equal(new[] { (int)MessageBoxBtnType.Ok, 2 }, clicks);
        Assert.True(yes);
        Assert.True(no);
    }

    [Fact]
    public void ToastsShowOneAtATimeInOrder()
    {
        NavApp.StartOnMap();
        var shown = new List<string>();
        // Record runs after every frame and keeps each distinct label seen while a toast is fully
        // visible, which yields the order of display; the finally block unhooks it so later tests
        // are not affected.
        EngineHost.FrameEnded += Record;
        void Record()
        {
            if (Toast.isActive && Toast.toastCanvas.model.currState == ToastViewState.Visible && !shown.Contains(Toast.toastCanvas.label.text))
                shown.Add(Toast.toastCanvas.label.text);
        }
        try
        {
            Toast.Show("first", 1, ToastType.MESSAGE);
            Toast.ShowError("second", 1);
            Toast.ShowInfo("third", 1);
            // Three calls were made but only one view exists: the later toasts wait in a queue
            // until the current one ends.
            Assert.Single(Object.FindObjectsOfType<ToastView>());

            EngineHost.RunFrames(150);
            Assert.Equal(new[] { "first", "second", "third" }, shown);
            Assert.False(Toast.isActive);
        }
        finally
        {
            EngineHost.FrameEnded -= Record;
        }
    }

    [Fact]
    public void ShowOnceAndDismissWorkOnTheToastOnScreen()
    {
        NavApp.StartOnMap();
        Assert.NotNull(Toast.ShowOnce("once", 5, 7, ToastType.WARNING));
        // A repeat ShowOnce with the same id returns null while that toast is up, and the queued
        // message does not replace it, so the current id stays 7.
        Assert.Null(Toast.ShowOnce("once", 5, 7, ToastType.WARNING));
        Toast.Show("queued", 5, ToastType.MESSAGE);
        Assert.Equal(7, Toast.GetCurrentToastId());

        // Dismiss acts only on the id now on screen: 8 does nothing, 7 removes the toast.
        Assert.False(Toast.Dismiss(8));
        Assert.True(Toast.Dismiss(7));
        EngineHost.RunFrames(30);
        Assert.False(Toast.isActive);
        Assert.Empty(Object.FindObjectsOfType<ToastView>());
    }

    [Fact]
    public void AToastOnScreenAtALanguageChangeDoesNotHoldBackTheNextOne()
    {
        NavApp.StartOnMap();
        Toast.Show("before", 10, ToastType.MESSAGE);
        TestApp.Log.Clear();
        try
        {
            LangDm.ins.SetNewLang(AlcLang.tr, true);
            // The language change reloads the app; the wait ends when 14 components report
            // initialized and the map menu is active again, with up to 600 frames allowed.
            Assert.True(EngineHost.RunUntil(() => TestApp.Initialized().Count == 14 && SceneManager.GetActiveScene().name == "MapMenu", 600));
            Toast.Show("after", 3, ToastType.MESSAGE);
            EngineHost.RunFrames(30);
            Assert.Equal(new[] { "after" }, Object.FindObjectsOfType<ToastView>().Select(v => v.label.text));
        }
        finally
        {
            // Puts the language preference back to uz so later tests do not start in the switched
            // language.
            PlayerPrefs.SetString("app_lang_key", "uz");
        }
    }

    [Fact]
    public void TheParentalGateAsksAnAdditionAndRemembersARightAnswer()
    {
        NavApp.StartOnMap();
        var results = new List<APWAction>();

        Open(results.Add);
        EngineHost.RunFrames(40);
        var window = Object.FindObjectOfType<AskParentWindow>();
        // The right answer is the sum of the two shown numbers, for example 3 and 4 give 7, and
        // exactly one of the six options carries it.
        var sum = int.Parse(window.num_label_0.text) + int.Parse(window.num_label_1.text);
        var options = window.optParent.GetComponentsInChildren<AskParentOptionView>();
        Assert.Equal(6, options.Length);
        Assert.Single(options, o => o.txtNumber == sum);
        EventSystem.SimulateClick(options.First(o => o.txtNumber != sum).buttonRef.gameObject);
        // The window takes one answer: the right one clicked while it hides counts for nothing.
        EventSystem.SimulateClick(options.Single(o => o.txtNumber == sum).buttonRef.gameObject);
        Assert.True(NeedOpen());

        Open(results.Add);
        EngineHost.RunFrames(40);
        // Earlier windows may remain in the scene inactive, so only the active one is used.
        window = Object.FindObjectsOfType<AskParentWindow>().Single(w => w.gameObject.activeSelf);
        sum = int.Parse(window.num_label_0.text) + int.Parse(window.num_label_1.text);
        EventSystem.SimulateClick(window.optParent.GetComponentsInChildren<AskParentOptionView>().Single(o => o.txtNumber == sum).buttonRef.gameObject);
        Assert.False(NeedOpen());

        Open(results.Add);
        EngineHost.RunFrames(40);
        // Cancelling after a remembered right answer makes the gate needed again.
        Object.FindObjectsOfType<AskParentWindow>().Single(w => w.gameObject.activeSelf).OnCloseBtnClick();
        EngineHost.RunFrames(40);
        Assert.True(NeedOpen());
        Assert.Equal(new[] { APWAction.WrongClick, APWAction.CorrectClick, APWAction.Cancelled }, results);
        Assert.DoesNotContain(Object.FindObjectsOfType<AskParentWindow>(), w => w.gameObject.activeSelf);
    }
}
