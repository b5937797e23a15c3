// The start: plays the engine's part for the scripts in src/. It builds in code each scene that they
// load, runs frames holding the keys typed in, and prints what a player would see.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine loop around the game's scripts. Main loads the title scene, then reads
/// commands from the console until input runs out or Application.Quit fires. Load points Engine at
/// Build, which builds each scene's objects in code and records its clickable buttons. Run turns a
/// "click" or "frames" command into Engine.Frame calls with the named keys, and Status prints the
/// active objects' state after each command. The buttons table and the quit flag are static state
/// shared across every scene and call.
/// </summary>
public static class Program
{
    // Each scene's buttons: the object that shows the button, and what its onClick calls.
    static Dictionary<string, (GameObject owner, System.Action onClick)> buttons = new Dictionary<string, (GameObject, System.Action)>();
    static bool quit;
    /// <summary>
    /// white is the Image default, so Status leaves that colour out; green is the battery fill the
    /// game scene starts with.
    /// </summary>
    static Color white = new Color(1, 1, 1, 1), green = new Color(0, 1, 0, 1);
    /// <summary>
    /// Color is a record struct, so lookups match on equal components; a colour not listed here
    /// prints in its record form instead.
    /// </summary>
    static Dictionary<Color, string> colours = new Dictionary<Color, string>
    {
        [green] = "green", [Color.yellow] = "yellow", [Color.red] = "red", [Color.clear] = "clear"
    };
    /// <summary>
    /// Both of the Shroomba's sprite lists are built in this order, so index i holds "idle" or
    /// "moving" plus the same facing in each list.
    /// </summary>
    static string[] facings = { "Down", "Up", "Left", "Right", "DownLeft", "DownRight", "UpLeft", "UpRight" };

    public static void Main()
    {
        // Application.Quit raises quitting, which sets the flag that Main's loop checks before
        // reading the next line.
        Application.quitting += () => quit = true;
        Load("TitleScreen");
        // The title screen's status is printed once before any command is read.
        System.Console.WriteLine(Status());
        string line;
        // Stops when ReadLine gives null at the end of input, or after the command that quit; that
        // command's own status is still printed.
        while (!quit && (line = System.Console.ReadLine()) != null)
            System.Console.WriteLine(Run(line) ?? Status());
    }

    public static void Load(string scene)
    {
        // Engine.Load calls build for every scene, including the ones the scripts load later
        // through SceneManager, so it has to be set before the first load.
        Engine.build = Build;
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
    }

