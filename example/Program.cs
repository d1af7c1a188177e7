// The host's part that the Unity player would play: the frames, and a player's typed commands from standard input.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Ship = OBREVAN.AsteroidShooter.PlayerController;
using Paddle = OBREVAN.BrickBreaker.PlayerController;

/// <summary>
/// Main starts one course, then repeats a cycle of reading a command, running it with Do and
/// printing Screen until input ends or the application quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// The level whose description and code template were last printed. It starts at -1, so the
    /// first Screen for a loaded level of 0 or above prints them.
    /// </summary>
    static int shownLevel = -1;

    public static void Main(string[] args)
    {
        // The course name must match an entry of Scenes.Courses exactly, for example
        // "brickbreaker".
        if (args.Length == 0 || !Scenes.Courses.Contains(args[0]))
        {
            System.Console.WriteLine("usage: dotnet run --project example -- brickbreaker|asteroids [seed]");
            return;
        }
        // With no second argument, null reaches Scenes.Start and the random source is left
        // unseeded.
        Scenes.Start(args[0], args.Length > 1 ? int.Parse(args[1]) : null);
        bool quit = false;
        // This subscription has to come after Scenes.Start, because Engine.Reset clears every
        // quitting listener.
        Application.quitting += () => quit = true;
        System.Console.WriteLine(Screen());
        // The loop ends when standard input ends or after the command during which a script called
        // Application.Quit, once its screen is printed.
        for (string line; !quit && (line = System.Console.ReadLine()) != null;)
        {
            try
            {
                Do(line);
            }
            catch (System.Exception e)
            {
                // A wrapped exception shows its inner message. The loop goes on and the screen is
                // still printed.
                System.Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
            System.Console.WriteLine(Screen());
        }
    }

    // One command; each runs its frames and one more, so that a scene it loads is on the screen.
    public static void Do(string line)
    {
        // Only the first space splits, so the rest keeps its own spaces: "type print(1 + 2)" gives
        // the command "type" and the rest "print(1 + 2)".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Commands other than run advance one step here plus the extra frame at the end, two
        // frames in all.
        float seconds = Scenes.Step;
        var keys = new List<KeyCode>();
        // Looked up before the switch so the guarded cases can test its components. It is null
        // when nothing has that name.
        GameObject named = GameObject.Find(args.FirstOrDefault() ?? "");
        switch (words[0])
        {
            // This only sets the text. Unlike set, it raises no onEndEdit.
            case "type":
                GameObject.Find("InputCode").GetComponent<TMP_InputField>().text = rest;
                break;
            // Without a Button the guard fails and control falls to the plain "click" case, which
            // reports the name.
            case "click" when named?.GetComponent<Button>() != null:
                named.GetComponent<Button>().onClick.Invoke();
                break;
            // The input field, slider and toggle cases are tried in order. The value is the second
            // word, and a missing one throws and is reported by Main.
            case "set" when named?.GetComponent<TMP_InputField>() is TMP_InputField input:
                input.text = args[1];
                input.onEndEdit.Invoke(input.text);
                break;
            case "set" when named?.GetComponent<Slider>() is Slider slider:
                slider.value = float.Parse(args[1]);
                slider.onValueChanged.Invoke(slider.value);
                break;
            case "set" when named?.GetComponent<Toggle>() is Toggle toggle:
                toggle.isOn = bool.Parse(args[1]);
                toggle.onValueChanged.Invoke(toggle.isOn);
                break;
            case "click":
            case "set":
                System.Console.WriteLine($"Nothing named '{args.FirstOrDefault()}' to {words[0]} on the screen.");
                break;
            case "press":
                // "press A+Space" holds both keys for one frame. Enum.Parse is case-sensitive, and
                // an unknown key name throws.
                keys.AddRange(args[0].Split('+').Select(System.Enum.Parse<KeyCode>));
                break;
            case "run":
                // "run 0.5 RightArrow" gives 0.5 / (1/60) = 30 frames with the arrow held. "run 0"
                // runs no such frames, only the final one.
                seconds = float.Parse(args[0]);
                keys.AddRange(args.Skip(1).Select(System.Enum.Parse<KeyCode>));
                break;
            default:
                System.Console.WriteLine($"Unknown command '{words[0]}': type, click, set, press or run.");
                break;
        }
        // Keys are pressed before the first frame, so GetKeyDown is true in that frame only;
        // Input.EndFrame clears it.
        keys.ForEach(Input.Press);
        for (int frame = 0; frame < System.Math.Round(seconds / Scenes.Step); frame++) Engine.Frame(Scenes.Step);
        // Keys are released before the last frame. Engine.Frame loads any scene requested
        // meanwhile at its start, so that scene is what Screen shows.
        keys.ForEach(Input.Release);
        Engine.Frame(Scenes.Step);
    }

    /// <summary>
    /// Text of the named input field, or null when no object has that name.
    /// </summary>
    static string Shown(string name) => GameObject.Find(name)?.GetComponent<TMP_InputField>().text;

    // What a player would see.
    public static string Screen()
    {
        var lines = new List<string>();
        GameManager manager = GameManager.Instance;
        int level = LevelManager.Instance.currentLevel;
        // The description and code template print only when the level changes, not on every
        // command.
        if (level != shownLevel)
        {
            shownLevel = level;
            lines.Add(Shown("DescriptionText"));
            // The underscores mark where the player's answer goes between the two code parts.
            // "Code" exists only for levels whose Answer1 is not empty.
            if (GameObject.Find("Code") != null) lines.Add($"{Shown("BeforeCode")}\n    ______\n{Shown("AfterCode")}");
        }
        lines.Add($"Level {level}: {GameObject.Find("HeaderText").GetComponent<TextMeshProUGUI>().text}");
        lines.Add($"Check button: {manager.checkButtonText.text} {manager.checkButton.GetComponent<Image>().color}");
        lines.Add("Buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.name)));
        // Lists which of these overlay objects GameObject.Find locates now.
        lines.Add("Open: " + string.Join(", ", new[] { "levelPassedScreen", "hintScreen", "LoseScreen", "WinScreen", "WarningText" }.Where(n => GameObject.Find(n) != null)));
        if (GameObject.Find("hintScreen") != null) lines.Add("Hint: " + Shown("HintText"));
        if (manager.scoreText != null) lines.Add(manager.scoreText.text);
        lines.Add($"Time scale: {Time.timeScale}");
        // GameNo 3 is the brick breaker, set by Scenes.Build; 4 is the asteroid course.
        if (manager.GameNo == 3)
        {
            Paddle paddle = Object.FindObjectsOfType<Paddle>()[0];
            lines.Add($"Paddle {paddle.transform.position}, ball {paddle.ball.position}, bricks left {BrickFormationCreator.Instance.remaininBricksCount}");
        }
        else
        {
            var sizes = AsteroidManager.Instance.GetComponentsInChildren<AsteroidMover>().Select(a => a.size);
            // The facing angle comes from eulerAngles.z, which the stub keeps in 0 to 360, printed
            // without decimals.
            lines.Add($"Ship {Ship.Instance.transform.position} facing {Ship.Instance.transform.rotation.eulerAngles.z:F0}°, " +
                $"asteroids {sizes.Count()} (sizes {string.Join(" ", sizes)}), missiles {Object.FindObjectsOfType<MissileMover>().Length}");
        }
        return string.Join("\n", lines);
    }
}
