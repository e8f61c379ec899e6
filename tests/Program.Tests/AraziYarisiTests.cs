/*
 * Plays the off-road race game's first level through the engine host. PlayFirstLevel registers the
 * game set, walks from the map menu to the level menu and starts level 0. It then waits out the
 * countdown and returns the starter, the game manager instance and the car. The tests feed axis
 * input and trigger events through Input and Physics2D, then read the timer, the car's body and
 * wheels, and the score panel. Countdown must be called again after each restart, because gameOver
 * stays true until the countdown ends.
 */
using System.Linq;
using Assets.Scripts.Games.AraziYarisi;
using Assets.Scripts.Games.Common;
using UnityEngine;
using Xunit;

public class AraziYarisiTests
{
    // The first level, played once its "3, 2, 1, start" countdown has shown.
    static (ValnoVo, AraziYarisiGameManager, CarController) PlayFirstLevel()
    {
        Games10Host.Register();
        GameHost.StartAtMapMenu();
        GameHost.OpenLevelMenu<AraziYarisiGameDm>("araziYarisi");
        // The wait ends only once a CarController exists, so Countdown below can find the car.
        var starter = GameHost.PlayLevel(0, "araziYarisi", () => GameHost.Find<CarController>() != null);
        return (starter, AraziYarisiGameManager.Instance, Countdown());
    }

    static CarController Countdown()
    {
        var game = AraziYarisiGameManager.Instance;
        // gameOver is true while the countdown shows; 200 frames is the upper bound for it to
        // clear.
        Assert.True(game.gameOver);
        Assert.True(EngineHost.RunUntil(() => !game.gameOver, 200));
        return GameHost.Find<CarController>();
    }

    // The car drives into a tagged object: the engine sends the trigger to both.
    static void Touch(Component car, string tag)
    {
        var other = GameObject.FindGameObjectWithTag(tag);
        // The car is moved onto the target first, so the handler sees the two objects at the same
        // place when the trigger is delivered directly.
        car.transform.position = other.transform.position;
        Physics2D.SendTriggerEnter(car.GetComponent<Collider2D>(), other.GetComponent<Collider2D>());
    }

    [Fact]
    public void GasDrivesTheWheelsAGasolineCanAddsTwentySecondsAndTheFinishWinsByTheTimeLeft()
    {
        var (starter, game, car) = PlayFirstLevel();
        Assert.Equal(60, game.timer.startSecond);
        // On a computer the arrow keys drive; right is gas.
        Input.SetAxis("Horizontal", 1);
        EngineHost.RunFrame();
        // The body turns Dynamic only after a frame has read the gas input.
        Assert.Equal(RigidbodyType2D.Dynamic, car.rb.bodyType);
        Input.SetAxis("Horizontal", 0);
        Assert.True(car.backWheel.useMotor && car.frontWheel.useMotor);
        // The front wheel's motor turns at the negated car speed with a torque limit of 15000.
        Assert.Equal((-car.speed, 15000f), (car.frontWheel.motor.motorSpeed, car.frontWheel.motor.maxMotorTorque));

        // 750 frames must use between 20 and 30 of the 60 seconds, leaving 30 to 40.
        EngineHost.RunFrames(750);
        var left = game.timer.bufferSecond;
        Assert.InRange(left, 30, 40);
        Touch(car, "gasoline");
        Assert.Equal(left + 20, game.timer.bufferSecond);
        EngineHost.RunFrame();
        Touch(car, "araziYarisiFinish");

        Assert.True(game.gameOver);
        var ratio = game.timer.progressRatio;
        var panel = starter.scorePanel;
        // With a progress ratio of 0.5, for example, the stars are ceil(3.0) = 3, the score
        // ceil(5.5 * 100) = 550 and the coins (int)5.5 = 5, shown as " +5".
        Assert.Equal((int)System.Math.Ceiling(6 * ratio), panel.headerView.starCount);
        Assert.Equal(((int)System.Math.Ceiling((5 + ratio) * 100)).ToString(), panel.fieldsHolder.GetComponentsInChildren<Assets.Scripts.Games.Common.GameScoreView.GameScoreFieldLineGroup>().Single().valueField.text);
        Assert.Equal(" +" + (int)((5 + ratio) * 100 / 100), panel.skillCoinView.newCountLabel.text);
        Assert.True(panel.nextStageBtn.gameObject.activeSelf);
    }

    [Fact]
    public void StayingFlippedOrRunningOutOfTimeLoses()
    {
        var (starter, game, car) = PlayFirstLevel();
        var roof = car.GetComponentsInChildren<Collider2D>().Single(c => c.GetComponent<TriggerController>());
        var ground = GameObject.FindGameObjectWithTag("AraziYarisiGround").GetComponent<Collider2D>();
        EngineHost.RunFrames(5);
        // The roof touches the ground for 45 frames and then leaves it, which does not lose, so
        // the flip timer restarts on exit.
        Physics2D.SendTriggerEnter(roof, ground);
        EngineHost.RunFrames(45);
        Physics2D.SendTriggerExit(roof, ground);
        EngineHost.RunFrames(45);
        Assert.False(game.gameOver);
        // A second, unbroken contact of 61 frames is long enough to end the game and freeze the
        // car.
        Physics2D.SendTriggerEnter(roof, ground);
        EngineHost.RunFrames(61);
        Assert.True(game.gameOver);
        Assert.Equal(RigidbodyType2D.Static, car.rb.bodyType);
        Assert.False(starter.scorePanel.nextStageBtn.gameObject.activeSelf);

        starter.Restart();
        // Restart replaces the car, so the wait is for a different CarController instance.
        Assert.True(EngineHost.RunUntil(() => GameHost.Find<CarController>() != car, 60));
        Countdown();
        // Up to 1900 frames lets the full 60-second timer run out with no gas, which ends the game
        // with the timer at zero and no stars.
        Assert.True(EngineHost.RunUntil(() => game.gameOver, 1900));
        Assert.Equal(0f, game.timer.bufferSecond);
        Assert.Equal(0, starter.scorePanel.headerView.starCount);
    }
}