    // Runs one command; returns a line saying what was mistyped, or null.
    public static string Run(string line)
    {
        // Runs of spaces are skipped, so "frames  3" parses the same as "frames 3".
        var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "click")
        {
            // A button counts only while its owner is active, so the pause menu's buttons are
            // refused until that menu is shown.
            if (!buttons.TryGetValue(words[1], out var button) || !button.owner.activeSelf) return "No button " + words[1] + " here.";
            button.onClick();
            // A frame with no keys follows each click, so a scene the click loaded gets its Start
            // messages and any Destroy calls take effect before the status is printed.
            Engine.Frame(new HashSet<KeyCode>(), false);
            return null;
        }
        // Anything but "click X" or "frames N" followed by keys is rejected; a count of zero or
        // below runs no frames and just prints the status.
        if (words.Length < 2 || words[0] != "frames" || !int.TryParse(words[1], out int count)) return "Unknown command: " + line;
        var keys = new HashSet<KeyCode>();
        foreach (var word in words.Skip(2))
        {
            // TryParse also accepts numbers such as "42"; IsDefined rejects the ones that name no
            // KeyCode.
            if (!System.Enum.TryParse(word, out KeyCode key) || !System.Enum.IsDefined(key)) return "Unknown key: " + word;
            keys.Add(key);
        }
        // Keys are held through every frame but count as pressed only in the first, e.g. "frames 3
        // Space" gives one GetKeyDown(Space) and three GetKey(Space).
        for (int i = 0; i < count; i++) Engine.Frame(keys, i == 0);
        return null;
    }

    /// <summary>
    /// One Sprite per name, in the given order, each named after it.
    /// </summary>
    static List<Sprite> Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToList();

    /// <summary>
    /// An object with only its Transform, at (x, y, 0); used for the camera and the edge markers,
    /// which need a position and draw nothing.
    /// </summary>
    static GameObject Place(string name, float x, float y)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// A drawn, tagged object with a 1 by 1 trigger box whose sprite has the object's own name,
    /// e.g. "Log" draws sprite "Log".
    /// </summary>
    static GameObject Prop(string name, string tag, float x, float y)
    {
        var o = Place(name, x, y);
        o.tag = tag;
        o.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        o.AddComponent<BoxCollider2D>();
        return o;
    }

    /// <summary>
    /// A scene name not listed here leaves the scene empty and with no buttons.
    /// </summary>
    static void Build(string scene)
    {
        // Clearing first keeps the last scene's buttons from staying clickable, because destroyed
        // objects still report activeSelf as true.
        buttons.Clear();
        if (scene == "TitleScreen")
        {
            var title = new GameObject("Title");
            var sprites = Sprites("title1", "title2", "title3", "title4");
            title.AddComponent<Image>().sprite = sprites[0];
            var animation = title.AddComponent<UISpritesAnimation>();
            animation.duration = 1;
            // The sprites field is not public, so it is set through reflection; if no such field
            // existed, GetField would give null and SetValue would throw.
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
            var floor = new GameObject("Floor").AddComponent<Tilemap>();
            var battery = new GameObject("Battery");
            var pauseMenu = new GameObject("PauseMenu");
            pauseMenu.AddComponent<Image>().sprite = new Sprite("pauseMenu");
            // Hidden at the start, so Status lists it under "hidden".
            pauseMenu.SetActive(false);

            var shroomba = new GameObject("Shroomba");
            shroomba.AddComponent<Rigidbody2D>();
            shroomba.AddComponent<SpriteRenderer>().sprite = new Sprite("idleDown");
            // Off until the controller turns it on; Status shows "animation=off" until then.
            shroomba.AddComponent<Animator>().enabled = false;
            shroomba.AddComponent<BoxCollider2D>();
            var menu = shroomba.AddComponent<MenuManager>();
            menu.battery = battery;
            menu.pauseMenu = pauseMenu;
            var controller = shroomba.AddComponent<ShroombaController>();
            controller.speed = 250;
            // e.g. index 4 gives "idleDownLeft" and "movingDownLeft".
            controller.shroombaIdle = Sprites(facings.Select(f => "idle" + f).ToArray());
            controller.shroombaMoving = Sprites(facings.Select(f => "moving" + f).ToArray());
            (controller.batteryText = battery.AddComponent<TextMeshProUGUI>()).text = "100%";
            (controller.batterySlider = battery.AddComponent<Slider>()).value = 100;
            (controller.slideColour = battery.AddComponent<Image>()).color = green;
            // Tilemap cells are one unit, so the Shroomba at the origin stands on cell (0, 0, 0).
            controller.tileMap = floor;
            controller.infestationRate = 1;
            controller.infestationDelay = 1;
            controller.movementSporeParticles = new List<ParticleSystem>
            {
                new GameObject("MovementSpores1").AddComponent<ParticleSystem>(), new GameObject("MovementSpores2").AddComponent<ParticleSystem>()
            };
            controller.gunSporeParticles = new List<ParticleSystem> { new GameObject("GunSpores").AddComponent<ParticleSystem>() };

            var camera = Place("Main Camera", 0, 0);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<PixelPerfectCamera>();
            var follow = camera.AddComponent<CameraMovement>();
            follow.shroomba = controller;
            // Markers only, with no collider: 7.5 above, 15 right, 15 left and 8 below the origin.
            follow.cameraZones = new List<GameObject> { Place("TopEdge", 0, 7.5f), Place("RightEdge", 15, 0), Place("LeftEdge", -15, 0), Place("BottomEdge", 0, -8) };

            var damage = new GameObject("Damage");
            damage.AddComponent<SpriteRenderer>();
            damage.AddComponent<Animator>();
            (controller.damage = damage.AddComponent<DamageScript>()).shroomba = controller;
            var cat = Prop("Cat", "Cat", 0, 7);
            cat.AddComponent<Animator>();
            cat.AddComponent<CatAI>().menu = menu;
            // Log and Stump are tagged Sporable and the Fence is tagged Fence; each gets terrain
            // sprites named after it plus "Spored" or "Shroomed".
            foreach (var (name, tag, x, y) in new[] { ("Log", "Sporable", 3f, -3f), ("Stump", "Sporable", -3f, -3f), ("Fence", "Fence", 0f, -5f) })
            {
                var terrain = Prop(name, tag, x, y).AddComponent<SporableTerrain>();
                terrain.spored = new Sprite(name + "Spored");
                terrain.shroomed = new Sprite(name + "Shroomed");
            }
            Prop("Plant1", "Plant", -3, 2);
            Prop("Plant2", "Plant", -5, 2);
            // A 3 by 3 box, so with the Shroomba's 1 by 1 box the two overlap while both offsets
            // are under 2 units.
            Prop("Grass", "Grass", 4, 3).GetComponent<BoxCollider2D>().size = new Vector2(3, 3);

            // All three buttons belong to the pause menu, so they work only while it is shown.
            buttons["Resume"] = (pauseMenu, menu.ResumeGame);
            buttons["Menu"] = (pauseMenu, menu.ReturnToMenu);
            buttons["Quit"] = (pauseMenu, menu.QuitGame);
        }
    }

    // The loaded scene: each active object's position, sprite or animation and UI values, then the hidden ones.
    public static string Status()
    {
        // Each active object gives one line, name first, when it has anything to show; inactive
        // ones are named together on the last line.
        var lines = new List<string> { "== " + Engine.scene };
        foreach (var o in Engine.objects.Where(o => o.activeSelf))
        {
            var p = o.transform.position;
            // Positions show only for drawn objects and cameras, to two decimal places, e.g. " at
            // (5.00, 0.00)".
            string shown = o.GetComponent<SpriteRenderer>() != null || o.GetComponent<Camera>() != null ? $" at ({p.x:0.00}, {p.y:0.00})" : "";
            // scale.x appears only when it is not 1, as when it is -1.
            if (o.transform.localScale.x != 1) shown += " scale.x=" + o.transform.localScale.x;
            foreach (var c in o.GetComponents<Component>())
                shown += c switch
                {
                    SpriteRenderer r => r.sprite ? " sprite=" + r.sprite.name : "",
                    Animator a => " animation=" + (a.enabled ? a.state ?? "none" : "off"),
                    Image i => (i.sprite ? " image=" + i.sprite.name : "") + (i.color != white ? " colour=" + colours.GetValueOrDefault(i.color, i.color.ToString()) : ""),
                    TextMeshProUGUI t => " text=" + t.text,
                    Slider s => $" slider={s.value:0.00}",
                    ParticleSystem s => $" rateMultiplier={s.emission.rateOverTimeMultiplier} particles={s.particleCount}",
                    PixelPerfectCamera s => " assetsPPU=" + s.assetsPPU,
                    MenuManager m => " paused=" + m.paused,
                    ShroombaController s => " speed=" + s.speed + (s.tileMap ? "\n  infested:" + string.Concat(s.infestedTiles.Select(t => $" ({t.Key.x},{t.Key.y})={s.tileMap.GetColor(t.Key).a:0.00}")) : ""),
                    _ => ""
                };
            // Objects with nothing to show, such as the Floor with only a Tilemap, are left out.
            if (shown != "") lines.Add(o.name + shown);
        }
        // Hidden objects are listed by name only, in the order they were created.
        var hidden = Engine.objects.Where(o => !o.activeSelf).Select(o => o.name).ToList();
        if (hidden.Count > 0) lines.Add("hidden: " + string.Join(", ", hidden));
        return string.Join("\n", lines);
    }
}
