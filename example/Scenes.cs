/*
 * Registers builders for the menu and game scenes, and builds each scene from new GameObjects
 * whose scripts get their serialized fields through Set by name. Objects are created in the order
 * the screen dump prints them, because finds walk the engine's object list in creation order.
 * Panels and boxes start inactive, so their texts, images and buttons are not found until
 * something activates them.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The two scenes SceneLoader names, built from the real scripts as the scene files would hold
/// them. Art and sounds are blank placeholders: named sprites, and clips with a name and a length.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// LoadScene only marks a builder as pending. The engine runs it at the start of the next
    /// frame, after destroying every object not kept by DontDestroyOnLoad.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Main Menu", MainMenu);
        SceneManager.AddScene("Game", Game);
    }

    static void MainMenu()
    {
        Music();
        // The Controls Panel starts inactive, so its text is neither printed nor found until the
        // panel is shown. The text's line break prints as a space.
        var menu = Make("Main Menu");
        menu.AddComponent<SceneLoader>();
        var panel = Make("Controls Panel", menu, false);
        Text("Controls", panel, "Space: throw the ball\nE: continue");
        // Set finds the field by name on the component's own type, private or not. Each name here
        // must match a field declared there, or the scene build fails.
        menu.AddComponent<ControlsPanelManager>().Set("controlsPanel", panel);
    }

    static void Game()
    {
        // The player's view holds the cursor during play.
        Cursor.lockState = CursorLockMode.Locked;
        var canvas = Make("Canvas");
        // Score texts print in creation order, so each frame's texts are made first, second, then
        // total.
        TextMeshProUGUI[] firsts = new TextMeshProUGUI[10], seconds = new TextMeshProUGUI[10], totals = new TextMeshProUGUI[10];
        TextMeshProUGUI third = null;
        for (int i = 0; i < 10; i++)
        {
            firsts[i] = Text($"Frame {i + 1} First", canvas);
            seconds[i] = Text($"Frame {i + 1} Second", canvas);
            // Only frame 10 gets a third text. It is made before its total, so the screen reads
            // Second, Third, Total as the tests expect.
            if (i == 9)
            {
                third = Text("Frame 10 Third", canvas);
            }
            totals[i] = Text($"Frame {i + 1} Total", canvas);
        }
        var overall = Text("Total Score", canvas);
        // The size panel starts hidden, with its text already at 100.
        var sizePanel = Make("Planet Size Panel", canvas, false);
        var sizeText = Text("Planet Size", sizePanel, "100");

        var player = Make("Player");
        // Ball Position hangs off Player at local (0, 0.5, 1) and is handed to the Ball script.
        var ballPosition = Make("Ball Position", player);
        ballPosition.transform.localPosition = new Vector3(0, 0.5f, 1);
        var ball = Make("Ball");
        ball.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        Audio(ball, "Ball Roll", 2);
        var ballScript = ball.AddComponent<Ball>().Set("ballPosition", ballPosition);

        var rack = Make("Pins");
        // Pins sit at local height 0.75, inside the 0.7 to 0.8 band Host treats as standing, and
        // are spaced 0.3 apart in x. For example, Pin 4 is at (0.9, 0.75, 0) locally and at (0.9,
        // 0.75, 18) in the world.
        rack.transform.position = new Vector3(0, 0, 18);
        var pins = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            pins[i] = Make($"Pin {i + 1}", rack);
            pins[i].transform.localPosition = new Vector3(i * 0.3f, 0.75f, 0);
            pins[i].AddComponent<Rigidbody>();
            Audio(pins[i], "Pin Hit", 0.5f);
            // startingPos takes the local position, which is the same 0.75 height the tests expect
            // standing pins to return to.
            pins[i].AddComponent<Pin>().Set("startingPos", pins[i].transform.localPosition).Set("ball", ballScript);
        }

        var door = Make("Door");
        door.AddComponent<Door>();
        // Both door clips last one second, setting Door's animationPlaying to true at the start
        // and false at the end. Animator.Play picks a clip by its name.
        door.AddComponent<Animator>().clips.AddRange(new[] { DoorClip("Door Animation Close"), DoorClip("Door Animation Open") });
        Audio(door, "Door", 1);
        // Host finds these two objects by tag for its gutter and out commands. The out command
        // also needs this Collider, which it passes to the ball.
        Make("Gutter").tag = "Gutter";
        var outOfBounds = Make("Out Of Bounds");
        outOfBounds.tag = "Out Of Bounds";
        outOfBounds.AddComponent<Collider>();

        var planet = Make("Planet", null, false);
        var sounds = Make("Scoreboard Sounds");
        sounds.AddComponent<AudioSource>();
        sounds.AddComponent<ScoreboardSounds>().Set("decreaseSound", Clip("Planet Shrink", 1)).Set("increaseSound", Clip("Planet Grow", 1));
        var blur = Make("Blur");
        // The blur Volume starts disabled, so the screen reads blur: off until something enables
        // it.
        blur.AddComponent<Volume>().enabled = false;
        blur.AddComponent<Blur>();

        // The dialogue and game-over boxes start inactive. Everything made under them, including
        // the game-over SceneLoader, stays hidden from finds and clicks until the box is
        // activated.
        var dialogueBox = Make("Dialogue Box", canvas, false);
        var face = Make("Wizard Face", dialogueBox).AddComponent<Image>();
        face.sprite = new Sprite { name = "Wizard Default" };
        var gameOverBox = Make("Game Over Box", canvas, false);
        gameOverBox.AddComponent<SceneLoader>();
        var wizard = Make("Wizard");
        wizard.AddComponent<AudioSource>();
        // The Text calls in this chain run in argument order, which fixes where each box's texts
        // appear on the printed screen.
        var wizardScript = wizard.AddComponent<Wizard>()
            .Set("dialogueBox", dialogueBox)
            .Set("dialogueName", Text("Dialogue Name", dialogueBox))
            .Set("dialogueText", Text("Dialogue Text", dialogueBox))
            .Set("defaultFace", face.sprite)
            .Set("talkingFace", new Sprite { name = "Wizard Talking" })
            .Set("face", face)
            .Set("talkingClips", Enumerable.Range(1, 4).Select(i => Clip($"Wizard Talk {i}", 0.3f)).ToArray())
            .Set("player", player)
            .Set("ball", ball)
            .Set("gameOverBox", gameOverBox)
            .Set("gameOverTitle", Text("Game Over Title", gameOverBox))
            .Set("gameOverScore", Text("Game Over Score", gameOverBox))
            .Set("gameOverFrameScores", Enumerable.Range(1, 10).Select(i => Text($"Game Over Frame {i}", gameOverBox)).ToArray())
            .Set("planetSizePanel", sizePanel);

        Make("Frame Manager").AddComponent<FrameManager>()
            .Set("pins", pins)
            .Set("ball", ball)
            .Set("firstScores", firsts)
            .Set("secondScores", seconds)
            .Set("thirdScore", third)
            .Set("frameTotals", totals)
            .Set("overallTotalText", overall)
            .Set("door", door)
            .Set("planetSizeText", sizeText)
            .Set("planetSizePanel", sizePanel);
        // The intro is two wizard lines chained through nextState, while the win and lose states
        // are single lines.
        Make("Game Manager").AddComponent<GameManager>()
            .Set("planet", planet)
            .Set("wizard", wizardScript)
            .Set("introState", Line("Welcome, bowler. Each frame you bowl shrinks or grows your planet.", "Talking Start",
                Line("Knock the pins down to save it. Good luck!", "Intro Over")))
            .Set("playerWinState", Line("You did it! The planet lives on.", "Game Over"))
            .Set("playerLoseState", Line("Alas, the planet is gone.", "Game Over"));
        Music();
    }

    /// <summary>
    /// A null parent leaves the object at the root. Inactive only clears activeSelf, and children
    /// then drop out of finds through activeInHierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Text objects are always made active, so whether they show depends on the parent chain. Empty
    /// text is never printed.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        var component = Make(name, parent).AddComponent<TextMeshProUGUI>();
        component.text = text;
        return component;
    }

    /// <summary>
    /// AudioSource uses a clip's length to keep isPlaying true after Play.
    /// </summary>
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static void Audio(GameObject gameObject, string clip, float length) => gameObject.AddComponent<AudioSource>().clip = Clip(clip, length);

    /// <summary>
    /// The music clip runs 120 seconds of game time, which is ten commands' worth at 12 seconds
    /// each.
    /// </summary>
    static void Music()
    {
        var music = Make("Music");
        Audio(music, "Music", 120);
        music.AddComponent<MusicManager>();
    }

    /// <summary>The door's clips set Door.animationPlaying for their length of 1 s.</summary>
    static AnimationClip DoorClip(string name)
    {
        var clip = new AnimationClip { name = name };
        clip.keys.Add((0, "animationPlaying", true));
        clip.keys.Add((1, "animationPlaying", false));
        return clip;
    }

    static DialogueState Line(string dialogue, string command, DialogueState next = null)
    {
        // Every line is spoken by the Wizard, and a null next ends the chain.
        var state = ScriptableObject.CreateInstance<DialogueState>();
        state.characterName = "Wizard";
        state.dialogue = dialogue;
        state.command = command;
        state.nextState = next;
        return state;
    }
}
