/*
 * Plays the game's scenes by feeding typed input commands to Program.Run and checking the screen
 * text it returns, the captured console output, live scene objects and FMOD parameters. Each test
 * loads a scene by index, drives the player with commands such as set, wait, click and slide, then
 * asserts on the result. The constructor resets the shared state that scenes and tests read:
 * console capture, saved preferences, time scale and the listed input controls. Helpers wrap
 * common steps, namely grabbing the first parcel, throwing it, walking to a delivery zone and
 * watching for the application quitting.
 */
using System;
using System.IO;
using System.Linq;
using FMODUnity;
using HUD;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, played through the start's scenes with typed commands, then the rules beneath them.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Waits for the first parcel, looks down by 210 delta (21 degrees at the default 0.1
    /// sensitivity) so the crosshair lands on it, then taps E to pick it up.
    /// </summary>
    private const string Grab = "wait 1\nset <Mouse>/delta 0 -210\nset <Mouse>/delta 0 0\nset <Keyboard>/e 1\nset <Keyboard>/e 0\nwait 0.1";
    /// <summary>
    /// Holds the left button for two seconds to charge a throw, releases it, then gives the parcel
    /// half a second of flight.
    /// </summary>
    private const string Throw = "set <Mouse>/leftButton 1\nwait 2\nset <Mouse>/leftButton 0\nwait 0.5";

    /// <summary>
    /// Collects all console output for the whole test, so assertions can search it for logged event
    /// names such as "pickUpEvent".
    /// </summary>
    private readonly StringWriter _console = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test and no key,
    /// setting or pause carries over from the one before.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(_console);
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        foreach (var control in new[] { "escape", "space", "e", "leftShift" }.Select(k => "<Keyboard>/" + k)
            .Concat(new[] { "<Mouse>/delta", "<Mouse>/leftButton", "<Mouse>/rightButton", "<Gamepad>/leftStick" }))
        {
            InputSystem.Set(control, Vector2.zero);
        }
    }

    /// <summary>
    /// Runs each line as one command and keeps only the last command's output, so a caller sees the
    /// screen as it is after the final step. An empty string still produces one empty command.
    /// </summary>
    private static string Play(string commands) => commands.Split('\n').Aggregate("", (_, command) => Program.Run(command));

    /// <summary>
    /// The camera's parent is the body that walking moves, so its position is the player's
    /// position.
    /// </summary>
    private static Transform Player => Camera.main.transform.parent;
    /// <summary>
    /// Searched anew on each access, so it reflects spawns and despawns since the last read.
    /// </summary>
    private static Package[] Parcels => Object.FindObjectsOfType<Package>();

    private static float Parameter(string name)
    {
        RuntimeManager.StudioSystem.getParameterByName(name, out var value);
        return value;
    }

    /// <summary>
    /// The handler is removed before returning, so a later quit cannot set this test's flag.
    /// </summary>
    private static bool Quits(int scene, string commands)
    {
        var quit = false;
        Action quitting = () => quit = true;
        Application.quitting += quitting;
        Scenes.Load(scene);
        Play(commands);
        Application.quitting -= quitting;
        return quit;
    }

    /// <summary>
    /// Walks sideways to the zone of the held parcel's colour, or the other one.
    /// </summary>
    private static string WalkToZone(bool ownColour)
    {
        // Single() throws unless exactly one parcel exists. A red parcel with ownColour true gives
        // stick -1 (left); a non-red parcel with ownColour true gives +1 (right). The red zone
        // therefore lies to the left and the other zone to the right.
        var red = Parcels.Single().child.GetComponent<Renderer>().material.name == "red";
        return Play($"set <Gamepad>/leftStick {(red == ownColour ? -1 : 1)} 0\nwait 2\nset <Gamepad>/leftStick 0 0");
    }

    [Fact]
    public void BrokerDeliversToEverySubscriberUntilUnsubscribed()
    {
        // Trace: "a" reaches both handlers ("1a2a"), "b" reaches only the second ("2b"), and "c"
        // reaches none, which gives "1a2a2b".
        var got = "";
        Action<string> first = m => got += "1" + m, second = m => got += "2" + m;
        MessageBroker.Instance().SubscribeTo(first);
        MessageBroker.Instance().SubscribeTo(second);
        MessageBroker.Instance().Send("a");
        MessageBroker.Instance().UnSubscribeFrom(first);
        MessageBroker.Instance().Send("b");
        MessageBroker.Instance().UnSubscribeFrom(second);
        MessageBroker.Instance().Send("c");
        Assert.Equal("1a2a2b", got);
    }

    [Fact]
    public void MainMenuStartLoadsTheGameAndExitQuits()
    {
        Scenes.Load(0);
        Assert.StartsWith("scene 1", Play("click Start"));
        Assert.True(Quits(0, "click Exit"));
    }

    [Fact]
    public void PlayerWalksAndJumpsBackToTheGround()
    {
        Scenes.Load(1);
        Play("set <Gamepad>/leftStick 0 1\nwait 0.48\nset <Gamepad>/leftStick 0 0");
        Assert.Equal(1f, Player.position.z, 2);
        Play("set <Keyboard>/space 1\nset <Keyboard>/space 0\nwait 0.2");
        // After a 0.2 s jump the player is above 1.5, and after 1.5 s more it is back at ground
        // height 1.
        Assert.True(Player.position.y > 1.5f);
        Play("wait 1.5");
        Assert.Equal(1f, Player.position.y, 2);
    }

    [Fact]
    public void MouseYawsAndPitchesWithinLimitsAndNotWhilePaused()
    {
        Scenes.Load(1);
        // At sensitivity 0.1, a delta of 300 and 100 gives yaw 30 and pitch 10. A further 2000
        // would make pitch 210, which clamps to 80. Then -3000 would make -220, which clamps to
        // -40. While paused the delta is ignored.
        Assert.Contains("yaw 30 pitch 10", Play("set <Mouse>/delta 300 100\nset <Mouse>/delta 0 0"));
        Assert.Contains("pitch 80", Play("set <Mouse>/delta 0 2000\nset <Mouse>/delta 0 0"));
        Assert.Contains("pitch -40", Play("set <Mouse>/delta 0 -3000\nset <Mouse>/delta 0 0"));
        Assert.Contains("yaw 30 pitch -40", Play("set <Keyboard>/escape 1\nset <Mouse>/delta 300 100\nset <Mouse>/delta 0 0"));
    }

    [Fact]
    public void SensitivitySliderShowsSavedValueSavesAndAppliesAtOnce()
    {
        PlayerPrefs.SetFloat("SY", 0.3f);
        Scenes.Load(1);
        // The saved SY 0.3 shows in the pause menu, and SX shows its default of 0.1.
        Assert.Contains("SX 0.1 | SY 0.3", Play("set <Keyboard>/escape 1\nset <Keyboard>/escape 0"));
        Play("slide SX 0.05\nclick Resume");
        Assert.Equal(0.05f, PlayerPrefs.GetFloat("SX"));
        // With SX 0.05 and SY 0.3, a delta of 300 and 100 gives yaw 15 and pitch 30, so the new
        // value applies without a reload.
        Assert.Contains("yaw 15 pitch 30", Play("set <Mouse>/delta 300 100\nset <Mouse>/delta 0 0"));
    }

    [Fact]
    public void CrossHairShowsOnlyWhileAParcelIsInRange()
    {
        Scenes.Load(1);
        Assert.DoesNotContain("| + |", Play("wait 1"));
        Assert.Contains("| + |", Play("set <Mouse>/delta 0 -210\nset <Mouse>/delta 0 0"));
        Assert.DoesNotContain("| + |", Play("set <Mouse>/delta 0 210\nset <Mouse>/delta 0 0"));
    }

    [Fact]
    public void PickUpHoldsTheParcelAndEAgainDropsItWhole()
    {
        Scenes.Load(1);
        Assert.Contains("held", Play(Grab));
        Assert.Contains("pickUpEvent", _console.ToString());
        // A second E drops the parcel. It falls below 0.3 and leaves no fragments, so dropping
        // does not break it.
        Assert.DoesNotContain("held", Play("set <Keyboard>/e 1\nset <Keyboard>/e 0\nwait 1"));
        Assert.True(Parcels.Single().transform.position.y < 0.3f);
        Assert.Empty(Object.FindObjectsOfType<Fragmentdespawning>());
    }

    [Fact]
    public void ChargingShowsPowerAndReleaseThrowsAlongTheHand()
    {
        Scenes.Load(1);
        Play(Grab);
        Assert.Contains("Power 160", Play("set <Mouse>/leftButton 1\nwait 0.2"));
        var screen = Play("set <Mouse>/leftButton 0\nwait 0.1");
        Assert.DoesNotContain("Power", screen);
        Assert.DoesNotContain("held", screen);
        Assert.True(Parcels.Single().transform.position.z > 0.9f);
        Scenes.Load(1);
        // Pressing E mid-charge and then releasing the button must still leave the parcel pickable
        // with E after it settles.
        Play(Grab + "\nset <Mouse>/leftButton 1\nset <Keyboard>/e 1\nset <Keyboard>/e 0\nset <Mouse>/leftButton 0\nwait 10");
        Assert.Contains("held", Play("set <Keyboard>/e 1\nset <Keyboard>/e 0\nwait 0.5"));
    }

    [Fact]
    public void HeldParcelIsDroppedWhenItTouchesAnotherButNotThePlayer()
    {
        Scenes.Load(1);
        Assert.Contains("held", Play(Grab + "\nset <Mouse>/delta 0 -190\nset <Mouse>/delta 0 0\nset <Gamepad>/leftStick 0 1\nwait 1.7\nset <Gamepad>/leftStick 0 0"));
        Assert.DoesNotContain("held", Play("wait 10"));
    }

    [Fact]
    public void WalkingIntoAParcelPushesItAlong()
    {
        Scenes.Load(1);
        Play("wait 1\nset <Gamepad>/leftStick 0 1\nwait 3\nset <Gamepad>/leftStick 0 0");
        // The player walks forward for three seconds, and the parcel ahead ends up pushed beyond z
        // 4.5.
        Assert.True(Parcels.Single().transform.position.z > 4.5f);
    }

    [Fact]
    public void SpawnerSpawnsAtOnceThenOfBothKindsWithTheirWeights()
    {
        Scenes.Load(1);
        Assert.Single(Parcels);
        Play("wait 120");
        // Parcels are split by scale: x of at least 0.3 counts as big. Big parcels weigh 1 to 2
        // and small ones 0.5 to 1. More than two distinct masses shows weights vary within a kind,
        // and exactly two materials are used.
        var big = Parcels.ToLookup(p => p.transform.localScale.x >= 0.3f);
        Assert.True(Parcels.Length >= 12 && big[true].Any() && big[false].Any());
        Assert.All(big[true], p => Assert.InRange(p.GetComponent<Rigidbody>().mass, 1, 2));
        Assert.All(big[false], p => Assert.InRange(p.GetComponent<Rigidbody>().mass, 0.5f, 1));
        Assert.True(Parcels.Select(p => p.GetComponent<Rigidbody>().mass).Distinct().Count() > 2);
        Assert.Equal(2, Parcels.Select(p => p.child.GetComponent<Renderer>().material).Distinct().Count());
    }

    [Fact]
    public void ParcelInZoneOfItsColourScoresOnceThenDespawns()
    {
        Scenes.Load(1);
        Play(Grab);
        var parcel = Parcels.Single();
        Assert.Contains("Score: 10", WalkToZone(true));
        Assert.Contains("correctPackageEvent", _console.ToString());
        // Three seconds after scoring, the delivered parcel no longer exists.
        Play("wait 3");
        Assert.DoesNotContain(parcel, Parcels);
    }

    [Fact]
    public void ParcelInTheOtherZoneDoesNotScore()
    {
        Scenes.Load(1);
        Play(Grab);
        Assert.Contains("Score: 0", WalkToZone(false));
        Assert.Contains("incorrectPackageEvent", _console.ToString());
    }

    [Fact]
    public void HardThrowBreaksTheParcelWithoutRefundAndFragmentsShrinkAway()
    {
        Scenes.Load(1);
        Play(Grab + "\n" + Throw);
        Assert.Empty(Parcels);
        // A two-second charge breaks the parcel into four fragments and scores nothing. The
        // fragments are gone two seconds later.
        Assert.Equal(4, Object.FindObjectsOfType<Fragmentdespawning>().Length);
        Assert.Contains("Score: 0", Play("wait 2"));
        Assert.Empty(Object.FindObjectsOfType<Fragmentdespawning>());
    }

    [Fact]
    public void ParcelThatScoredTakesItsScoreBackWhenItBreaks()
    {
        Scenes.Load(1);
        Play(Grab);
        var red = Parcels.Single().child.GetComponent<Renderer>().material.name == "red";
        // Yaw of -900 or 900 turns 90 degrees toward the parcel's own zone, matching the sides
        // WalkToZone uses. Pitch 160 aims the throw down so it lands in the zone, scores, then
        // breaks and takes the 10 back.
        Play($"set <Mouse>/delta {(red ? -900 : 900)} 160\nset <Mouse>/delta 0 0\n" + Throw);
        Assert.Contains("correctPackageEvent", _console.ToString());
        Assert.NotEmpty(Object.FindObjectsOfType<Fragmentdespawning>());
        Assert.Contains("Score: 0", Play("wait 0.1"));
    }

    [Fact]
    public void TimerCountsDownEndsTheRoundOnceAndRestartBeginsAnew()
    {
        var ends = 0;
        Action<OutOfTimeMessage> count = m => ends++;
        MessageBroker.Instance().SubscribeTo(count);
        Scenes.Load(1);
        // The timer starts at 5:00, so 300 - 50.5 = 249.5 s shows as 4:09. The next 250 s pass the
        // end, and the out-of-time message must arrive exactly once.
        Assert.Contains("Timer: 4:09", Play("wait 50.5"));
        var screen = Play("wait 250");
        MessageBroker.Instance().UnSubscribeFrom(count);
        Assert.Equal(1, ends);
        Assert.Contains("x0 | cursor None | ", screen);
        Assert.Contains("Final Score: 0 | Frequency 0.329 [Restart] [Quit]", screen);
        // Escape after the round has ended leaves the end screen unchanged.
        Assert.Contains("x0 | cursor None | ", Play("set <Keyboard>/escape 1\nset <Keyboard>/escape 0\nset <Keyboard>/escape 1\nset <Keyboard>/escape 0"));
        Assert.Contains("x1 | cursor Locked hidden | Score: 0 | Timer: 4:59", Play("click Restart\nwait 0.5"));
    }

    [Fact]
    public void PauseStopsTimeUntilResumedAndItsButtonsWork()
    {
        Scenes.Load(1);
        var paused = Play("wait 1.5\nset <Keyboard>/escape 1\nset <Keyboard>/escape 0");
        Assert.Contains("x0 | cursor None", paused);
        // The game was paused at 1.5 s, so the timer still shows 4:58 (298.5 s) two seconds later.
        Assert.Contains("Timer: 4:58 | Frequency 0.329 | SX 0.1 | SY 0.1 [Resume] [MainMenu] [Quit]", Play("wait 2"));
        Assert.Contains("x1 | cursor Locked hidden", Play("click Resume"));
        Assert.StartsWith("scene 0 | time", Play("set <Keyboard>/escape 1\nset <Keyboard>/escape 0\nclick MainMenu"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Quits(1, "set <Keyboard>/escape 1\nset <Keyboard>/escape 0\nclick Quit"));
    }

    [Fact]
    public void KnobsTurnWithinTheirEndStopsAndReachFmod()
    {
        Scenes.Load(1);
        // Yaw 135 degrees at sensitivity 0.1 aims at the volume knob. Holding left for one second
        // gives 0.939, and five more seconds stop it at the 359.2/360 end stop.
        Play("set <Mouse>/delta 1350 0\nset <Mouse>/delta 0 0\nset <Mouse>/leftButton 1\nwait 1");
        Assert.Equal(0.939f, Parameter("radioVolume"), 3);
        Play("wait 5\nset <Mouse>/leftButton 0");
        Assert.Equal(359.2f / 360, Parameter("radioVolume"), 5);
        Assert.Contains("Frequency 0.187", Play("set <Mouse>/delta 0 -80\nset <Mouse>/delta 0 0\nset <Mouse>/rightButton 1\nwait 1"));
        Assert.Equal(0.937f, Parameter("radioChannelParameter"), 3);
        Assert.Contains("Frequency 0.001", Play("wait 3\nset <Mouse>/rightButton 0"));
        var radio = Object.FindObjectOfType<RadioScript>();
        // Frequency endpoints map to the FMOD channel parameter as 0 to 0 and 1 to 5.
        radio.CurrentFrequency = 0;
        Assert.Equal(0, Parameter("radioChannelParameter"));
        radio.CurrentFrequency = 1;
        Assert.Equal(5, Parameter("radioChannelParameter"));
    }

    [Fact]
    public void TeleporterSendsTheParcelOutOfItsExitTurnedUp()
    {
        Scenes.Load(1);
        Play(Grab + "\nset <Mouse>/delta 1800 0\nset <Mouse>/delta 0 0\nset <Gamepad>/leftStick 0 1\nwait 1.18\n"
            + "set <Gamepad>/leftStick 0 0\nset <Keyboard>/e 1\nset <Keyboard>/e 0\nwait 0.4");
        var parcel = Parcels.Single();
        // Scaling by (1, 0, 1) drops height, so only the exit's horizontal position (-3, -8) is
        // compared.
        Assert.Equal(new Vector3(-3, 0, -8), Vector3.Scale(parcel.transform.position, new Vector3(1, 0, 1)));
        Assert.True(parcel.GetComponent<Rigidbody>().velocity.y > 0);
    }

    [Fact]
    public void BasicMoverWalksAndTurnsUnlessLeftShiftIsHeld()
    {
        Scenes.Load(2);
        Play("set <Gamepad>/leftStick 0 1\nwait 0.98\nset <Gamepad>/leftStick 0 0");
        Assert.Equal(2f, Player.position.z, 2);
        Assert.Contains("yaw 10", Play("set <Mouse>/delta 10 0"));
        // The mouse delta is still 10 from the line above, yet yaw stays 10 while left shift is
        // held, so turning stops.
        Assert.Contains("yaw 10", Play("set <Keyboard>/leftShift 1\nwait 0.1\nset <Mouse>/delta 0 0\nset <Keyboard>/leftShift 0"));
    }

    [Fact]
    public void CubeSpinsAtItsRateAndLogsMouseOverEachFrameItIsLookedAt()
    {
        Scenes.Load(2);
        var cube = Object.FindObjectOfType<RotateOverTime>().transform;
        var start = cube.forward;
        Play("wait 1");
        // The angle between the start and current forward vectors, taken by arccos of their dot
        // product, must be 45 degrees after one second.
        Assert.Equal(45, MathF.Acos(Vector3.Dot(start, cube.forward)) * Mathf.Rad2Deg, 0);
        Assert.Equal(50, _console.ToString().Split("MouseOver").Length - 1);
        Play("set <Mouse>/delta 900 0\nset <Mouse>/delta 0 0");
        var before = _console.ToString().Length;
        Play("wait 1");
        // Turning 90 degrees looks away from the cube, and only the output after that point is
        // searched.
        Assert.DoesNotContain("MouseOver", _console.ToString().Substring(before));
    }
}
