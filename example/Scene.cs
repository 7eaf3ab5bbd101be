// The example host's scene: built in code with the objects, names and components that the
// scripts in src/ look up, blank placeholder sprites named after their role, and the player's
// typed commands turned into the taps and keys the scripts take.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in code, so that each object, name and component the scripts in src/ look
/// up exists, and then drives those scripts from text. The constructor makes objects through Child,
/// Ui, Label and Effect, attaches the controller scripts and fills MainController's sprite lists
/// and templates. Command checks which screens are up when it is called, turns a word into the
/// controller call a tap or key would make, and runs one 1/30 second frame when the command
/// applied. Show reads the same objects back as lines of text. stickDown carries the joystick's
/// pressed state from one command to the next.
/// </summary>
public class Scene
{
    public GameObject mainCamera, canvas, cabin, ads;
    public MainController main;
    public ScreenController screens;
    public TutorialController tutorial;
    public VirtualJoystick joystick;
    /// <summary>
    /// True after a stick command has pressed the joystick, so the next stick command sends a drag
    /// instead of a fresh press; stick up clears it.
    /// </summary>
    private bool stickDown;

    public Scene()
    {
        Engine.Load();
        // Templates hang under this inactive parent, so they are not active in the hierarchy; the
        // stub Rigidbody, for one, skips moving such objects.
        GameObject prefabs = new GameObject { name = "prefabs" };
        prefabs.SetActive(false);
        mainCamera = new GameObject { name = "Main Camera" };
        mainCamera.transform.position = new Vector3(0, 10, 0);
        GameObject controller = Child("controller", mainCamera);
        // The Camera sits on this child, and the stub's ScreenToWorldPoint starts from this
        // transform's position, so it is moved to the camera's point.
        controller.transform.position = mainCamera.transform.position;
        controller.AddComponent<Camera>();
        canvas = Ui("canvas", null, 0, 0, 1, 1);

        // The screen fields are filled right after the component is added; each of them is a
        // GameObject the other scripts toggle with SetActive.
        screens = controller.AddComponent<ScreenController>();
        screens.startScreen = Ui("start_screen", canvas, 0, 0, 1, 1);
        GameObject best = Ui("bestresult", screens.startScreen, 0.45f, 0.625f, 0.55f, 0.75f);
        best.AddComponent<Text>();
        best.AddComponent<FontFitter>();
        Label("bestresult_text", screens.startScreen, "Best result");
        GameObject title = Ui("title", screens.startScreen, 0.3f, 0.8f, 0.7f, 0.95f);
        title.AddComponent<Image>().sprite = Blank("title");
        // The title_ru blank is the alternative sprite; Show prints the title's sprite name, which
        // tells which of the two is up.
        title.AddComponent<ImageLocalizer>().russian = Blank("title_ru");
        screens.soundMenu = Ui("sound_menu", canvas, 0, 0, 1, 1);
        screens.soundMenu.SetActive(false);
        Ui("music_state", screens.soundMenu, 0.4f, 0.5f, 0.6f, 0.6f).AddComponent<Image>();
        Label("more_text", screens.soundMenu, "Learn to drive any vehicle!");
        // A plain object, not a UI rect: it holds the light and the road.
        screens.gameScreen = Child("game_screen", null);
        Child("Light", screens.gameScreen).transform.rotation = Quaternion.Euler(20, 0, 0);
        GameObject road = Child("road", screens.gameScreen);
        road.AddComponent<SpriteRenderer>().sprite = Blank("road");
        road.transform.rotation = Quaternion.Euler(90, 0, 0);
        road.AddComponent<RepeatImage>();
        screens.endGame = Ui("end_game", canvas, 0, 0, 1, 1);
        screens.endGame.SetActive(false);
        Label("share_result", screens.endGame, "0");
        Ui("continue", screens.endGame, 0.4f, 0.2f, 0.6f, 0.3f).AddComponent<Image>();
        cabin = Ui("cabin", canvas, 0, 0, 1, 1);
        // Each cabin part gets an Image whose blank sprite carries the part's own name, so Show
        // prints that name until a script swaps the sprite.
        foreach (string name in new[] { "speedometer_arrow", "farup_arrow", "fuel_lamp", "bullet_lamp", "engineoff",
            "fuel_level", "light", "left_lever", "right_lever", "target_circle", "fuel", "cabin_back2" })
            Ui(name, cabin, 0.1f, 0.1f, 0.2f, 0.2f).AddComponent<Image>().sprite = Blank(name);
        Label("farup_text", cabin, "0");
        Label("targets_count", cabin, "0");
        Label("bullets_count", cabin, "5");
        Label("target_text", cabin, "2.00");
        GameObject radar = Ui("radar", cabin, 0.8f, 0.7f, 0.95f, 0.95f);
        Ui("radar_points", radar, 0, 0, 1, 1);
        Ui("barrel", cabin, 0.45f, 0, 0.55f, 0.2f).AddComponent<Image>().sprite = Blank("barrel");
        Ui("barrel_temp", cabin, 0.45f, 0.2f, 0.55f, 0.3f);
        Ui("target", cabin, 0.45f, 0.45f, 0.55f, 0.55f).AddComponent<Image>().sprite = Blank("target");
        GameObject back = Ui("backImg", cabin, 0.8f, 0.05f, 0.95f, 0.3f);
        back.AddComponent<Image>();
        joystick = back.AddComponent<VirtualJoystick>();
        screens.tutorialMenu = Ui("tutorial_menu", canvas, 0, 0, 1, 1);
        screens.tutorialMenu.SetActive(false);
        screens.tutorialMenu.AddComponent<Button>();
        Label("tutor_text", screens.tutorialMenu, "");

        ads = Child("ads", null);
        ads.AddComponent<AdmobController>();
        ads.AddComponent<ShowUnityAd>();
        ads.AddComponent<AndroidExtras>();
        // TutorialController's Awake fetches LanguageController from this same object to build its
        // hint texts, so that component is added before it.
        controller.AddComponent<LanguageController>();
        tutorial = controller.AddComponent<TutorialController>();
        main = controller.AddComponent<MainController>();
        // Eight gauge sprites; their list index is their place in this call.
        main.fuelLevel = Sprites("fuel0", "fuel1", "fuel2", "fuel3", "fuel4", "fuel5", "fuel6", "fuel7");
        main.objects = Sprites("tree", "house", "rock");
        main.targets = Sprites("target_tank", "target_truck", "target_tower", "target_car", "target_plane");
        main.points = Sprites("point_target", "point_box", "point_barrel");
        main.soundS = Sprites("sound_off", "sound_on");
        main.farUp = Blank("far_up");
        main.farDown = Blank("far_down");
        main.cabinLightOn = Blank("light_on");
        main.cabinLightOff = Blank("light_off");
        main.engineStartOn = Blank("engine_on");
        main.engineStartOff = Blank("engine_off");
        Find(cabin, "engineoff").GetComponent<Image>().sprite = main.engineStartOff;
        Find(cabin, "light").GetComponent<Image>().sprite = main.cabinLightOff;
        // The gauge starts on index 7, the last of the eight, and the engine and light parts start
        // on their off sprites.
        Find(cabin, "fuel_level").GetComponent<Image>().sprite = main.fuelLevel[7];
        main.audioSources = Child("audio", null);
        // Nine sources; Show pairs them by index with its nine sound names, so this count and
        // order must match that list.
        for (int i = 0; i < 9; i++) main.audioSources.AddComponent<AudioSource>();
        main.terrainGen = Child("terrain", null);
        GameObject tile = Child("terrain_tile", prefabs);
        tile.AddComponent<MeshRenderer>();
        // A MeshRenderer is a unit cube in the stub, so this scale makes one tile span 500 by 500,
        // equal to TerrainGenerator's default tileSize.
        tile.transform.localScale = new Vector3(500, 1, 500);
        main.terrainGen.AddComponent<TerrainGenerator>().terrain = tile;
        main.newTarget = Child("new_target", prefabs);
        main.newTarget.tag = "target";
        main.newTarget.AddComponent<SpriteRenderer>();
        main.newPoint = Ui("new_point", prefabs, 0.5f, 0.5f, 0.5f, 0.5f);
        main.newPoint.AddComponent<Image>();
        main.newBarrel = Child("new_barrel", prefabs);
        main.newBarrel.AddComponent<MeshRenderer>();
        main.newBox = Child("new_box", prefabs);
        main.newBox.AddComponent<MeshRenderer>();
        main.newObject = Child("new_object", prefabs);
        main.newObject.AddComponent<SpriteRenderer>();
        GameObject explosion = Effect("explosion", prefabs);
        explosion.AddComponent<AudioSource>();
        explosion.AddComponent<MeshRenderer>();
        main.fire = Effect("fire", prefabs);
        main.newBullet = Child("new_bullet", prefabs);
        main.newBullet.AddComponent<MeshRenderer>();
        main.newBullet.AddComponent<Rigidbody>();
        // The bullet template has a stub Rigidbody, which moves it each frame and sends
        // OnCollisionEnter on a hit, and it carries the explosion effect template.
        main.newBullet.AddComponent<Bullet>().explosion = explosion;
        main.advText = Label("see_also_text", screens.startScreen, "");
        main.advImg = Ui("see_also_img", screens.startScreen, 0.8f, 0.1f, 0.95f, 0.3f).AddComponent<Image>();
    }

