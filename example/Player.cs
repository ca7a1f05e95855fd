// The example host: it does the Unity player's part for the scripts and no more. It builds the
// scene that the Unity editor would hold, plays the commands read from standard input, one a line
// (see README.md), and prints what the game did.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
    // Level prefabs by level number, filled by the piece and lock lines before start.
    readonly Dictionary<int, GameObject> levels = new Dictionary<int, GameObject>();
    // The buttons' OnClick, by the name that click takes.
    readonly Dictionary<string, Action> clicks = new Dictionary<string, Action>();
    readonly Dictionary<int, GameObject> marks = new Dictionary<int, GameObject>();
    GameObject bgm;
    Image one;
    Image two;
    UI_2 music;
    RectTransform[] menu;

    public static void Main()
    {
        Player player = new Player();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            player.Run(line);
        }
    }

    public void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "":
                    break;
                case "piece":
                    Piece(int.Parse(w[1]), w[2], Number(w[3]), Number(w[4]), w.Length > 5 ? w[5] : "Untagged");
                    break;
                case "lock":
                    Lock(int.Parse(w[1]));
                    break;
                case "start":
                    Start();
                    Host.Frame();
                    break;
                case "down":
                case "rdown":
                    Host.Pointer(Number(w[1]), Number(w[2]));
                    Host.Button(w[0] == "down" ? 0 : 1, true);
                    Host.Frame();
                    break;
                case "move":
                    Host.Pointer(Number(w[1]), Number(w[2]));
                    Host.Frame();
                    break;
                case "up":
                case "rup":
                    Host.Button(w[0] == "up" ? 0 : 1, false);
                    Host.Frame();
                    break;
                case "click":
                    clicks[w[1]]();
                    Host.Frame();
                    break;
                case "wait":
                    Host.Frames(int.Parse(w[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException || e is TypeLoadException)
        {
            Console.WriteLine("bad command: " + line);
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    GameObject Level(int n)
    {
        if (!levels.TryGetValue(n, out GameObject level))
        {
            level = new GameObject("level " + n);
            levels[n] = level;
        }
        return level;
    }

    /// <summary>
    /// A piece of level n at (x, y, -1): a kinematic body, a box collider small enough to pass
    /// between the neighbours of the line it slides along, and the named Move script.
    /// </summary>
    void Piece(int n, string script, float x, float y, string tag)
    {
        Type type = typeof(Game).Assembly.GetType(script, true);
        GameObject piece = new GameObject(script, typeof(Rigidbody2D), typeof(PolygonCollider2D), type) { tag = tag };
        piece.transform.position = new Vector3(x, y, -1);
        piece.transform.parent = Level(n).transform;
        piece.GetComponent<Rigidbody2D>().isKinematic = true;
        piece.GetComponent<PolygonCollider2D>().points = Box(50, 50);
    }

    // The lock of level n at (0, -145.5); its key is the level's last piece.
    void Lock(int n)
    {
        Rigidbody2D[] pieces = Level(n).GetComponentsInChildren<Rigidbody2D>();
        GameObject hard = new GameObject("Hard1", typeof(SpriteRenderer), typeof(Hard1));
        hard.transform.position = new Vector3(0, -145.5f, 0);
        hard.transform.parent = Level(n).transform;
        hard.GetComponent<Hard1>().key = pieces[pieces.Length - 1].gameObject;
    }

    static Vector2[] Box(float halfWidth, float halfHeight)
    {
        return new[] { new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight), new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight) };
    }

    static T Add<T>(string name, params Type[] types) where T : Component
    {
        List<Type> all = new List<Type>(types);
        if (!all.Contains(typeof(T)))
        {
            all.Add(typeof(T));
        }
        return new GameObject(name, all.ToArray()).GetComponent<T>();
    }

    static T Button<T>(string name) where T : Component => Add<T>(name, typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));

    /// <summary>
    /// The scene of the editor: camera, Game with its level prefabs, the Die zone below the board,
    /// AllData, MoveSE, BgBGM, bgm, the menu with its buttons, images one and two, and a Choose
    /// button for each level that has pieces.
    /// </summary>
    void Start()
    {
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        GameObject[] prefabs = new GameObject[101];
        List<int> played = new List<int>(levels.Keys);
        played.Sort();
        for (int n = 1; n <= 100; n++)
        {
            prefabs[n] = Level(n);
            Host.Prefab(prefabs[n]);
        }
        Add<Game>("Game").levels = prefabs;
        Die die = Add<Die>("Die", typeof(PolygonCollider2D));
        die.transform.position = new Vector3(0, -2000, 0);
        die.GetComponent<PolygonCollider2D>().isTrigger = true;
        die.GetComponent<PolygonCollider2D>().points = Box(5000, 900);
        Add<AllData>("AllData");
        Add<MoveSE>("MoveSE", typeof(AudioSource));
        BgBGM bg = Add<BgBGM>("BgBGM");
        bg.bell = Add<AudioSource>("bell");
        bg.diving = Add<AudioSource>("diving");
        bg.sand = Add<AudioSource>("sand");
        bgm = Add<AudioSource>("bgm").gameObject;
        AudioSource se = Add<AudioSource>("se");
        AudioSource ice = Add<AudioSource>("ice");
        one = Button<Image>("one");
        two = Button<Image>("two");

        UI_1 ui1 = Button<UI_1>("menu");
        music = Button<UI_2>("music");
        UI_3 next = Button<UI_3>("next");
        UI_4 quit = Button<UI_4>("quit");
        ui1.ui1 = ui1.gameObject;
        ui1.ui2 = music.gameObject;
        ui1.ui3 = next.gameObject;
        ui1.ui4 = quit.gameObject;
        ui1.one = one.gameObject;
        ui1.two = two.gameObject;
        ui1.se = se;
        music.bgm = bgm;
        music.sp = new Sprite { name = "sound on" };
        music.sp2 = new Sprite { name = "sound off" };
        music.GetComponent<Image>().sprite = music.sp;
        next.ice = ice;
        quit.se = se;
        clicks["menu"] = ui1.OnClick;
        clicks["music"] = music.OnClick;
        clicks["next"] = next.OnClick;
        clicks["quit"] = quit.OnClick;
        menu = new[] { ui1.GetComponent<RectTransform>(), music.GetComponent<RectTransform>(), next.GetComponent<RectTransform>(), quit.GetComponent<RectTransform>() };

        foreach (int n in played)
        {
            Choose choose = Button<Choose>("choose " + n);
            Text label = Add<Text>("label");
            label.text = n.ToString(CultureInfo.InvariantCulture);
            label.transform.parent = choose.transform;
            choose.success = new GameObject("success");
            choose.success.transform.parent = choose.transform;
            choose.success.SetActive(false);
            choose.ice = ice;
            clicks[n.ToString(CultureInfo.InvariantCulture)] = choose.OnClick;
            marks[n] = choose.success;
        }
    }

    void Show()
    {
        Console.WriteLine("levelnum {0}, oldlevelnum {1}, load {2}, exitnum {3}", Game.levelnum, Game.oldlevelnum, Game.load, Game.exitnum);
        List<string> passed = new List<string>();
        List<string> shown = new List<string>();
        foreach (KeyValuePair<int, GameObject> mark in marks)
        {
            passed.Add(mark.Key + ":" + Game.passNum[mark.Key]);
            shown.Add(mark.Key + (mark.Value.activeSelf ? " shown" : " hidden"));
        }
        Console.WriteLine("passNum " + string.Join(" ", passed));
        foreach (GameObject go in Host.objects)
        {
            if (go.GetComponent<Rigidbody2D>() != null || go.GetComponent<Hard1>() != null)
            {
                Quaternion r = go.transform.rotation;
                float angle = (MathF.Atan2(r.z, r.w) * 360f / MathF.PI + 360f) % 360f;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.#} degrees, scale {3:0.###}", go.name, go.transform.position, angle, go.transform.localScale.x));
            }
        }
        Console.WriteLine("menu {0}, music {1}, next {2}, quit {3}", Position(menu[0]), Position(menu[1]), Position(menu[2]), Position(menu[3]));
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "image one alpha {0:0.##}, image two alpha {1:0.##}", one.canvasRenderer.GetAlpha(), two.canvasRenderer.GetAlpha()));
        Console.WriteLine("bgm {0}, music sprite {1}", bgm.activeSelf ? "on" : "off", music.GetComponent<Image>().sprite.name);
        Console.WriteLine("success " + string.Join(", ", shown));
    }

    static string Position(RectTransform r) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", r.anchoredPosition.x, r.anchoredPosition.y);
}
