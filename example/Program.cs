using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console that does the engine's part: it loads a scene, runs the player loop and reads the
/// player's input as typed commands. The screen goes to standard output, the log to standard error.
/// </summary>
public static class Program
{
    const int MaxFrames = 10000;
    static TMP_Text dialogue;
    static string shownDialogue;

    public static GameObject Root { get; private set; }

    public static int Main(string[] args)
    {
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0)
            UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        Console.Write(Start(args.Contains("overworld") ? "overworld" : "battle"));
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
        return 0;
    }

    /// <summary>Loads a scene ("battle" or "overworld") and returns what the screen shows first.</summary>
    public static string Start(string scene)
    {
        Engine.Reset();
        Root = scene == "overworld" ? Scene.LoadOverworld() : Scene.LoadBattle();
        dialogue = Root.GetComponentInChildren<TypewriterText>(true)?.GetComponent<TMP_Text>();
        shownDialogue = "";
        return Settle(1);
    }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0].ToLower() : "", argument = words.Length > 1 ? words[1].Trim() : "";
        switch (command)
        {
            case "click":
                var buttons = Buttons(argument);
                var button = buttons.FirstOrDefault(b => b.interactable && b.enabled) ?? buttons.FirstOrDefault();
                if (!Engine.Click(button))
                    return (button == null ? "There is no button " : "This button can't be clicked: ") + argument + "\n";
                return Settle(1);
            case "hover":
            case "leave":
                var target = Active().FirstOrDefault(o => Matches(o, argument));
                if (target == null)
                    return "There is nothing named " + argument + "\n";
                if (command == "hover")
                    Engine.PointerEnter(target);
                else
                    Engine.PointerExit(target);
                return Settle(1);
            case "enter":
                Engine.PressKey("enter");
                return Settle(1);
            case "show":
                return Show();
            case "axis":
                var axes = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                Engine.SetAxis("Horizontal", axes[0]);
                Engine.SetAxis("Vertical", axes[1]);
                return "";
            case "frames":
                return Settle(int.Parse(argument));
            case "quit":
                Application.Quit();
                return "";
            case "":
                return "";
            default:
                return "Commands: click NAME, hover NAME, leave NAME, enter, show, axis H V, frames N, quit\n";
        }
    }

    // Runs at least the given frames, then until no coroutine is left, and prints the dialogue box
    // when its text changed.
    static string Settle(int frames)
    {
        for (int i = 0; i < MaxFrames && (i < frames || Engine.RunningCoroutines > 0); i++)
            Engine.RunFrame();
        if (dialogue == null || dialogue.text == shownDialogue)
            return "";
        shownDialogue = dialogue.text;
        return "> " + shownDialogue.TrimEnd('\n').Replace("\n", "\n  ") + "\n";
    }

    static GameObject[] Active() =>
        Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).ToArray();

    static Button[] Buttons(string name) =>
        Active().Where(o => Matches(o, name)).Select(o => o.GetComponent<Button>()).Where(b => b != null).ToArray();

    static bool Matches(GameObject gameObject, string name) =>
        string.Equals(gameObject.name, name, StringComparison.OrdinalIgnoreCase) ||
        string.Equals(Label(gameObject), name, StringComparison.OrdinalIgnoreCase);

    // A button's label is its text, or the name of its picture when it has no text.
    static string Label(GameObject gameObject) =>
        gameObject.GetComponent<Button>() == null ? null : LabelText(gameObject)?.text ?? gameObject.GetComponent<Image>()?.sprite?.name;

    static TMP_Text LabelText(GameObject gameObject) =>
        gameObject.transform.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>()).FirstOrDefault(t => t != null);

    /// <summary>The screen as text: each active object that shows something, indented by depth.</summary>
    static string Show()
    {
        var screen = new StringBuilder();
        foreach (var root in Engine.Roots.Where(r => r.activeSelf))
            Show(root, 0, screen);
        return screen.ToString();
    }

    static void Show(GameObject gameObject, int depth, StringBuilder screen)
    {
        var details = new StringBuilder();
        var folded = Folded(gameObject);
        var text = gameObject.GetComponent<TMP_Text>() ?? folded?.GetComponent<TMP_Text>();
        if (text != null)
            details.Append(" \"" + new string(text.text.Take(text.maxVisibleCharacters).ToArray()).TrimEnd('\n').Replace("\n", " / ") + "\"");
        var image = gameObject.GetComponent<Image>();
        if (image != null)
            details.Append(" [" + image.sprite?.name + "]" + (image.color.a < 1 ? " faded" : ""));
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
            details.Append(FormattableString.Invariant($" [{sprite.sprite?.name}] at ({gameObject.transform.position.x:0.##}, {gameObject.transform.position.y:0.##})"));
        var canvas = gameObject.GetComponent<Canvas>();
        if (canvas != null && canvas.overrideSorting)
            details.Append(" in front");
        var button = gameObject.GetComponent<Button>();
        if (button != null)
        {
            var colour = (Color32)button.colors.normalColor;
            details.Append(colour.a > 0 ? $" colour {colour.r:X2}{colour.g:X2}{colour.b:X2}" : "");
            details.Append(button.interactable && button.enabled ? " (button)" : " (button, greyed)");
        }
        screen.Append(new string(' ', depth * 2) + gameObject.name + details + "\n");
        foreach (Transform child in gameObject.transform)
        {
            if (child.gameObject.activeSelf && folded != child.gameObject)
                Show(child.gameObject, depth + 1, screen);
        }
    }

    // A button's label and a slider's value are shown on the line of the button or slider.
    static GameObject Folded(GameObject gameObject)
    {
        if (gameObject.GetComponent<Button>() == null && gameObject.GetComponent<Slider>() == null)
            return null;
        return LabelText(gameObject)?.gameObject;
    }

}
