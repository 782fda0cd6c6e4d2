// Plays the host's part for the stand-in engine in stubs/: lays out the two scenes in code, as their
// scene files would, fills the inspector fields, then turns typed lines into clicks and key presses.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds both scenes through SceneManager.Register and drives the engine stub by hand, sharing its
/// static state; Menu and Snake hold only while their scene is loaded, and each load replaces them.
/// </summary>
public static class Program
{
    public static MainUIManager Menu;
    public static SnakeController Snake;

    public static void Main()
    {
        Register();
        SceneManager.LoadScene("MainGame");
        // LoadScene only records the scene name; this frame runs the builder at its end, so State
        // can read Menu right after.
        Engine.Frame();
        Console.WriteLine(State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(State());
        }
    }

    public static void Register()
    {
        SceneManager.Register("MainGame", () =>
        {
            Menu = Add<MainUIManager>("MainUIManager");
            Menu.LastScore = Add<Text>("LastScore");
            Menu.BestScore = Add<Text>("BestScore");
            // Menu is assigned first, so each method group binds to this scene's manager; the
            // toggle stub calls it only when the value changes.
            Menu.blueskin = AddToggle("blue", Menu.BlueSkin);
            Menu.yellowskin = AddToggle("yellow", Menu.YellowSkin);
            Menu.bordermode = AddToggle("border", Menu.BorderMode);
            Menu.freemode = AddToggle("free", Menu.FreeMode);
        });
        SceneManager.Register("Game", () =>
        {
            Add<Camera>("Main Camera");
            var canvas = new GameObject("Canvas").transform;
            var ui = Add<UIManager>("UIManager", canvas);
            ui.Mode = Add<Text>("Mode", canvas);
            ui.score = Add<Text>("Score", canvas);
            ui.length = Add<Text>("Length", canvas);
            ui.PauseImage = Add<Image>("Pause", canvas);
            ui._Pause = new[] { new Sprite { name = "paused" }, new Sprite { name = "playing" } };
            ui.BackGround = Add<Image>("BackGround", canvas);
            // Walls hang under BackGround at the origin. A 10-wide head at y 100 just misses the
            // up wall: |100 − 110| × 2 = 20 is not below 10 + 10. At y 110 they overlap.
            AddBox("up", ui.BackGround.transform, 50, 110, 290, 10);
            AddBox("down", ui.BackGround.transform, 50, -110, 290, 10);
            AddBox("left", ui.BackGround.transform, -90, 0, 10, 230);
            AddBox("right", ui.BackGround.transform, 190, 0, 10, 230);
            var food = Add<FoodProduce>("FoodProduce", canvas);
            food.icePrefs = Prefab("Food");
            food.rewardprefab = Prefab("Reward");
            food.ice_nums = new[] { new Sprite { name = "ice1" }, new Sprite { name = "ice2" }, new Sprite { name = "ice3" } };
            // The head is a 10 by 10 box at the canvas origin, the same size as step, so each step
            // moves one whole cell.
            Snake = AddBox("Head", canvas, 0, 0, 10, 10).gameObject.AddComponent<SnakeController>();
            Snake.speed = 0.2f;
            Snake.quickspeed = 0.05f;
            Snake.step = 10;
            Snake.snakePrefabs = Prefab("Body");
            Snake.ExplodeEffect = new GameObject("Explode", false);
            Snake.canvas = canvas.gameObject;
            Snake.eatClip = new AudioClip { name = "eat" };
            Snake.deadClip = new AudioClip { name = "dead" };
        });
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent, false);
        return obj.AddComponent<T>();
    }

    static Toggle AddToggle(string name, Action<bool> onValueChanged)
    {
        var toggle = Add<Toggle>(name);
        toggle.onValueChanged.AddListener(onValueChanged);
        return toggle;
    }

    // An Image with a box collider of the given size.
    static Image AddBox(string name, Transform parent, float x, float y, float width, float height)
    {
        var image = Add<Image>(name, parent);
        image.transform.localPosition = new Vector2(x, y);
        image.gameObject.AddComponent<Collider2D>().size = new Vector2(width, height);
        return image;
    }

    /// <summary>
    /// A prefab is not live, so it gets no frames or contacts; copies keep its tag and 10 by 10
    /// collider, and State and the tests sort items by that tag.
    /// </summary>
    static GameObject Prefab(string tag)
    {
        var prefab = new GameObject(tag, false) { tag = tag };
        prefab.AddComponent<Image>();
        prefab.AddComponent<Collider2D>().size = new Vector2(10, 10);
        return prefab;
    }

    // A toggle group: the clicked toggle goes on, the other of its pair off.
    static void Click(Toggle on, Toggle off)
    {
        // on is set first; a listener hears only a change, so clicking a toggle that is already on
        // fires nothing for it.
        on.isOn = true;
        off.isOn = false;
    }

    /// <summary>
    /// The key is down for exactly this frame; the release shows as up during the next frame, whose
    /// EndFrame then clears it.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
    }

    /// <summary>
    /// Words act in order and the frames run last, so the last number sets the time: "a 1" taps A
    /// during one frame, then runs 1 s as 50 frames.
    /// </summary>
    public static void Play(string line)
    {
        float seconds = 0.2f;
        // Read once per line, so a word after one that asked for another scene is still judged
        // against this one.
        bool menu = Engine.Scene == "MainGame";
        foreach (var word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // Numbers are tried first because Enum.TryParse also accepts numeric strings; the
            // invariant culture reads "0.5" the same everywhere, and the one-letter check below
            // keeps keys to W, A, S and D.
            if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) seconds = s;
            else if (menu && word == "blue") Click(Menu.blueskin, Menu.yellowskin);
            else if (menu && word == "yellow") Click(Menu.yellowskin, Menu.blueskin);
            else if (menu && word == "border") Click(Menu.bordermode, Menu.freemode);
            else if (menu && word == "free") Click(Menu.freemode, Menu.bordermode);
            else if (menu && word == "start") Menu.StartGame();
            else if (!menu && word == "pause") UIManager.Instance.PauseGame();
            else if (!menu && word == "home") UIManager.Instance.Home();
            else if (word == "space") Input.Press(KeyCode.Space);
            else if (word == "release") Input.Release(KeyCode.Space);
            else if (Enum.TryParse(word.ToUpperInvariant(), out KeyCode key) && word.Length == 1) Tap(key);
            else Console.WriteLine("not here: " + word);
        }
        // Frames are counted from FrameTime alone: 0.2 s gives 10 frames and 0 gives none;
        // timeScale only changes how far the game clock moves.
        Engine.Run(seconds);
    }

    /// <summary>
    /// The menu gives its two texts and the names of the toggles that are on; the game gives head
    /// position, body count, the UI texts without line breaks, and each FoodProduce child as tag
    /// and position.
    /// </summary>
    public static string State()
    {
        if (Engine.Scene == "MainGame")
            return Menu.LastScore.text + " | " + Menu.BestScore.text + " | on: " + string.Join(" ",
                new[] { Menu.blueskin, Menu.yellowskin, Menu.bordermode, Menu.freemode }.Where(t => t.isOn).Select(t => t.gameObject.name));
        var ui = UIManager.Instance;
        var items = FoodProduce.Instance.transform.Cast<Transform>().Select(t => t.gameObject.tag + At(t));
        return "head" + At(Snake.transform) + " body " + Snake.snakeBody_num.Count + " | " +
            string.Join(" ", ui.score.text, ui.length.text, ui.Mode.text).Replace("\n", "") + " | " + string.Join(" ", items);
    }

    static string At(Transform t) => "(" + t.localPosition.x + "," + t.localPosition.y + ")";
}
