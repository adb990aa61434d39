// The start: builds the game's scenes in code and plays them on the stand-in engine, from the
// commands (README) read on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Start only registers the scene builders and asks for Menu. A requested scene is built at the end
// of a frame, so the single frame Start runs builds the Menu scene before the first command
// arrives.
Scenes.Start();
// Each line of standard input is one command. Only show returns text, and the loop ends when input
// ends.
for (string line; (line = Console.ReadLine()) != null;)
    Console.Write(Scenes.Run(line));

public static class Scenes
{
    // The current scene's buttons, each doing what its OnClick list would.
    public static Dictionary<string, Action> Buttons = new();
    /// <summary>
    /// The scene builders set these fields. After a scene change they still hold the old scene's
    /// objects, which were destroyed and so test false through Object's bool conversion; Screen
    /// relies on this.
    /// </summary>
    public static Menu Menu;
    public static Grid Grid;
    public static GameManager Manager;
    public static Spawner Spawner;
    public static SpriteRenderer Zone;
    public static EffectManager Effects;
    public static LineRenderer Line;

    public static void Start()
    {
        // The builders are keyed by the names LoadScene is called with. Calling Start again, as
        // each test does, reloads Menu and destroys every existing object.
        SceneManager.builders["Menu"] = BuildMenu;
        SceneManager.builders["Game"] = BuildGame;
        SceneManager.LoadScene("Menu");
        Frames(1);
    }

