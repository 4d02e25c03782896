using System;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: starts the game, turns typed commands into key presses, button clicks and the
/// physics outcomes the player names, runs the loop and prints what the screen shows.
/// </summary>
public static class Host
{
    /// <summary>Game time run after each command: longer than every wait in the scripts.</summary>
    const float CommandSeconds = 12;

    const string Help = "commands: e | space | pins N | gutter | out | click NAME (LoadGame, LoadMenu, Quit, ShowControlsPanel, HideControlsPanel)";

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Main Menu");
        Console.WriteLine(Help);
        Advance();
    }

    /// <summary>Carries out one command; false once the game has quit.</summary>
    public static bool Do(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var ball = Object.FindFirstObjectByType<Ball>()?.gameObject;
        switch (words.FirstOrDefault())
        {
            case "e":
                Tap(KeyCode.E);
                break;
            case "space":
                Tap(KeyCode.Space);
                break;
            case "pins" when words.Length == 2 && int.TryParse(words[1], out int count):
                // A pin falls when its local height leaves 0.7 to 0.8.
                foreach (Pin pin in Object.FindObjectsByType(typeof(Pin), FindObjectsSortMode.None).Cast<Pin>()
                    .Where(p => p.transform.localPosition.y is >= 0.7f and <= 0.8f).Take(count))
                {
                    pin.transform.localPosition = new Vector3(pin.transform.localPosition.x, 0.1f, pin.transform.localPosition.z);
                }
                break;
            case "gutter":
                ball?.SendMessage("OnCollisionStay", new Collision { gameObject = GameObject.FindWithTag("Gutter") });
                break;
            case "out":
                ball?.SendMessage("OnTriggerStay", GameObject.FindWithTag("Out Of Bounds").GetComponent<Collider>());
                break;
            case "click" when words.Length == 2:
                // As a Button's OnClick: the public method on the active object that has it.
                var target = Object.FindObjectsByType(typeof(MonoBehaviour), FindObjectsSortMode.None)
                    .FirstOrDefault(b => b.GetType().GetMethod(words[1], Type.EmptyTypes) != null);
                if (target == null)
                {
                    Console.WriteLine("no button for " + words[1]);
                    return true;
                }
                target.GetType().GetMethod(words[1], Type.EmptyTypes).Invoke(target, null);
                break;
            default:
                Console.WriteLine(Help);
                return true;
        }
        return Advance();
    }

    static void Tap(KeyCode key)
    {
        Input.Press(key);
        Engine.Run(0.1f);
        Input.Release(key);
    }

    static bool Advance()
    {
        Engine.Run(CommandSeconds);
        if (Engine.quit)
        {
            return false;
        }
        Console.WriteLine("--- screen ---");
        foreach (TextMeshProUGUI text in Object.FindObjectsByType(typeof(TextMeshProUGUI), FindObjectsSortMode.None))
        {
            // Rich text tags are drawn, not shown; line breaks print as spaces.
            string shown = Regex.Replace(Regex.Replace(text.text, "<.*?>", ""), @"\s+", " ").Trim();
            if (shown != "")
            {
                Console.WriteLine($"{text.gameObject.name}: {shown}");
            }
        }
        foreach (Image image in Object.FindObjectsByType(typeof(Image), FindObjectsSortMode.None))
        {
            Console.WriteLine($"{image.gameObject.name}: [{image.sprite?.name}]");
        }
        var blur = Object.FindFirstObjectByType<Volume>();
        if (blur != null)
        {
            Console.WriteLine("blur: " + (blur.enabled ? "on" : "off"));
        }
        return true;
    }
}
