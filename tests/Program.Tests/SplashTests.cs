/*
 * Covers the transition visuals owned by Rallarex.ins. The splash view runs the given action once
 * it is visible, then shows, fills and hides its progress bar and is destroyed on hide. The scene
 * fader fades to its limit with a sprite or colour chosen by the scene action. The two progress
 * bars turn a ratio into a fill and a percentage text. Frames are stepped between calls so the
 * fades can advance.
 */
using App.Dm;
using Assets.Scripts.App.Comp.AlcUI.ProgresBar;
using Assets.Scripts.App.Comp.ProgresBar;
using Assets.Scripts.App.Comp.RallarexUI.RallarexSplash;
using UnityEngine;
using Xunit;

public class SplashTests
{
    [Fact]
    public void TheSplashFadesInRunsItsActionShowsProgressAndHides()
    {
        NavApp.StartOnMap();
        int ran = 0;
        // ran counts calls of the action. It is 1 after fifteen frames and still 1 after hiding,
        // so the action runs exactly once.
        Rallarex.ins.ShowSplash(() => { ran++; return true; }, true);
        var splashMed = Rallarex.ins.splashMed;
        var view = splashMed.GetView();
        // The splash view is placed under the Rallarex object itself.
        Assert.Same(Rallarex.ins.transform, view.transform.parent);
        EngineHost.RunFrames(15);
        Assert.Equal(1, ran);
        Assert.Equal(RallarexSplashCanvas.SplashState.Visible, view.currState);
        Assert.Equal(1f, view.mainCanvasGroup.alpha);

        splashMed.ShowProgressView(true);
        splashMed.ProgressTo(0.25f);
        EngineHost.RunFrames(30);
        Assert.True(view.progressHolder.activeSelf);
        Assert.True(view.titleLabel.gameObject.activeSelf);
        Assert.Equal(1f, view.progressHolder.GetComponent<CanvasGroup>().alpha);
        // The progress image's x scale equals the ratio given to ProgressTo.
        Assert.Equal(0.25f, view.progressImage.transform.localScale.x);
        splashMed.ProgressTo(2f);
        // A ratio above 1 is clamped to 1, and it is checked without running frames, so it applies
        // at once.
        Assert.Equal(1f, view.progressImage.transform.localScale.x);

        splashMed.HideProgressView(true);
        EngineHost.RunFrames(40);
        Assert.False(view.progressHolder.activeSelf);

        Rallarex.ins.HideSplash();
        EngineHost.RunFrames(20);
        // A plain == is used because a destroyed UnityEngine.Object compares equal to null through
        // Unity's overloaded operator, which Assert.Null does not use.
        Assert.True(view == null);
        Assert.Equal(1, ran);
    }

    [Fact]
    public void TheSceneFaderFadesToItsLimitAndOut()
    {
        NavApp.StartOnMap();
        var fader = Rallarex.ins.sceneFader;

        Rallarex.ins.ShowSceneFader(SceneAction.BacktoMapMenu);
        EngineHost.RunFrames(60);
        Assert.True(fader.gameObject.activeSelf);
        // Going back to the map uses the fader's map sprite and stops at fadeInLimit alpha rather
        // than full opacity.
        Assert.Same(fader.mapSprite, fader.target.sprite);
        Assert.Equal(fader.fadeInLimit, fader.target.color.a);

        Rallarex.ins.HideSceneFader();
        EngineHost.RunFrames(60);
        // The alpha is compared to three decimal places, since the fade ends near 0.
        Assert.Equal(0f, fader.target.color.a, 3);
        Assert.False(fader.gameObject.activeSelf);

        Rallarex.ins.ShowSceneFader(SceneAction.LoadGame);
        EngineHost.RunFrame();
        // LoadGame uses no sprite and a black colour. The fader is hidden again so it ends the
        // test inactive.
        Assert.Null(fader.target.sprite);
        Assert.Equal(Color.black.r, fader.target.color.r);
        Rallarex.ins.HideSceneFader();
        EngineHost.RunFrames(60);
    }

    [Fact]
    public void ProgressBarsShowTheirRatio()
    {
        var bar = Blank.SceneObject<GameProgressBar>("bar");
        var circle = Blank.SceneObject<CircleProgressBar>("circle");
        EngineHost.RunFrame();

        bar.ProgressTo(0.456f);
        // 0.456 shows as 46%, so the percentage is rounded, not truncated.
        Assert.Equal("46%", bar.textField.text);
        EngineHost.RunFrames(40);
        // The fill reaches the ratio over the following frames, checked after forty.
        Assert.Equal(0.456f, bar.imageRef.fillAmount, 3);

        circle.SetValue(1.2f);
        // A value above 1 is shown as 100%.
        Assert.Equal("100%", circle.percentageText.text);
        circle.SetValue(0.5f);
        Assert.Equal("50%", circle.percentageText.text);
    }
}