    // A frame lasts 1/60 s; press, move, release and click run 6 frames.
    public static string Run(string line)
    {
        // Empty entries are dropped, so a blank line has no words and falls to the default case,
        // which runs no frames.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Parsing uses the invariant culture, so "1.5" reads the same in any locale. A command
        // that lacks its numbers throws when a number is read.
        float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length > 0 ? w[0] : "")
        {
            // Both commands set the pointer and hold the button. The engine sends OnMouseDown only
            // on the first frame the button is down and OnMouseDrag on each held frame, so a move
            // after a press drags whatever the press picked.
            case "press" or "move":
                Input.mousePosition = new Vector3(Number(1), Number(2), 0);
                Input.mouseButton = true;
                break;
            case "release":
                Input.mouseButton = false;
                break;
            case "click":
                // An unknown button name gives null, so nothing is called, but the six frames
                // still run.
                Buttons.GetValueOrDefault(w[1])?.Invoke();
                break;
            case "wait":
                // Seconds become whole frames: 1.5 gives 90 and 0.05 gives 3. Each frame adds 1/60
                // times Time.timeScale to game time, so while paused these frames pass no game
                // time.
                Frames(Mathf.RoundToInt(Number(1) * 60));
                return "";
            case "show":
                return Screen();
            default:
                return "";
        }
        Frames(6);
        return "";
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(1 / 60f);
    }

    /// <summary>
    /// The x and y values are world coordinates of a root object. Passing active false keeps
    /// prefabs and panels from waking until they are copied or shown.
    /// </summary>
    static GameObject New(string name, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static void BuildMenu()
    {
        New("Main Camera").AddComponent<Camera>();
        Menu = New("Menu").AddComponent<Menu>();
        // The whole dictionary is replaced, so the previous scene's buttons go with its objects.
        Buttons = new() { ["Play"] = Menu.OnPlayClick };
    }

    static void BuildGame()
    {
        New("Main Camera").AddComponent<Camera>();

        // 9 x 12 cells of 0.5 units: x from -2.25 to 2.25, y from -3 to 3.
        GameObject grid = New("Grid");
        grid.transform.localScale = new(50, 50, 1);
        grid.AddComponent<SpriteRenderer>();
        Grid = grid.AddComponent<Grid>();
        Grid.EmptyColor = new(0.1f, 0.1f, 0.1f);
        Grid.FullColor = new(0.9f, 0.8f, 0.5f);

        GameObject spawner = New("Spawner");
        Spawner = spawner.AddComponent<Spawner>();
        // The spawn point is at y 3.75, above the grid's top edge at 3.
        Spawner.Point = New("Point", 0, 3.75f).transform;
        // Index order matters to callers: 0 is a two-block pair, 1 a one-block shape with Wood,
        // and 2 a one-block shape with Tnt.
        Spawner.ShapesPrefabs = new() { Shape("Pair", 2, null), Shape("Wooden", 1, b => b.AddComponent<Wood>()), Shape("TNT", 1, b => b.AddComponent<Tnt>()) };

        // The top two rows.
        GameObject zone = New("DangerZone", 0, 2.5f);
        Zone = zone.AddComponent<SpriteRenderer>();
        Zone.color = new(1, 0, 0, 0.2f);
        BoxCollider2D box = zone.AddComponent<BoxCollider2D>();
        // Centred at y 2.5 and 1 unit high, the box spans y 2 to 3 across the grid's full width of
        // 4.5.
        box.size = new(4.5f, 1);
        // As a trigger it gets enter and exit calls from the engine, and the mouse never picks it,
        // because the mouse only hits non-trigger boxes.
        box.isTrigger = true;
        zone.AddComponent<DangerZone>();

        GameObject effects = New("EffectManager");
        Effects = effects.AddComponent<EffectManager>();
        Effects.PoofPrefab = Effect("Poof");
        Effects.ExplosionPrefab = Effect("Explosion");
        Effects.Source = effects.AddComponent<AudioSource>();
        Effects.ExplosionSource = effects.AddComponent<AudioSource>();
        Effects.PoofSound = new AudioClip { name = "poof", length = 0.5f };
        Effects.ExplosionSound = new AudioClip { name = "explosion", length = 1 };

        GameObject line = New("DragLine");
        Line = line.AddComponent<LineRenderer>();
        // Screen prints the drag line only while it is enabled.
        Line.enabled = false;
        line.AddComponent<DragLine>().Line = Line;

        Manager = New("GameManager").AddComponent<GameManager>();
        Manager.Spawner = spawner;
        // The panels start hidden, and Screen lists a panel only while its activeSelf is true.
        Manager.DarkPanel = New("DarkPanel", active: false);
        Manager.PausePanel = New("PausePanel", active: false);
        Manager.GameOverPopup = New("GameOverPopup", active: false);
        Manager.WoodCountText = New("WoodCount").AddComponent<Text>();
        Buttons = new()
        {
            ["Pause"] = Manager.OnPauseClicked,
            ["Close"] = () =>
            {
                Manager.OnPauseClosed();
                Manager.PausePanel.SetActive(false);
                Manager.DarkPanel.SetActive(false);
            },
            ["Menu"] = Manager.OnMenuClicked,
            ["PlayAgain"] = Manager.OnPlayAgainClicked,
        };
    }

    // A prefab: an inactive shape of blocks in a row, joined to each other.
    static GameObject Shape(string name, int count, Action<GameObject> kind)
    {
        GameObject shape = New(name, active: false);
        List<Block> blocks = new();
        for (int i = 0; i < count; i++)
        {
            // The position is set while the block has no parent and the parent sits at the origin,
            // so the stored offset stays 0.5 × i. A Pair's blocks therefore sit 0 and 0.5 units
            // right of wherever the shape is placed.
            GameObject go = New(name + " block", 0.5f * i);
            go.transform.parent = shape.transform;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<BoxCollider2D>().size = new(0.5f, 0.5f);
            go.AddComponent<SpringJoint2D>().enabled = false;
            blocks.Add(go.AddComponent<Block>());
            go.AddComponent<DragBlock>();
            kind?.Invoke(go);
        }
        foreach (Block a in blocks)
        {
            // Each block lists every other block of its shape and gets one FixedJoint2D to each of
            // their bodies. A Pair's two blocks point at each other, while a one-block shape has
            // an empty list and no joint. When the prefab is copied, these references are remapped
            // to the copy's own blocks.
            a.Connected = blocks.Where(b => b != a).ToList();
            foreach (Block b in a.Connected)
                a.gameObject.AddComponent<FixedJoint2D>().connectedBody = b.GetComponent<Rigidbody2D>();
        }
        return shape;
    }

    static GameObject Effect(string name)
    {
        GameObject go = New(name, active: false);
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        // A one-second, non-looping effect stops counting as alive one second after it is enabled.
        particles.duration = 1;
        particles.loop = false;
        go.AddComponent<CFX_AutoDestructShuriken>();
        return go;
    }

    public static string Screen()
    {
        // In the Game scene this field holds the destroyed menu, so it tests false.
        if (Menu)
            return "Menu scene\n";
        string Names(IEnumerable<string> names) => string.Join(" ", names);
        // A cell prints '#' only where its pixel equals FullColor exactly, and '.' otherwise.
        string Row(int y) => string.Concat(Enumerable.Range(0, Grid.Width).Select(x => Grid.Texture.GetPixel(x, y) == Grid.FullColor ? '#' : '.'));
        // Rows run from Height - 1 down to 0, so the top of the grid prints first. The effects
        // line names each active particle system by its object's name, so copies print under their
        // prefab's name.
        return $"{string.Join("\n", Enumerable.Range(0, Grid.Height).Reverse().Select(Row))}\n"
            + $"wood: {Manager.WoodCountText.text}\ndanger zone alpha: {Zone.color.a:0.00}\n"
            + (Line.enabled ? $"drag line: {Line.GetPosition(0)} to {Line.GetPosition(1)}\n" : "")
            + $"panels: {Names(new[] { Manager.DarkPanel, Manager.PausePanel, Manager.GameOverPopup }.Where(p => p.activeSelf).Select(p => p.name))}\n"
            + $"effects: {Names(UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Select(p => p.gameObject.name))}\n"
            + $"sounds: {Names(new[] { Effects.Source, Effects.ExplosionSource }.Where(a => a.isPlaying).Select(a => a.clip.name))}\n";
    }
}
