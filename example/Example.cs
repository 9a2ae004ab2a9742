// The host's part, in place of Unity's build settings, scenes, prefabs, level assets, input manager
// and player loop: it builds the scenes "Menu" (0) and "Level" (1), the prefabs and the two levels,
// loads scene 0 and runs typed commands at 60 frames a second (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    static readonly Sprite[] sprites = { new Sprite() };

    public static void Main()
    {
        Start(Application.dataPath);
        string line;
        // Stops when a command makes the game quit or input ends, since ReadLine gives null at end
        // of stream; each line's output is written before the next is read.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    // A fresh start: no objects, no game statics, the save read from dataPath.
    public static void Start(string dataPath)
    {
        // Invariant culture makes float.Parse in Run and the 0.00 formats in Show use a dot
        // whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        GameHandler.instance = null;
        SoundHandler.instance = null;
        Application.dataPath = dataPath;

        var mainMenu = NewMenu("MainMenu", -1);
        var stageMenu = NewMenu("StageMenu", 0);
        var endMenu = NewMenu("EndMenu", -1);
        var pauseMenu = NewMenu("PauseMenu", -1);
        // Rows stack icons 72 units apart: Play at y 0, Quit at y -72.
        var play = Icon<MenuIcon>(mainMenu, "Play", 0);
        // stageMenu is its own prefab, not a child of mainMenu, so when the Menu scene
        // instantiates mainMenu the copy's target still points at the stageMenu prefab.
        play.target = stageMenu;
        // The array items lie inside mainMenu's hierarchy, so an instantiated copy gets an array
        // of its own copied icons.
        mainMenu.icons = new Icon[] { play, Icon<QuitIcon>(mainMenu, "Quit", 1) };

        stageMenu.previous = mainMenu;
        var levelMenu = stageMenu.gameObject.AddComponent<LevelMenu>();
        levelMenu.height = levelMenu.width = 2;
        levelMenu.sprites = sprites;
        levelMenu.levelBlockPrefab = Prefab("LevelIcon");
        levelMenu.levelBlockPrefab.AddComponent<CanvasRenderer>();
        levelMenu.levelBlockPrefab.AddComponent<LevelIcon>();
        levelMenu.levelBlockPrefab.AddComponent<Image>();
        New("Label", levelMenu.levelBlockPrefab.transform).AddComponent<Text>();

        New("Title", endMenu.transform).AddComponent<Text>().text = "The game is finished";
        var levels = Icon<MenuIcon>(endMenu, "Levels", 1);
        levels.target = stageMenu;
        endMenu.icons = new Icon[] { levels, Icon<QuitIcon>(endMenu, "Quit", 2) };

        // Four icons at y 0, -72, -144 and -216; only index 2, the Menu icon, has toMenu set, so
        // Restart keeps the default.
        pauseMenu.icons = new Icon[] { Icon<UnpauseIcon>(pauseMenu, "Resume", 0), Icon<ChangeSceneIcon>(pauseMenu, "Restart", 1), Icon<ChangeSceneIcon>(pauseMenu, "Menu", 2), Icon<QuitIcon>(pauseMenu, "Quit", 3) };
        ((ChangeSceneIcon)pauseMenu.icons[2]).toMenu = true;

        var player = Prefab("Player", "Player");
        // Colliders scale by the absolute local scale, so the 0.3 box below is 1.05 units wide and
        // high on the player.
        player.transform.localScale = new Vector3(3.5f, 3.5f, 1);
        player.AddComponent<SpriteRenderer>().sprite = sprites[0];
        var body = player.AddComponent<Collider2D>();
        body.size = new Vector2(0.3f, 0.3f);
        var controls = player.AddComponent<Player>();
        // Both fields name components on the prefab; a copy made by Instantiate has them remapped
        // to its own Rigidbody2D and Collider2D.
        controls.rigidBody = player.AddComponent<Rigidbody2D>();
        controls.collider2 = body;
        controls.jumpPower = 6;
        controls.movePower = 1;
        controls.stickyness = 0.25f;
        var shift = player.AddComponent<ShapeShift>();
        shift.square = Shape("Square", 1, 1);
        shift.rectangle = Shape("Rectangle", 1.28f, 0.25f);
        shift.triangle = Shape("Triangle", 1, 1);
        shift.circle = Shape("Circle", 1, 1);

        var wall = Prefab("Wall", "Solid");
        wall.AddComponent<Tile>().sprites = sprites;
        Box(wall);
        var spikes = Prefab("Spikes");
        spikes.AddComponent<Tile>().sprites = sprites;
        Box(spikes);
        spikes.AddComponent<Harmfull>();
        var exit = Prefab("Exit", "Exit");
        // A trigger box is not pushed out of; a body overlapping it gets OnTriggerEnter2D instead.
        Box(exit).isTrigger = true;
        var spawner = Prefab("Spawner");
        spawner.AddComponent<Spawner>().player = player;
        // Listed in the same order as '#', '^', 'E' and 'S' follow the space in Level's lookup
        // string.
        var tiles = new List<GameObject> { wall, spikes, exit, spawner };

        var levelsHolder = new LevelsHolder
        {
            levelHolders = new[]
            {
                Level("First steps", "Walk to the exit", 3, 0, tiles,
                    "          #",
                    "   S     E#",
                    "  #########"),
                Level("The wall", "Leave a shape to climb on", 4, 3, tiles,
                    "#         #",
                    "#        E#",
                    "#      ####",
                    "#^ S   ####",
                    "###########"),
            }
        };

        // Cleared so a second Start does not append; list order gives the build indices, Menu 0
        // and Level 1.
        SceneManager.scenes.Clear();
        // Runs inside Engine.Build on each load of scene 0, so Awake on the new components waits
        // until the whole scene exists.
        SceneManager.scenes.Add(("Menu", () =>
        {
            var handler = New("GameHandler");
            handler.AddComponent<Camera>();
            var sound = handler.AddComponent<SoundHandler>();
            sound.musics = Sounds("Menu", "Level");
            sound.soundEffects = Sounds("Jump", "ShapeShift");
            handler.AddComponent<LevelLoader>().levels = levelsHolder;
            var game = handler.AddComponent<GameHandler>();
            game.stageMenu = stageMenu;
            game.endMenu = endMenu;
            Object.Instantiate(mainMenu).transform.SetParent(New("MenuCanvas").transform);
        }));
        SceneManager.scenes.Add(("Level", () =>
        {
            var gui = New("LevelGUI").AddComponent<LevelGUI>();
            gui.pauseMenu = pauseMenu.gameObject;
            gui.stageName = New("StageName", gui.transform).AddComponent<Text>();
            gui.text = New("Text", gui.transform).AddComponent<Text>();
            gui.life = New("Life", gui.transform).AddComponent<Text>();
        }));
        // Only kept prefabs exist now, so this load destroys nothing and builds the Menu scene.
        SceneManager.LoadScene(0);
    }

    // Runs typed commands, one a line: "N [input[=value] ...]" holds inputs for N frames, "show" lists the scene.
    public static string Run(string commands)
    {
        var output = new StringBuilder();
        foreach (var line in commands.Split('\n'))
        {
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || Application.quitting) continue;
            if (words[0] == "show")
            {
                // The active scene's name, then its active root objects; the inactive prefabs are
                // left out.
                output.AppendLine(SceneManager.GetActiveScene().name);
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(output, root.transform, "");
            }
            else if (int.TryParse(words[0], out int frames))
            {
                // 'Jump Horizontal=-1' holds Jump at 1 and Horizontal at -1 and releases all else;
                // a name given twice makes ToDictionary throw. Each frame copies these, so '1
                // Jump' then '1 Jump' gives GetButtonDown only once.
                Input.held = words.Skip(1).Select(w => w.Split('=')).ToDictionary(w => w[0], w => w.Length > 1 ? float.Parse(w[1]) : 1);
                // Each frame is 1/60 of a second; a count of zero or less runs none but still sets
                // the held inputs.
                for (; frames > 0 && !Application.quitting; frames--) Engine.Frame(1 / 60f);
            }
            else output.AppendLine("unknown command: " + line);
        }
        return output.ToString();
    }

    /// <summary>
    /// Writes one line per object with its world position, indenting two spaces per level, then its
    /// children.
    /// </summary>
    static void Show(StringBuilder output, Transform t, string indent)
    {
        var g = t.gameObject;
        output.Append($"{indent}{g.name} ({t.position.x:0.00}, {t.position.y:0.00})");
        if (t.localScale.x != 1 || t.localScale.y != 1) output.Append($" scale ({t.localScale.x:0.00}, {t.localScale.y:0.00})");
        if (g.GetComponent<Text>() is Text text && text.color.a > 0) output.Append($" \"{text.text}\"");
        foreach (var source in g.GetComponents<AudioSource>().Where(s => s.isPlaying)) output.Append(" plays " + source.clip.name);
        if (g.GetComponent<CanvasRenderer>()?.GetColor() is Color c && (c.r, c.g, c.b) != (1, 1, 1)) output.Append($" colour ({c.r:0.00}, {c.g:0.00}, {c.b:0.00})");
        output.AppendLine();
        foreach (Transform child in t) Show(output, child, indent + "  ");
    }

    static GameObject New(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        // Without keeping the world position the new object sits at its parent's origin, since its
        // local position stays zero.
        g.transform.SetParent(parent, false);
        return g;
    }

    // A prefab: inactive and kept through loads, copied by Instantiate.
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var g = New(name);
        g.tag = tag;
        // Inactive, it gets no Awake, Start or Update and no physics, and Find and the root
        // listing skip it; DontDestroyOnLoad then keeps it through LoadScene.
        g.SetActive(false);
        Object.DontDestroyOnLoad(g);
        return g;
    }

    static Menu NewMenu(string name, int jump)
    {
        var menu = Prefab(name).AddComponent<Menu>();
        menu.jump = jump;
        menu.icons = new Icon[0];
        return menu;
    }

    static T Icon<T>(Menu menu, string label, int row) where T : Icon, new()
    {
        var g = New(label, menu.transform);
        g.transform.localPosition = new Vector3(0, -72 * row);
        g.AddComponent<CanvasRenderer>();
        var icon = g.AddComponent<T>();
        New("Label", g.transform).AddComponent<Text>().text = label;
        return icon;
    }

    static GameObject Shape(string name, float width, float height)
    {
        var g = Prefab(name, "DefenselessShape");
        g.AddComponent<SpriteRenderer>().sprite = sprites[0];
        g.AddComponent<Collider2D>().size = new Vector2(width, height);
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<DiesWhenOutOfScreen>();
        return g;
    }

    static Collider2D Box(GameObject tile)
    {
        var box = tile.AddComponent<Collider2D>();
        box.size = new Vector2(1.28f, 1.28f);
        return box;
    }

    /// <summary>
    /// Each clip carries its sound's name, which Show prints after 'plays'.
    /// </summary>
    static SoundHandler.Sound[] Sounds(params string[] names) =>
        names.Select(n => new SoundHandler.Sound { name = n, audio = new AudioClip { name = n } }).ToArray();

    // A level from rows of characters: ' ' empty, '#' wall, '^' spikes, 'E' exit, 'S' spawner.
    static LevelHolder Level(string name, string text, int life, int shapeLimit, List<GameObject> tiles, params string[] rows)
    {
        // The width comes from the first row; a shorter later row throws IndexOutOfRangeException.
        // 'First steps' is 11 by 3, so 33 cells.
        var level = new LevelHolder { levelName = name, text = text, life = life, shapeLimit = shapeLimit, tiles = tiles, chunck = rows[0].Length };
        level.tilemap = new int[level.chunck * rows.Length];
        for (int j = 0; j < rows.Length; j++)
            for (int i = 0; i < level.chunck; i++)
                level.SetTilemap(i, j, " #^ES".IndexOf(rows[j][i]));
        return level;
    }
}
