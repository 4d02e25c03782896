/*
 * Drives the game through Host commands, then checks the printed screen and the live objects. Each
 * test instance redirects the console and restarts the engine, so every test begins at the main
 * menu with an empty world. Each command has already run twelve seconds of game time by the time
 * it returns, and Play hands back only the last command's output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the game as the start does, through its scenes and commands. One class, so that the tests
/// run one at a time on the one engine.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The console is redirected here, so every Console.WriteLine, sound lines included, lands in
    /// this buffer.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance per test, and Host.Start resets the objects, coroutines, clock
    /// and quit flag.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        Host.Start();
    }

    /// <summary>Runs the commands and returns what the last one printed.</summary>
    string Play(params string[] commands)
    {
        // The buffer is cleared before each command, so the result holds only the last command's
        // sound lines and screen.
        foreach (string command in commands)
        {
            output.GetStringBuilder().Clear();
            Host.Do(command);
        }
        return output.ToString();
    }

    /// <summary>
    /// Enters the game scene and presses E twice to get through both intro lines, leaving frame one
    /// ready to bowl.
    /// </summary>
    void StartFrames() => Play("click LoadGame", "e", "e");

    /// <summary>
    /// Puts a space before each outcome, so Frame("pins 7", "pins 2") gives space, pins 7, space,
    /// pins 2.
    /// </summary>
    static string[] Frame(params string[] outcomes) => outcomes.SelectMany(o => new[] { "space", o }).ToArray();

    /// <summary>
    /// Counts components on active objects only, since finds skip inactive and destroyed ones.
    /// </summary>
    static int Count<T>() => Object.FindObjectsByType(typeof(T), FindObjectsSortMode.None).Length;

    [Fact]
    public void LoadGameOpensTheGameSceneWithTheOneMusicObject()
    {
        // The menu's music object is taken before loading. The game scene builds another, so a
        // count of one and the same instance expect the menu's object to be the one left.
        var music = Object.FindFirstObjectByType<MusicManager>();
        Play("click LoadGame");
        Assert.Equal(1, Count<FrameManager>());
        Assert.Equal(0, Count<ControlsPanelManager>());
        Assert.Equal(1, Count<MusicManager>());
        Assert.Same(music, Object.FindFirstObjectByType<MusicManager>());
        // The game-over box's buttons are hidden during play.
        Assert.Contains("no button for LoadMenu", Play("click LoadMenu"));
    }

    [Fact]
    public void ControlsPanelShowsAndHides()
    {
        // The panel text's line break prints as a space, giving one line after the object name.
        Assert.Contains("Controls: Space: throw the ball E: continue", Play("click ShowControlsPanel"));
        Assert.DoesNotContain("Controls:", Play("click HideControlsPanel"));
    }

    [Fact]
    public void IntroAdvancesOneLineAPressThenStartsFrameOne()
    {
        Assert.Contains("Dialogue Text: Welcome, bowler.", Play("click LoadGame"));
        // A space during dialogue must not throw the ball.
        Play("space");
        Assert.False(Object.FindFirstObjectByType<Ball>().thrown);
        Assert.Contains("Dialogue Text: Knock the pins down", Play("e"));
        string screen = Play("e");
        Assert.DoesNotContain("Dialogue Text", screen);
        Assert.Contains("Planet Size: 100", screen);
        // Play on the ball's AudioSource writes this sound line, so it shows the throw went
        // through.
        Assert.Contains("(sound) Ball Roll", Play("space"));
    }

    [Fact]
    public void ThrowsOfSevenAndTwoAreScored()
    {
        StartFrames();
        // Seven then two earn no bonus: 7 + 2 = 9.
        string screen = Play(Frame("pins 7", "pins 2"));
        Assert.Contains("Frame 1 First: 7\nFrame 1 Second: 2\nFrame 1 Total: 9", screen);
    }

    [Fact]
    public void GutterEndsTheThrowAndOutOfBoundsNeedsAThrow()
    {
        StartFrames();
        // A gutter right after a throw scores zero. Out without a throw first leaves the second
        // throw unscored.
        Assert.Contains("Frame 1 First: 0", Play(Frame("gutter")));
        Assert.DoesNotContain("Frame 1 Second", Play("out"));
        Assert.Contains("Frame 1 Second: 0", Play(Frame("out")));
    }

    [Fact]
    public void BetweenThrowsFallenPinsHideAndTheBallIsBack()
    {
        StartFrames();
        // Finds walk objects in creation order, so this array holds Pin 1 to Pin 10 and pins 3
        // knocks Pin 1 to Pin 3, matching Take(3).
        var pins = Object.FindObjectsByType(typeof(Pin), FindObjectsSortMode.None).Cast<Pin>().ToArray();
        var ball = Object.FindFirstObjectByType<Ball>().transform;
        var ballPosition = ball.position;
        Play("space");
        ball.position = new Vector3(0, 0.5f, 17); // where the roll took it
        Play("pins 3");
        Assert.All(pins.Take(3), pin => Assert.False(pin.gameObject.activeSelf));
        // Standing pins must be back at the 0.75 height they were built with.
        Assert.All(pins.Skip(3), pin => Assert.True(pin.gameObject.activeSelf && pin.transform.localPosition.y == 0.75f && !pin.fallen));
        Assert.Equal(ballPosition, ball.position);
        Assert.False(Object.FindFirstObjectByType<Ball>().thrown);
    }

    [Fact]
    public void SparesAndStrikesEarnTheirBonuses()
    {
        StartFrames();
        // Seven plus three is a spare, so frame 1 waits for one bonus throw: 10 + 5 = 15, then
        // frame 2 adds 7 for 22.
        Assert.Contains("Frame 1 Second: /", Play(Frame("pins 7", "pins 3")));
        Assert.Contains("Frame 1 Total: 15\nFrame 2 First: 5\nFrame 2 Second: 2\nFrame 2 Total: 22", Play(Frame("pins 5", "pins 2")));
        // A strike's bonus is the next two throws: 22 + 10 + 3 + 4 = 39, then 39 + 7 = 46.
        Assert.Contains("Frame 3 First: X\nFrame 3 Total: 39\nFrame 4 First: 3\nFrame 4 Second: 4\nFrame 4 Total: 46", Play(Frame("pins 10", "pins 3", "pins 4")));
        // Back-to-back strikes: the first earns the second's 10 and the next first throw, the second the next two throws.
        string screen = Play(Frame("pins 10", "pins 10", "pins 1", "pins 1"));
        // Frame 5 is 46 + 10 + 10 + 1 = 67, frame 6 is 67 + 10 + 1 + 1 = 79, and frame 7 is 79 + 2
        // = 81.
        Assert.Contains("Frame 5 First: X\nFrame 5 Total: 67\nFrame 6 First: X\nFrame 6 Total: 79\nFrame 7 First: 1\nFrame 7 Second: 1\nFrame 7 Total: 81", screen);
    }

    [Fact]
    public void PlanetShrinksOnOpenFramesKeepsOnSparesAndGrowsOnStrikes()
    {
        StartFrames();
        // The sizes expected in turn are 98 after the open nine, 100 after a strike and after a
        // spare, 75 after two gutters, and 85 after a strike.
        string screen = Play(Frame("pins 7", "pins 2"));
        Assert.Contains("(sound) Planet Shrink", screen);
        Assert.Contains("Planet Size: 98", screen);
        Assert.Contains("Planet Size: 100", Play(Frame("pins 10")));
        Assert.Contains("Planet Size: 100", Play(Frame("pins 5", "pins 5")));
        Assert.Contains("Planet Size: 75", Play(Frame("gutter", "gutter")));
        screen = Play(Frame("pins 10"));
        Assert.Contains("(sound) Planet Grow", screen);
        Assert.Contains("Planet Size: 85", screen);
    }

    [Fact]
    public void PlanetAtZeroLosesTheGame()
    {
        StartFrames();
        // Four gutter-only frames, sixteen commands in all, are expected to bring the planet to
        // zero.
        string screen = Play(Enumerable.Repeat(Frame("gutter", "gutter"), 4).SelectMany(f => f).ToArray());
        Assert.Contains("Dialogue Text: Alas, the planet is gone.", screen);
        // E moves past the losing line into the game-over screen.
        screen = Play("e");
        Assert.Contains("Game Over Title: Your planet was destroyed!\nGame Over Score: Your Score: 0\n", screen);
        Assert.Contains("Game Over Frame 4: 0 0\nblur: on", screen);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Null(Object.FindFirstObjectByType<Ball>());
        // The box's buttons: back to the menu with the one music object, then quit.
        Play("click LoadMenu");
        // Back at the menu, the game's objects are gone and one music object remains.
        Assert.Equal(0, Count<FrameManager>());
        Assert.Equal(1, Count<ControlsPanelManager>());
        Assert.Equal(1, Count<MusicManager>());
        // Quit sets the engine's quit flag, so Advance stops early and Do returns false.
        Assert.False(Host.Do("click Quit"));
    }

    [Fact]
    public void TenFramesWithPlanetLeftWinTheGame()
    {
        StartFrames();
        // Nine strikes, then X, 3, 7 in frame 10. Frames 1 to 7 make 30 each for 210, frame 8 adds
        // 30 for 240, frame 9 adds 10 + 10 + 3 for 263, and frame 10 adds 20 for 283.
        string screen = Play(Enumerable.Repeat(Frame("pins 10"), 9).SelectMany(f => f).Concat(Frame("pins 10", "pins 3", "pins 7")).ToArray());
        // Frame 9's bonus is frame 10's first two throws, each counted once.
        Assert.Contains("Frame 9 Total: 263\nFrame 10 First: X\nFrame 10 Second: 3\nFrame 10 Third: /\nFrame 10 Total: 283", screen);
        Assert.Contains("Dialogue Text: You did it!", screen);
        // E moves on from the winning line to the game-over box.
        screen = Play("e");
        Assert.Contains("Game Over Title: You saved the planet!", screen);
        // Each game-over frame text lists its throws separated by spaces, with X for a strike and
        // / for a spare.
        Assert.Contains("Game Over Frame 9: X\nGame Over Frame 10: X 3 /", screen);
    }
}
