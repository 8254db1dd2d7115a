// The start: builds the game's scene from its own scripts, as the Unity scene wires them (blank
// sprites stand for the art), and plays frames from key commands read one a line:
// wait N, press KEY, hold KEY[+KEY] N, type TEXT. After each it prints what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Example {
    /// <summary>
    /// Set by the Application.quitting handler that Start adds; it stops the input loop in Main and
    /// the frame loop in Frames.
    /// </summary>
    static bool quit;

    public static void Main(string[] args) {
        // The size comes from the first two arguments only when at least two are given. A single
        // argument is ignored and 1920 by 1080 is used. A non-numeric argument makes int.Parse
        // throw.
        Start(args.Length > 1 ? int.Parse(args[0]) : 1920, args.Length > 1 ? int.Parse(args[1]) : 1080);
        for (string line; !quit && (line = Console.ReadLine()) != null;) {
            // A blank line would split into no words, and Run would throw on words[0], so it is
            // skipped and prints no status line.
            if (line.Trim().Length == 0) continue;
            Run(line);
            // Once a frame has raised quit, the scene is not queried: "quit" is printed and the
            // loop ends.
            Console.WriteLine(quit ? "quit" : Status());
        }
    }

    public static void Start(int width, int height) {
        Engine.Reset();
        Screen.SetResolution(width, height, true);
        quit = false;
        // Reset clears every quitting handler, so this one must be added after it. Added before
        // Reset, it would be lost and no quit would ever reach the loop.
        Application.quitting += () => quit = true;
        Engine.AddScene("Main", BuildScene);
        // The scene must be registered first, because LoadScene looks it up by name. LoadScene
        // runs BuildScene at once, while the scripts' Start methods wait for the first frame.
        Engine.LoadScene("Main");
    }

    public static void Run(string command) {
        // Repeated spaces give no empty words. A command missing its word or its number throws,
        // and the exception ends Main.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0]) {
            case "wait": Frames(int.Parse(words[1])); break;
            // The keys are held for one frame only. The next frame, whatever command it comes
            // from, sees them released unless it holds them again.
            case "press": Frames(1, Keys(words[1])); break;
            // The keys come before the count: "hold LeftArrow+Space 30" holds both keys for 30
            // frames, half a second at 60 frames a second.
            case "hold": Frames(int.Parse(words[2]), Keys(words[1])); break;
            // Only the first word after "type" is typed; any later words are dropped.
            case "type":
                foreach (var letter in words[1]) {
                    // Enum.Parse matches KeyCode names by case, hence the upper-casing: "r"
                    // becomes R.
                    Frames(1, Keys(letter.ToString().ToUpperInvariant()));
                    // The free frame after each letter lets a doubled letter go down twice.
                    // Without it, "ee" would hold E for two frames and give only one key-down.
                    Frames(1);
                }
                break;
            default: Console.Error.WriteLine("unknown command: " + command); break;
        }
    }

    /// <summary>
    /// "LeftArrow+Space" gives { LeftArrow, Space }.
    /// </summary>
    static KeyCode[] Keys(string names) => names.Split('+').Select(Enum.Parse<KeyCode>).ToArray();

    static void Frames(int count, params KeyCode[] keys) {
        // Stops short of the count once a frame raises quit: "wait 100" with a quit asked in frame
        // 3 runs 3 frames.
        for (int i = 0; i < count && !quit; i++) Engine.Step(keys);
    }

    public static string Status() {
        // Find sees only active objects, so the Body templates under the inactive Prefabs holder
        // never match. The player shows "-" until an active object named Body exists.
        var game = GameObject.Find("System").GetComponent<GameCtrl>();
        var body = GameObject.Find("Body");
        var player = body ? FormattableString.Invariant($"{body.transform.position.x:F2},{body.transform.position.y:F2}") : "-";
        // Invariant formatting keeps a point as the decimal mark whatever the culture: a time of
        // 1.5 prints "t=1.50".
        return FormattableString.Invariant($"t={Time.time:F2} {(game.game ? "game" : "title")} life={game.life} work={Bar("Work"):F0} shop={Bar("Shop"):F0} ")
            + $"score={Label("Score")} msg=\"{Label("Message")}\" player={player} tombs={GameObject.Find("Tomb").transform.childCount}";
    }

    static float Bar(string name) => GameObject.Find(name).GetComponent<Slider>().value;
    static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0) {
        var go = new GameObject(name);
        // Parenting comes before the position, and SetParent keeps the world placement, so x and y
        // are world coordinates. WorkCheck lands at (-7, -4) wherever Background sits.
        if (parent) go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y);
        return go;
    }

    // Missing art: a blank sprite of this size in world units.
    static Sprite Blank(string name, float width, float height) {
        // At 100 pixels per unit, an 8 by 2 sprite is an 800 by 200 texture pivoted at its centre.
        // Sizes are truncated to whole pixels.
        var sprite = Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    static SpriteRenderer Art(GameObject go, Sprite sprite) {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        return renderer;
    }

    /// <summary>
    /// Mono at 44100 samples a second: 0.2 seconds is 8820 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    // A private field that Unity would fill from the scene.
    static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static void BuildScene() {
        var blank = new Texture2D(1, 1);
        var view = Make("Main Camera");
        view.AddComponent<Camera>().orthographicSize = 6;
        var shake = view.AddComponent<CamShake>();
        view.AddComponent<CamRECT>();
        view.AddComponent<FrameSET>();
        view.AddComponent<CamCTRL>();
        view.AddComponent<Pause>();
        // One 1 by 1 texture serves as every lookup texture the camera effects take.
        view.AddComponent<Chromatic>().LookupTexture = blank;
        var dither = view.AddComponent<Dithering>();
        dither.ditherTex = dither.rampTex = blank;
        view.AddComponent<Doodle>();
        view.AddComponent<Glitch>();
        view.AddComponent<Outline>();
        view.AddComponent<Scanlines>().scanlineTex = blank;
        view.AddComponent<WaterFX>();

        var background = Make("Background");
        var bg = background.AddComponent<BgCTRL>();
        bg.bgSprite = Art(Make("BgSprite", background.transform), Blank("Background", 24, 12)).transform;
        bg.bgSprite.rotation = Quaternion.Euler(0, 0, 180);
        bg.bgDay = Make("BgDay", background.transform).transform;
        bg.workCheck = Make("WorkCheck", background.transform, -7, -4).transform;
        bg.shopCheck = Make("ShopCheck", background.transform, 7, -4).transform;
        // Layer 8 is the layer Player puts each worker body on, so this mask selects those bodies.
        // whatIsNothing is the empty mask.
        bg.whatIsPlayer = 1 << 8;
        bg.whatIsNothing = 0;
        bg.dither = dither;
        bg.camShake = shake;

        // The ground's top edge is at y = -5 (centre -5.5, height 1). The platform spans x from -3
        // to 3 around y = -2.
        Make("Ground", null, 0, -5.5f).AddComponent<BoxCollider2D>().size = new Vector2(30, 1);
        var platform = Make("Platform", null, 0, -2);
        platform.AddComponent<BoxCollider2D>().size = new Vector2(6, 0.5f);
        platform.AddComponent<PlatformEffector2D>();

        var system = Make("System");
        var game = system.AddComponent<GameCtrl>();
        // The frame loop runs only behaviours whose on flag is set. So GameCtrl gets no Start or
        // Update until some script enables it again, and the same holds for UiCtrl below.
        game.enabled = false;
        // Single lower-case letters, the form in which Input.inputString reports letter keys.
        system.AddComponent<SaveLoad>().resetPassword = new[] { "r", "e", "s", "e", "t" };
        game.audioSource = system.AddComponent<AudioSource>();
        game.audioSource.clip = Clip("title song", 60);
        game.completeSong = Clip("complete song", 60);
        game.pushSound = Clip("push", 0.2f);
        var parts = system.transform;
        game.title = Art(Make("Title", parts, 0, 3), Blank("Title", 8, 2));
        game.titleSprite = Blank("Complete title", 8, 2);
        // Starts with no sprite; Logo is given this renderer and the Build sprite below.
        var build = Art(Make("Build", parts, 0, 1), null);
        game.pole = Make("Pole", parts, 0, 3);
        // Starts inactive, so Find does not see it.
        game.pole.SetActive(false);
        game.barTitle = Make("BarTitle", parts);
        game.barGame = Make("BarGame", parts);
        game.workKey = Art(Make("WorkKey", parts, -7, -1), null);
        game.workKeySprite = new[] { Blank("Work key", 1, 1), Blank("Work key pressed", 1, 1) };
        game.shopKey = Art(Make("ShopKey", parts, 7, -1), null);
        game.shopKeySprite = new[] { Blank("Shop key", 1, 1), Blank("Shop key pressed", 1, 1) };
        game.markerMin = Art(Make("MarkerMin", parts, -7, 1), null);
        game.markerMax = Art(Make("MarkerMax", parts, -7, 1), null);
        game.markerSprite = Blank("Marker", 0.2f, 0.5f);
        game.markerBorder = Make("MarkerBorder", parts, -7, 1).AddComponent<Image>();
        game.markerBorder.sprite = Blank("Marker border", 10, 0.5f);
        game.bgCtrl = bg;
        // GameCtrl and BgCtrl each hold a reference to the other.
        bg.gameCtrl = game;

        var canvas = Make("UI");
        var ui = canvas.AddComponent<UiCtrl>();
        ui.enabled = false;
        // Status finds these objects by their names, Work, Shop, Score and Message, so renaming
        // any of them breaks Status.
        ui.life = Make("Life", canvas.transform).AddComponent<Slider>();
        ui.work = Make("Work", canvas.transform).AddComponent<Slider>();
        ui.shop = Make("Shop", canvas.transform).AddComponent<Slider>();
        ui.scoreText = Make("Score", canvas.transform).AddComponent<Text>();
        ui.messageText = Make("Message", canvas.transform).AddComponent<Text>();
        ui.titleMsg = new[] { "PRESS SPACE", "TO GO TO WORK" };
        ui.gameMsg = new[] { "WORK ON THE LEFT", "SELL ON THE RIGHT" };
        ui.chainMsg = new[] { "THE CHAIN PULLS" };
        ui.endMsg = new[] { "FREE AT LAST", "THE END" };
        game.uiCtrl = ui;

        var prefabs = Make("Prefabs");
        // Kept inactive so the templates under it stay inactive in the hierarchy: their scripts
        // get no OnEnable, Start or Update. Instantiate copies them as roots, so a copy is active.
        prefabs.SetActive(false);
        game.character = Make("Character").AddComponent<Character>();
        game.character.playerChain = Player(prefabs.transform, "PlayerChain", true);
        game.character.playerBody = Player(prefabs.transform, "PlayerBody", false);
        game.tomb = Make("Tomb").AddComponent<Tomb>();
        game.tomb.tombPrefab = Art(Make("Tombstone", prefabs.transform, 0, -4.5f), Blank("Tomb", 1, 1)).gameObject;

        var letter = Make("Letter", Make("Logo").transform, 0, 3);
        letter.AddComponent<Rigidbody2D>();
        letter.AddComponent<HingeJoint2D>();
        Art(letter, Blank("Logo", 6, 2));
        var logo = letter.AddComponent<Logo>();
        logo.gameCtrl = game;
        logo.bgCtrl = bg;
        logo.pole = game.pole;
        logo.build = build;
        logo.buildSprite = Blank("Build", 4, 1);
        logo.title = game.title;
        logo.titleSprite = game.titleSprite;
    }

    // The worker prefab: child 0 "Body", and with the chain a "Link" and its "Origin".
    static GameObject Player(Transform holder, string name, bool chained) {
        var root = Make(name, holder);
        // Making Body first puts it at child index 0. It sits at world y = -0.75.
        var body = Make("Body", root.transform, 0, -0.75f);
        // Layer 8 matches BgCtrl's whatIsPlayer mask, 1 << 8.
        body.layer = 8;
        var player = body.AddComponent<PlayerCTRL>();
        body.AddComponent<Rigidbody2D>().gravityScale = 8;
        body.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        Art(body, Blank("Worker", 1, 2));
        body.AddComponent<Animator>();
        // Fills the private animclip field with three controllers named Idle, Move and Jump, in
        // that order.
        Serialized(player, "animclip", new[] { "Idle", "Move", "Jump" }.Select(n => new RuntimeAnimatorController { name = n }).ToArray());
        if (chained) {
            var link = Make("Link", root.transform, 0, 5);
            link.AddComponent<Chain>();
            var linkBody = link.AddComponent<Rigidbody2D>();
            linkBody.mass = 0.002f;
            player.chainRoot = link.AddComponent<HingeJoint2D>();
            Art(link, Blank("Link", 0.25f, 1));
            // The body hangs from the link's rigidbody, while the link's own hinge is handed to
            // the player as chainRoot.
            body.AddComponent<HingeJoint2D>().connectedBody = linkBody;
            // Origin sits one unit above the link, at y = 6.
            player.chainOrigin = Make("Origin", root.transform, 0, 6);
        }
        return root;
    }
}