    /// <summary>
    /// Every placeholder is a 100 by 100 texture; the stub's Sprite.Create copies the texture name
    /// into the sprite, so the sprite answers to name, and a SpriteRenderer draws it as one unit
    /// square.
    /// </summary>
    public static Sprite Blank(string name)
    {
        return Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
    }

    static List<Sprite> Sprites(params string[] names)
    {
        return names.Select(Blank).ToList();
    }

    /// <summary>
    /// A null parent leaves the object at the root.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject { name = name };
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Effect(string name, GameObject parent)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<ParticleSystemAutoDestroy>();
        return go;
    }

    /// <summary>A UI object anchored to a share of its parent, placed at its centre in screen pixels.</summary>
    static GameObject Ui(string name, GameObject parent, float x0, float y0, float x1, float y1)
    {
        GameObject go = Child(name, parent);
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.anchorMin = new Vector2(x0, y0);
        rect.anchorMax = new Vector2(x1, y1);
        // With a zero sizeDelta the rect's size comes from the anchors alone.
        rect.sizeDelta = new Vector2(0, 0);
        // The centre uses whole-screen fractions whatever the parent is; for bestresult, (0.45 +
        // 0.55) / 2 * 1920 = 960 and (0.625 + 0.75) / 2 * 1080 = 742.5.
        rect.position = new Vector3((x0 + x1) / 2 * Screen.width, (y0 + y1) / 2 * Screen.height, 0);
        return go;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        // Every label gets the same anchor box, so labels are told apart by name, not by place.
        Text label = Ui(name, parent, 0.4f, 0.4f, 0.6f, 0.45f).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public void Frame()
    {
        // A fixed step of 1/30 second, whatever the real time taken.
        Engine.Frame(1f / 30);
    }

    public void Wait(float seconds)
    {
        // The count is rounded: wait 2.5 gives 75 frames and wait 0.01 gives none; a quit stops
        // the loop early.
        for (int i = 0; i < Math.Round(seconds * 30) && !Engine.quit; i++) Frame();
    }

    GameObject Find(GameObject parent, string name)
    {
        return SFun.getChildGameObject(parent, name);
    }

    /// <summary>
    /// Does what a tap on the named button or a key would do, then runs a frame. Returns a line
    /// to print, or null.
    /// </summary>
    public string Command(string line)
    {
        // Empty entries are dropped, so extra spaces between words are harmless.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The screen states are read before the command acts, so each check sees the screens as
        // they were when the line came in.
        bool start = screens.startScreen.activeSelf, sound = screens.soundMenu.activeSelf;
        // The hint overlay does not count here, so play commands still work while a hint is shown.
        bool playing = !start && !sound && !screens.endGame.activeSelf;
        bool done = false;
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "": return null;
                case "show": return Show();
                case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return null;
                // Each case assigns done in its condition, so a command that does not fit the
                // current screen leaves done false and is answered with No.
                case "play": if (done = start) { screens.startScreen.SetActive(false); main.StartGame(); } break;
                case "engine": if (done = playing) main.engineOffClick(); break;
                case "left":
                case "right":
                    if (done = playing && (w[1] == "down" || w[1] == "up"))
                    {
                        if (w[0] == "left") { if (w[1] == "down") main.leftCatClickDown(); else main.leftCatClickUp(); }
                        else if (w[1] == "down") main.rightCatClickDown(); else main.rightCatClickUp();
                    }
                    break;
                case "key":
                    // The key command works on any screen; a name outside KeyCode makes Enum.Parse
                    // throw ArgumentException, which the catch below turns into No.
                    KeyCode key = Enum.Parse<KeyCode>(w[1]);
                    if (w[2] == "down") Engine.Hold(key); else if (w[2] == "up") Engine.Release(key); else return No(line);
                    done = true;
                    break;
                case "stick":
                    if (!(done = playing)) break;
                    if (w[1] == "up") { joystick.OnPointerUp(new PointerEventData()); stickDown = false; break; }
                    RectTransform back = joystick.GetComponent<RectTransform>();
                    PointerEventData drag = new PointerEventData
                    {
                        position = (Vector2)back.position + new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture) * back.rect.width / 2,
                            float.Parse(w[2], CultureInfo.InvariantCulture) * back.rect.height / 2)
                    };
                    if (stickDown) joystick.OnDrag(drag); else joystick.OnPointerDown(drag);
                    stickDown = true;
                    break;
                case "fire": if (done = playing) main.fireClick(); break;
                case "beep": if (done = playing) main.beepButton(); break;
                case "light": if (done = playing) main.lightButton(); break;
                // The sound menu can be opened from any screen, including during play, as long as
                // it is not already open.
                case "settings": if (done = !sound) screens.soundMenu.SetActive(true); break;
                case "sound": if (done = sound) main.EnableSound(); break;
                case "close": if (done = sound) screens.CloseSoundMenu(); break;
                case "tap":
                    // Only hints whose Button TutorialController left enabled close by a tap; the
                    // others wait for an action.
                    if (done = screens.tutorialMenu.activeSelf && screens.tutorialMenu.GetComponent<Button>().enabled) tutorial.closeTutor();
                    break;
                case "continue":
                    if (done = screens.endGame.activeSelf && Find(screens.endGame, "continue").activeSelf) main.ShowContinueVideoAd();
                    break;
                case "back": if (done = !start) main.Back(); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            return No(line);
        }
        // An unknown first word matches no case and also ends here.
        if (!done) return No(line);
        // A frame runs only after a command applied, so the scripts react to it at once.
        Frame();
        return null;
    }

    static string No(string line)
    {
        return "cannot do \"" + line + "\" now";
    }

    static string SpriteName(GameObject go)
    {
        Sprite sprite = go.GetComponent<Image>().sprite;
        return sprite == null ? "-" : sprite.name;
    }

    string TextOf(string name)
    {
        return Find(canvas, name).GetComponent<Text>().text;
    }

    /// <summary>What the screens show now.</summary>
    public string Show()
    {
        // The names and the objects are parallel arrays; "game" is always printed first, and the
        // names of the shown screens follow it.
        string[] screenNames = { "start", "sound", "end", "hint" };
        GameObject[] shown = { screens.startScreen, screens.soundMenu, screens.endGame, screens.tutorialMenu };
        string[] soundNames = { "beep", "bullet", "click", "end", "engine", "explosion", "fuel", "run", "target" };
        // GetComponents returns the nine sources in the order they were added, which is the order
        // of soundNames.
        AudioSource[] sources = main.audioSources.GetComponents<AudioSource>();
        Transform cam = mainCamera.transform;
        float arrow = Find(cabin, "speedometer_arrow").transform.rotation.eulerAngles.z;
        return string.Join(Environment.NewLine,
            "screens: game" + string.Concat(screenNames.Where((n, i) => shown[i].activeSelf).Select(n => " " + n))
                + (Find(screens.endGame, "continue").activeSelf && screens.endGame.activeSelf ? " (continue offered)" : ""),
            "best: " + TextOf("bestresult") + "  score: " + TextOf("targets_count") + "  ammo: " + TextOf("bullets_count")
                + "  result: " + TextOf("share_result"),
            "fuel: " + MainController.allFuel.ToString("0.0", CultureInfo.InvariantCulture) + "  gauge: " + SpriteName(Find(cabin, "fuel_level"))
                + "  fuel lamp: " + (Find(cabin, "fuel_lamp").activeSelf ? "on" : "off")
                + "  ammo lamp: " + (Find(cabin, "bullet_lamp").activeSelf ? "on" : "off"),
            "speed: " + ((360 - arrow) % 360 / 2.2f).ToString("0.0", CultureInfo.InvariantCulture) + "  position: " + cam.position
                + "  heading: " + cam.rotation.eulerAngles.y.ToString("0.0", CultureInfo.InvariantCulture),
            "first target: " + TextOf("farup_text") + " away, arrow "
                + Find(cabin, "farup_arrow").transform.rotation.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture)
                + "  radar dots: " + Find(cabin, "radar_points").transform.GetComponentsInChildren<Image>(false).Length,
            "reload: " + TextOf("target_text") + "  sight: " + Find(cabin, "target").transform.position,
            "hint: " + (screens.tutorialMenu.activeSelf ? TextOf("tutor_text") : "-"),
            "engine: " + SpriteName(Find(cabin, "engineoff")) + "  light: " + SpriteName(Find(cabin, "light"))
                + "  sound: " + SpriteName(Find(screens.soundMenu, "music_state")) + "  playing:"
                + string.Concat(soundNames.Where((n, i) => sources[i].isPlaying).Select(n => " " + n)),
            "see also: " + main.advText.text + "  labels: " + TextOf("bestresult_text") + " / " + TextOf("more_text")
                + "  title: " + SpriteName(Find(screens.startScreen, "title")));
    }
}
