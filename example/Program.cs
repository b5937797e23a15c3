// The start: plays the engine's part for the scripts in src/. It builds in code each scene that they
// load, runs frames holding the keys typed in, and prints what a player would see.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // Each scene's buttons: the object that shows the button, and what its onClick calls.
    static Dictionary<string, (GameObject owner, System.Action onClick)> buttons = new Dictionary<string, (GameObject, System.Action)>();
    static bool quit;

    public static void Main()
    {
        Application.quitting += () => quit = true;
        Load("TitleScreen");
        System.Console.WriteLine(Status());
        string line;
        while (!quit && (line = System.Console.ReadLine()) != null)
            System.Console.WriteLine(Run(line) ?? Status());
    }

    public static void Load(string scene)
    {
        Engine.build = Build;
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }

    // Runs one command; returns a line saying what was mistyped, or null.
    public static string Run(string line)
    {
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "click")
        {
            if (!buttons.TryGetValue(words[1], out var button) || !button.owner.activeSelf) return "No button " + words[1] + " here.";
            button.onClick();
            Engine.Frame(new HashSet<KeyCode>(), false);
            return null;
        }
        if (words.Length < 2 || words[0] != "frames" || !int.TryParse(words[1], out int count)) return "Unknown command: " + line;
        var keys = new HashSet<KeyCode>();
        foreach (var word in words.Skip(2))
        {
            if (!System.Enum.TryParse(word, out KeyCode key) || !System.Enum.IsDefined(key)) return "Unknown key: " + word;
            keys.Add(key);
        }
        for (int i = 0; i < count; i++) Engine.Frame(keys, i == 0);
        return null;
    }

    static List<Sprite> Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToList();

    static void Build(string scene)
    {
        buttons.Clear();
        if (scene == "TitleScreen")
        {
            var title = new GameObject("Title");
            var sprites = Sprites("title1", "title2", "title3", "title4");
            title.AddComponent<Image>().sprite = sprites[0];
            var animation = title.AddComponent<UISpritesAnimation>();
            animation.duration = 1;
            typeof(UISpritesAnimation).GetField("sprites", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(animation, sprites);
            var start = new GameObject("StartButton");
            buttons["Start"] = (start, start.AddComponent<TitleScreen>().StartGame);
        }
        else if (scene == "TutorialScreen")
        {
            var tutorial = new GameObject("Tutorial");
            tutorial.AddComponent<Image>().sprite = new Sprite("tutorial");
            buttons["Start"] = (tutorial, tutorial.AddComponent<TutorialScreen>().StartGame);
        }
        else if (scene == "GameScene")
        {
        }
    }

    // The loaded scene: each active object's position, sprite or animation and UI values, then the hidden ones.
    public static string Status()
    {
        var lines = new List<string> { "== " + Engine.scene };
        foreach (var o in Engine.objects.Where(o => o.activeSelf))
        {
            string shown = string.Concat(o.transform.localScale.x != 1 ? " scale.x=" + o.transform.localScale.x : "");
            foreach (var c in o.GetComponents<Component>())
                shown += c switch
                {
                    Image i => " image=" + i.sprite?.name,
                    _ => ""
                };
            if (shown != "") lines.Add(o.name + shown);
        }
        var hidden = Engine.objects.Where(o => !o.activeSelf).Select(o => o.name).ToList();
        if (hidden.Count > 0) lines.Add("hidden: " + string.Join(", ", hidden));
        return string.Join("\n", lines);
    }
}
