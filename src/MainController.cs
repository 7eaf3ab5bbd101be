/*
 * Runs the tank game: it reads driving, aiming and firing input, moves the camera as the tank, and
 * keeps the cabin UI (speedometer, fuel gauge, lamps, radar, counters) in step with game state.
 * StartGame spawns targets, ammo boxes, fuel barrels and background sprites around the camera.
 * Update runs moveTank, rotateArrows, moveBarrelTarget, checkTarget and checkLamps in that order
 * each frame, and these share the static fuel, ammo and score values. The lists for targets,
 * boxes, barrels and radar points are indexed in step with each other. Reset, called through Back,
 * destroys every spawned object and restores the starting values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using Wazzapps;

//управление выводом данных на ui экран - бинд объектов, вывод текста, спрайтов и тд.
public class MainController : MonoBehaviour {
    /// <summary>
    /// Shared game-wide fuel. checkLamps burns one unit per second of engine time, each barrel
    /// pickup adds 60, and Reset sets it back to 100, not 200.
    /// </summary>
    public static float allFuel = 200.0f;//количество топлива из бочек
    /// <summary>
    /// Shared ammo count. fireClick spends one per shot, each box pickup adds 10, and Reset
    /// restores 5.
    /// </summary>
    public static int bulletCount = 5;//количество снарядов

    /// <summary>
    /// Indexed 0 to 7 by checkLamps, so the list needs at least eight sprites, from nearly empty up
    /// to full.
    /// </summary>
    public List<Sprite> fuelLevel = new List<Sprite>();
    public List<Sprite> objects = new List<Sprite>();
    public List<Sprite> targets = new List<Sprite>();
    /// <summary>
    /// Radar point sprites: index 0 marks targets, 1 marks boxes and 2 marks barrels, so at least
    /// three are needed.
    /// </summary>
    public List<Sprite> points = new List<Sprite>();
    /// <summary>
    /// Index 1 is shown while sound is on and index 0 while it is muted.
    /// </summary>
    public List<Sprite> soundS = new List<Sprite>();

    public WazzappsAds wazzapsAds;

    public GameObject audioSources;//объект со всеми звуками
    public GameObject ads;//класс реклмы

    public GameObject terrainGen;//объект со всеми террайнами c дорогой

    public GameObject newTarget;//мишень
    public GameObject newPoint;//точка
    public GameObject newBarrel;//бочка
    public GameObject newBox;//коробка снарядов

    public GameObject newBullet;//снаряд

    public GameObject newObject;//фоновые объекты
    public GameObject fire;//анимация огня

    /// <summary>
    /// Static, so other components can read it. Speed, rotation and fuel burn only happen while it
    /// is false.
    /// </summary>
    public static bool engineOff = true;//выключен ли двигатель
    public bool testMode;

    public int countTargets;//предыдущий рекорд уничтоженных мишеней
    public float testSpeed = 10.0f;//тест
    public float testLevel = 100.0f;//тест
    public float forceBullet = 50.0f;//сила снаряда
    /// <summary>
    /// Pickup distance in world units: the camera has to come within this range of a box or barrel
    /// in checkTarget.
    /// </summary>
    public float areaConst = 20.0f;//приближение к целям
    public float speedConst = 0.5f;//мгновенное ускорение
    /// <summary>
    /// Spawn offsets are drawn from -positionLimit to positionLimit on x and z, and setPoint uses
    /// the same value as the radar's full-scale range.
    /// </summary>
    public int positionLimit = 1000;//позиция коробок
    /// <summary>
    /// Offsets smaller than this in size are pushed out to plus or minus this value, so nothing
    /// spawns right on top of the camera.
    /// </summary>
    public int positionMinLimit = 200;//минимальная позиция коробок
    /// <summary>
    /// StartGame calls addTarget, addBox and addBarrel this many times each. With 5, the parallel
    /// lists hold 15 entries each.
    /// </summary>
    public int startTargetCount = 5;//стартовое колво мишеней, коробок и бочек
    public float speedLevel = 15.0f;//высокая скорость танка

    public Color greenColor;//зеленый цвет  

    public float targetConstX = 45.0f;//области приближения
    public float targetConstY = 3.0f;//области приближения
    /// <summary>
    /// Given as a fraction of screen width. Start multiplies it by Screen.width once, so from then
    /// on it is in pixels.
    /// </summary>
    public float leftRightLimit = 0.25f;//границы ограничения танка по тапу слева и справа
    public float topBottomLimit = 0.1f;//границы ограничения танка по тапу снизу и сверху
    /// <summary>
    /// Also a screen fraction that Start turns into pixels. It scales the joystick value into
    /// pixels of aim movement per frame.
    /// </summary>
    public float moveLimitW = 0.001f;//чувствительноть джостика кординаты
    public float moveLimitH = 0.001f;//чувствительноть джостика высота

    public Sprite farUp, farDown;//спрайты для стрелки точек внизу экрана

    /// <summary>
    /// Cooldown flag for the horn. BeepWait sets it back to true 2 seconds after each beep.
    /// </summary>
    private bool startBeep = true;//можно ли бибикать
    /// <summary>
    /// Reload flag. fireClick clears it, and Update sets it again once targetCircle has filled back
    /// to 1.
    /// </summary>
    private bool startBullet = true;//можно ли стрелять

    public Sprite cabinLightOn, cabinLightOff;//спрайты включения и выключения света
    public Sprite engineStartOn, engineStartOff;//спрайты включения и выключения двигателя

    private Vector3 camStartPosition;//стартовая позиция камеры
    private Vector3 barrelStartPosition;//стартовая позиция бочки
    private Vector3 barrelTempStartPosition;//стартовая позиция дула
    private Vector3 targetStartPosition;//стартовая позиция таргета

    private List<GameObject> allBlocks = new List<GameObject>();//все фоновые объекты
    /// <summary>
    /// allTargets, allBoxes, allBarrels and allPoints always grow together. Each add method appends
    /// its object to its own list and null to the other two, so index i of allPoints is the radar
    /// dot for whichever of the three lists holds a non-null object at i.
    /// </summary>
    private List<GameObject> allTargets = new List<GameObject>();//все мишени
    private List<GameObject> allPoints = new List<GameObject>();//все точки
    private List<GameObject> allBullets = new List<GameObject>();//все снаряды
    /// <summary>
    /// Parallel to allBullets: entry i is the direction along which checkTarget pushes bullet i
    /// every frame.
    /// </summary>
    private List<Vector3> allBulletsTargetPos = new List<Vector3>();//все позиции снарядов
    private List<GameObject> allBarrels = new List<GameObject>();//все бочки
    private List<GameObject> allBoxes = new List<GameObject>();//все коробки со снарядами

    /// <summary>
    /// Static flag set by looseGame. Once set, checkLamps stops burning fuel until Reset clears it.
    /// </summary>
    public static bool endGame = false;//закончена ли игра
    private bool leftLever = false;//нажаты ли левые гусеницы
    private bool rightLever = false;//нажаты ли правые гусеницы
    private bool stopMotion = false;//остановить ли камеру
    private bool startRepeat = true;//можно ли мишени менять позиции

    public AudioSource beepS;//источник звука
    public AudioSource bulletS;//источник звука
    public AudioSource clickS;//источник звука
    public AudioSource endS;//источник звука
    public AudioSource engineS;//источник звука
    public AudioSource explosionS;//источник звука
    public AudioSource fuelS;//источник звука
    public AudioSource runS;//источник звука
    public AudioSource targetS;//источник звука

    /// <summary>
    /// Static score counter. checkTarget compares it with countOldRecord each frame to notice a
    /// hit.
    /// </summary>
    public static int countRecord;//колво мишеней

    /// <summary>
    /// Last score that checkTarget has handled. Any gap between it and countRecord triggers a radar
    /// dot removal and a new target.
    /// </summary>
    private int countOldRecord;//предыдущее колво мишеней
    private VirtualJoystick virtualJoystick;//класс джойстика
    /// <summary>
    /// Forward speed in world units per second. moveTank changes it by a fixed step per frame, and
    /// rotateArrows turns the speedometer needle from it.
    /// </summary>
    private float speedCamera;//скорость передвижения
    private Vector3 oldTargetPos;//старая позиция таргета
    private Vector3 oldCamPos;//старая позиция камеры

    //обзор наводки экран транспортного средства
    private GameObject mainCam;//камера
    private GameObject speedArrow;//стрелка скорости
    private GameObject farText;//дистанция до таргета
    private GameObject targetsCount;//колво мишмений
    private GameObject farArrow;//стрелка направления
    private GameObject bulletsCount;//колво снарядов
    private GameObject fuelLamp;//лампа топлива
    private GameObject fuelLvl;//полоска топлива
    private GameObject bulletLamp;//лампа снарядов
    private GameObject radar;//радар
    private GameObject radar_points;//спрайты радара
    private GameObject engine;//двигатель
    private GameObject cabinLight;//лампа
    private GameObject cabinLeverLeft;//левый катерок
    private GameObject cabinLeverRight;//правый катерок
    private GameObject barrel;//бочка
    private GameObject target;//мишень
    private GameObject barrelTemp;//боковой индикатор болчки
    private GameObject targetCircle;//круг модздроения
    private GameObject lightB;//свет
    /// <summary>
    /// Aim offset scaled to about -1..1 on each axis, written by moveBarrelTarget.
    /// </summary>
    private Vector3 barrelGlobalPos;
    /// <summary>
    /// Index into allPoints of the radar dot that checkTarget destroys when the score changes.
    /// </summary>
    public static int destroyedObject;//удаленный объект
    public ShowUnityAd uAds;

    public Text advText;
    public Image advImg;
    public static bool buttonLoaded;
    /// <summary>
    /// Handle to the running runWait coroutine, so that Reset can stop a pending switch to the
    /// running sound.
    /// </summary>
    private IEnumerator runWaitCor;


	// Use this for initialization
	void Start () {

        // The handler is registered before LoadButton is called, so a load that finishes right
        // away still reaches WazzapsAds_ButtonLoaded.
        WazzappsAds.ButtonLoaded += WazzapsAds_ButtonLoaded;
        WazzappsAds.LoadButton();
        ads = FindObjectOfType<AdmobController>().gameObject;
        ads.GetComponent<AdmobController>().Init(true);
        // Every lookup below depends on a scene object with exactly this name. If one is missing,
        // Find returns null and later frames throw when they use it.
        mainCam = SFun.getParentGameObject(gameObject, 0);//main camera
        speedArrow = GameObject.Find("speedometer_arrow");
        farArrow = GameObject.Find("farup_arrow");
        farText = GameObject.Find("farup_text");
        targetsCount = GameObject.Find("targets_count");
        bulletsCount = GameObject.Find("bullets_count");
        fuelLamp = GameObject.Find("fuel_lamp");
        bulletLamp = GameObject.Find("bullet_lamp");
        radar = GameObject.Find("radar");
        radar_points = GameObject.Find("radar_points");
        engine = GameObject.Find("engineoff");
        fuelLvl = GameObject.Find("fuel_level");
        cabinLight = GameObject.Find("light");
        cabinLeverLeft = GameObject.Find("left_lever");
        cabinLeverRight = GameObject.Find("right_lever");
        barrel = GameObject.Find("barrel");
        barrelTemp = GameObject.Find("barrel_temp");
        target = GameObject.Find("target");
        targetCircle = GameObject.Find("target_circle");
        virtualJoystick = GameObject.Find("backImg").GetComponent<VirtualJoystick>();
        fuelLamp.SetActive(false);
        bulletLamp.SetActive(false);
        camStartPosition = mainCam.transform.position;
        barrelStartPosition = barrel.transform.position;
        barrelTempStartPosition = barrelTemp.transform.position;
        targetStartPosition = target.transform.position;
        oldTargetPos = target.transform.position;
        oldCamPos = mainCam.transform.position;//set start position of cam
        // Shows the saved best score, which looseGame stores under "counttarget", on the start
        // screen.
        GameObject startMenu = SFun.getChildGameObject(GetComponent<ScreenController>().startScreen, "bestresult");
        startMenu.GetComponent<Text>().text = PlayerPrefs.GetInt("counttarget").ToString();
        // Turns the four limits from screen fractions into pixels. This is why Start must run only
        // once: a second pass would multiply the pixel values again.
        leftRightLimit = Screen.width * leftRightLimit;
        topBottomLimit = Screen.height * topBottomLimit;
        moveLimitW = Screen.width * moveLimitW;
        moveLimitH = Screen.height * moveLimitH;
        // The sources are mapped by position, so the object needs at least nine AudioSource
        // components in this order: beep, shot, click, end, engine start, explosion, low fuel,
        // running, aim.
        AudioSource[] sources = audioSources.GetComponents<AudioSource>();
        beepS = sources[0];
        bulletS = sources[1];
        clickS = sources[2];
        endS = sources[3];
        engineS = sources[4];
        explosionS = sources[5];
        fuelS = sources[6];
        runS = sources[7];
        targetS = sources[8];
        // Applies the saved mute state now that all nine sources are assigned.
        checkSound();
        uAds = FindObjectOfType<ShowUnityAd>();
    }



    /// <summary>
    /// Runs when the promo button content arrives. It copies its text and turns its texture into a
    /// UI sprite.
    /// </summary>
    private void WazzapsAds_ButtonLoaded()
    {
        advText.text = WazzappsAds.seeAlsoButton.Text;
        Texture2D tex = WazzappsAds.seeAlsoButton.Texture;
        // The rectangle covers the whole texture and the pivot sits at the centre, so the sprite
        // shows the full image at its natural size.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        advImg.sprite = sprite;

        buttonLoaded = true;
    }

    /// <summary>
    /// Starts the rewarded video through the ShowUnityAd component found in Start. It is offered
    /// from the end menu that looseGame sets up.
    /// </summary>
    public void ShowContinueVideoAd()
    {
        uAds.WatchVideo(0);
    }

    private void WazzappsAds_AdClosed()
    {
       
    }

    /// <summary>
    /// Spawns one target sprite at a random spot around the camera and adds a radar dot for it.
    /// Null placeholders are pushed into allBoxes and allBarrels to keep the parallel lists
    /// aligned.
    /// </summary>
    private void addTarget()
    {
        Vector3 pos = mainCam.transform.position;
        // Random.Range with int arguments excludes the upper bound, so each offset falls in
        // [-positionLimit, positionLimit).
        int x = UnityEngine.Random.Range(-positionLimit, positionLimit);
        int z = UnityEngine.Random.Range(-positionLimit, positionLimit);
        // Pushes small offsets out to the minimum ring. With the defaults, x = -50 becomes -200, x
        // = 0 or 120 becomes 200, and x = 700 stays 700.
        x = x < 0 ? Mathf.Clamp(x, -positionLimit, -positionMinLimit) : Mathf.Clamp(x, positionMinLimit, positionLimit);
        z = z < 0 ? Mathf.Clamp(z, -positionLimit, -positionMinLimit) : Mathf.Clamp(z, positionMinLimit, positionLimit);
        // Adds 10 units for each entry already in the list, which spreads out spawns that draw the
        // same offset. The third entry (Count 2) gets an extra 20 on x and z.
        pos.x += x + (allTargets.Count * 10);
        pos.z += z + (allTargets.Count * 10);
        // Picks a sprite index and a matching height. Types 0 to 4 have fixed heights, and any
        // higher index keeps the camera's y.
        int type = UnityEngine.Random.Range(0, targets.Count);
        if (type == 0)//add here other 
        {
            pos.y = 15.0f;
        } else if (type == 1)
        {
            pos.y = 7.0f;
        } else if (type == 2)
        {
            pos.y = 25.0f;
        } else if (type == 3)
        {
            pos.y = 6.0f;
        } else if (type == 4)
        {
            pos.y = 20.0f;

        }
        GameObject block = Instantiate(newTarget, pos, Quaternion.identity);
        block.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
        // Type 4 is drawn larger than the others, at scale 8 instead of 5.
        if (type == 4)
        {
            block.transform.localScale = new Vector3(8.0f, 8.0f, 8.0f);
        } else
        {
            block.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        }
        block.GetComponent<SpriteRenderer>().sprite = targets[type];
        block.name = "target" + allTargets.Count;
        block.AddComponent<BoxCollider>();
        // The added collider is enlarged tenfold on every axis, so shots count as hits well beyond
        // the visible sprite.
        block.GetComponent<BoxCollider>().size = new Vector3(block.GetComponent<BoxCollider>().size.x * 10,
            block.GetComponent<BoxCollider>().size.y * 10,
            block.GetComponent<BoxCollider>().size.z * 10);
        allTargets.Add(block);
        // The radar dot starts at the radar centre. It is sized to 3% of screen width and placed
        // first among its siblings so it draws beneath later UI.
        GameObject point = Instantiate(newPoint, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        point.transform.SetParent(radar_points.transform);
        point.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        point.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * 0.03f, Screen.width * 0.03f);
        point.GetComponent<Image>().sprite = points[0];
        point.transform.SetSiblingIndex(0);
        allPoints.Add(point);
        allBoxes.Add(null);
        allBarrels.Add(null);
    }


    /// <summary>
    /// Same placement rules as addTarget, but the barrel sits 5 units above the camera height and
    /// gets a barrel-coloured radar dot. Null placeholders go into allTargets and allBoxes.
    /// </summary>
    private void addBarrel()
    {
        Vector3 pos = mainCam.transform.position;
        int x = UnityEngine.Random.Range(-positionLimit, positionLimit);
        int z = UnityEngine.Random.Range(-positionLimit, positionLimit);
        x = x < 0 ? Mathf.Clamp(x, -positionLimit, -positionMinLimit) : Mathf.Clamp(x, positionMinLimit, positionLimit);
        z = z < 0 ? Mathf.Clamp(z, -positionLimit, -positionMinLimit) : Mathf.Clamp(z, positionMinLimit, positionLimit);
        pos.x += x + (allBarrels.Count * 10);
        pos.z += z + (allBarrels.Count * 10);
        pos.y += 5.0f;
        GameObject fuelBarrel = Instantiate(newBarrel, pos, Quaternion.identity);
        fuelBarrel.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
        fuelBarrel.transform.localScale = new Vector3(10.0f, 5.0f, 10.0f);
        fuelBarrel.name = "barrel" + allBarrels.Count;
        allBarrels.Add(fuelBarrel);
        GameObject point = Instantiate(newPoint, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        point.transform.parent = radar_points.transform;
        point.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        point.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * 0.03f, Screen.width * 0.03f);
        point.transform.SetSiblingIndex(0);
        point.GetComponent<Image>().sprite = points[2];
        allPoints.Add(point);
        allTargets.Add(null);
        allBoxes.Add(null);
    }


    /// <summary>
    /// Same placement rules as addBarrel, for an ammo box with the box dot sprite. Null
    /// placeholders go into allTargets and allBarrels.
    /// </summary>
    private void addBox()
    {
        Vector3 pos = mainCam.transform.position;
        int x = UnityEngine.Random.Range(-positionLimit, positionLimit);
        int z = UnityEngine.Random.Range(-positionLimit, positionLimit);
        x = x < 0 ? Mathf.Clamp(x, -positionLimit, -positionMinLimit) : Mathf.Clamp(x, positionMinLimit, positionLimit);
        z = z < 0 ? Mathf.Clamp(z, -positionLimit, -positionMinLimit) : Mathf.Clamp(z, positionMinLimit, positionLimit);
        pos.x += x + (allBoxes.Count * 10);
        pos.z += z + (allBoxes.Count * 10);
        pos.y += 5.0f;
        GameObject box = Instantiate(newBox, pos, Quaternion.identity);
        box.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
        box.transform.localScale = new Vector3(10.0f, 10.0f, 10.0f);
        box.name = "box" + allBoxes.Count;
        allBoxes.Add(box);
        GameObject point = Instantiate(newPoint, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
        point.transform.parent = radar_points.transform;
        point.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        point.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width * 0.03f, Screen.width * 0.03f);
        point.transform.SetSiblingIndex(0);
        point.GetComponent<Image>().sprite = points[1];
        allPoints.Add(point);
        allTargets.Add(null);
        allBarrels.Add(null);
    }

    /// <summary>
    /// Adds a scenery sprite at height 10. With start true it lands anywhere within ±5000 of the
    /// camera on x and z. Otherwise it goes just ahead: for a draw of x = 20, it moves 20 units
    /// along the camera's forward, 20 more on x, and 80 on z.
    /// </summary>
    private void addObjects(bool start)
    {
        Vector3 pos = mainCam.transform.position;
        pos.y = 10.0f;
        if (start)
        {
            int x1 = UnityEngine.Random.Range(-5000, 5000);
            int z1 = UnityEngine.Random.Range(-5000, 5000);
            pos = pos + mainCam.transform.forward;
            pos.x += x1;
            pos.z += z1;
        }
        else
        {
            int x = UnityEngine.Random.Range(-50, 50);
            pos = pos + mainCam.transform.forward * x;
            pos.x += x;
            pos.z += 80.0f;
        }
        // The random index already stays below objects.Count. If the list is empty, indexing
        // objects fails.
        int type = UnityEngine.Random.Range(0, objects.Count);
        if (type >= objects.Count)
        {
            type = objects.Count - 1;
        }
        GameObject block = Instantiate(newObject, pos, Quaternion.identity);
        block.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
        block.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        block.GetComponent<SpriteRenderer>().sprite = objects[type];
        block.name = "object" + allBlocks.Count;
        allBlocks.Add(block);
    }

    /// <summary>
    /// Each call adds one scenery sprite after the delay, then schedules itself again. It waits 0.5
    /// s while the speed is above 10 and 1 s otherwise, so it repeats until stopped.
    /// </summary>
    IEnumerator addObjectsWait(float waitTime)
    {
        Debug.Log("addBlock wait");
        yield return new WaitForSeconds(waitTime);
        addObjects(false);
        float time;
        if (speedCamera > 10.0f)
        {
            time = 0.5f;
        }
        else
        {
            time = 1.0f;
        }
        StartCoroutine(addObjectsWait(time));
    }


    /// <summary>
    /// Reads "disablesound": 0 unmutes all nine sources and shows soundS[1], and 1 mutes them all
    /// and shows soundS[0]. Any other stored value changes nothing.
    /// </summary>
    private void checkSound()
    {
        if (PlayerPrefs.GetInt("disablesound") == 0)
        {
            beepS.mute = false;
            bulletS.mute = false;
            clickS.mute = false;
            endS.mute = false;
            engineS.mute = false;
            explosionS.mute = false;
            fuelS.mute = false;
            runS.mute = false;
            targetS.mute = false;
            GameObject sound = SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "music_state");
            sound.GetComponent<Image>().sprite = soundS[1];

        }
        else if (PlayerPrefs.GetInt("disablesound") == 1)
        {
            beepS.mute = true;
            bulletS.mute = true;
            clickS.mute = true;
            endS.mute = true;
            engineS.mute = true;
            explosionS.mute = true;
            fuelS.mute = true;
            runS.mute = true;
            targetS.mute = true;
            GameObject sound = SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "music_state");
            sound.GetComponent<Image>().sprite = soundS[0];
        }
    }

    /// <summary>
    /// Flips the saved flag and re-applies it. Any value other than 0, including 1, becomes 0.
    /// </summary>
    public void EnableSound()
    {
        if (PlayerPrefs.GetInt("disablesound") == 0)
        {
            PlayerPrefs.SetInt("disablesound", 1);
        }
        else {
            PlayerPrefs.SetInt("disablesound", 0);
        }
        checkSound();
    }

    // Update is called once per frame
    void Update () {
        // Escape returns to the start screen from anywhere else, and quits the application when
        // the start screen is already showing.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!GetComponent<ScreenController>().startScreen.activeSelf)
            {
                Back();
            }
            else
            {
                Application.Quit();
            }
        }
        // The reload ring refills at 0.5 per second, so a full reload after a shot takes 2
        // seconds.
        if (targetCircle.GetComponent<Image>().fillAmount < 1.0f)
        {
            targetCircle.GetComponent<Image>().fillAmount += 0.5f * Time.deltaTime;
            // Shows the remaining reload time, rounded to two decimals. At fill 0.25 it shows (1 -
            // 0.25) × 2 = 1.5.
            float allSeconds = Mathf.Round((1.0f - targetCircle.GetComponent<Image>().fillAmount) * 100.0f) / 100.0f;
            allSeconds *= 2.0f;
            GameObject.Find("target_text").GetComponent<Text>().text = allSeconds.ToString();
        } else
        {
            startBullet = true;
            GameObject.Find("target_text").GetComponent<Text>().text = "2.00";
        }
        // The order matters: the tank moves first, then the needle, then the aim. checkTarget sees
        // the new camera position, and checkLamps burns fuel last.
        moveTank();
        rotateArrows();
        moveBarrelTarget();
        checkTarget();
        checkLamps();
        // Silences the low-fuel warning while the start screen is shown.
        if (GetComponent<ScreenController>().startScreen.activeSelf && fuelS.isPlaying)
        {
            fuelS.Stop();
        }
        // During the tutorial step that follows step 4, noticeable joystick movement closes the
        // tutorial.
        if (PlayerPrefs.GetInt("tutor4") != 0 && PlayerPrefs.GetInt("tutor5") == 0)
        {
            if (Mathf.Abs(virtualJoystick.Horizontal()) > 0.2f || Mathf.Abs(virtualJoystick.Vertical()) > 0.2f &&
                PlayerPrefs.GetInt("tutor5") == 0)
            {
                GetComponent<TutorialController>().closeTutor();
            }
        }
	}

    /// <summary>
    /// Works only in a live game with the engine running. It picks the fuel gauge sprite, drives
    /// the low-fuel lamp and sound, burns fuel, and calls looseGame once the tank is empty.
    /// </summary>
    private void checkLamps()
    {
        if (!GetComponent<ScreenController>().startScreen.activeSelf)
        {
            if (!endGame)
            {
                if (!engineOff)
                {
                    if (allFuel > 0)
                    {
                        // If the end menu is still open while fuel is left, for example after a
                        // continue that restored fuel, it is closed and driving resumes.
                        if (GetComponent<ScreenController>().endGame.activeSelf)
                        {
                            GetComponent<ScreenController>().CloseEndMenu();
                            startTankMotion();
                            bulletsCount.GetComponent<Text>().text = bulletCount.ToString();
                        }
                        // Splits the 0–200 range into eight bands of 25. For example, fuel 60
                        // falls in band 2 (50–75), and fuel 180 or more uses the full sprite.
                        float levelConst = (200.0f / 8.0f);
                        //7/6/5/4/3/2/1/0
                        if (allFuel < 1.0f * levelConst)//1
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[0];
                        }
                        else if (allFuel < 2.0f * levelConst)//2
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[1];
                        }
                        else if (allFuel < 3.0f * levelConst)//3
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[2];
                            // The lamp, the warning sound and tutorial 6 are only triggered in the
                            // 50–75 band. Bands 0 and 1 leave the lamp and sound as they were, so
                            // once lit they stay on while fuel keeps dropping.
                            if (!fuelLamp.activeSelf)
                            {
                                fuelLamp.SetActive(true);
                                if (PlayerPrefs.GetInt("tutor6") == 0)
                                {
                                    stopTankMotion();
                                    GetComponent<TutorialController>().showTutor(6, TutorialController.tutorText[5],
                                        "cabin", "fuel");
                                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                                }
                                if (!fuelS.isPlaying)
                                {
                                    fuelS.Play();
                                }
                            }
                        }
                        else if (allFuel < 4.0f * levelConst)//4
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[3];
                            fuelLamp.SetActive(false);
                            if (fuelS.isPlaying)
                            {
                                fuelS.Stop();
                            }
                        }
                        else if (allFuel < 5.0f * levelConst)//5
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[4];
                            fuelLamp.SetActive(false);
                            if (fuelS.isPlaying)
                            {
                                fuelS.Stop();
                            }
                        }
                        else if (allFuel < 6.0f * levelConst)//6
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[5];
                            fuelLamp.SetActive(false);
                            if (fuelS.isPlaying)
                            {
                                fuelS.Stop();
                            }
                        }
                        else if (allFuel < 7.0f * levelConst)//7
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[6];
                            fuelLamp.SetActive(false);
                            if (fuelS.isPlaying)
                            {
                                fuelS.Stop();
                            }
                        }
                        else//100%
                        {
                            fuelLvl.GetComponent<Image>().sprite = fuelLevel[7];
                            fuelLamp.SetActive(false);
                            if (fuelS.isPlaying)
                            {
                                fuelS.Stop();
                            }
                        }
                        // Burns one unit per second of engine time. The value is then clamped at 0
                        // so the gauge never goes negative.
                        allFuel -= Time.deltaTime;
                        if (allFuel < 0)
                        {
                            allFuel = 0;
                        }
                    }
                    else
                    {
                        looseGame(true);
                    }
                }
            }
        }
        // The ammo lamp lights once ammo drops below 4. This method never turns it off again; only
        // Reset does.
        if (bulletCount < 4)
        {
            if (!bulletLamp.activeSelf)
            {
                bulletLamp.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Moves the barrel and the aim reticle by the joystick, both clamped to a box around their
    /// start positions. It also turns the hidden barrelTemp so that its forward follows the aim for
    /// fireClick.
    /// </summary>
    private void moveBarrelTarget()
    {
        float x1, y1, x2, y2;
        x1 = barrel.transform.position.x;
        // The joystick value is multiplied by the per-frame pixel step. At full deflection (1.0)
        // on a 1000-pixel-wide screen that is 1 pixel per frame.
        x1 = x1 + (virtualJoystick.Horizontal() * moveLimitW);
        y1 = barrel.transform.position.y;
        y1 = y1 + (virtualJoystick.Vertical() * moveLimitH);
        x2 = target.transform.position.x;
        x2 = x2 + (virtualJoystick.Horizontal() * moveLimitW);
        y2 = target.transform.position.y;
        y2 = y2 + (virtualJoystick.Vertical() * moveLimitH);
        x1 = Mathf.Clamp(x1, barrelStartPosition.x - leftRightLimit, barrelStartPosition.x + leftRightLimit);
        y1 = Mathf.Clamp(y1, barrelStartPosition.y - topBottomLimit, barrelStartPosition.y + topBottomLimit);
        x2 = Mathf.Clamp(x2, targetStartPosition.x - leftRightLimit, targetStartPosition.x + leftRightLimit);
        y2 = Mathf.Clamp(y2, targetStartPosition.y - topBottomLimit, targetStartPosition.y + topBottomLimit);
        // Scales the reticle's offset to about -1..1. At full right, x = 1 gives a yaw of
        // targetConstX (45) degrees on top of the camera's yaw, and full up tilts the barrel by
        // targetConstY degrees.
        Vector3 offset = target.transform.position - targetStartPosition;
        Vector3 globalPos = new Vector3(offset.x / leftRightLimit, offset.y / topBottomLimit, 0.0f);
        barrelGlobalPos = globalPos;
        barrelTemp.transform.rotation = Quaternion.Euler(-globalPos.y * targetConstY,
            globalPos.x * targetConstX + mainCam.transform.rotation.eulerAngles.y,
            0.0f);
        // The barrel follows only horizontally. Its y is held at the start height, while the
        // reticle moves on both axes.
        barrel.transform.position = new Vector3(x1, barrelStartPosition.y, 0.0f);
        target.transform.position = new Vector3(x2, y2, 0.0f);
        // The aiming sound plays only while the reticle actually moved since last frame, and stops
        // as soon as it holds still.
        if (((target.transform.position - oldTargetPos).magnitude) > 0)
        {
            if (!targetS.isPlaying)
            {
                targetS.Play();
            }
        }
        else
        {
            if (targetS.isPlaying)
            {
                targetS.Stop();
            }
        }
        oldTargetPos = target.transform.position;

    }

    /// <summary>
    /// Sets the lever flags from the keyboard (W both, A left, D right, S none), then turns and
    /// moves the camera. The on-screen lever buttons set the same flags.
    /// </summary>
    private void moveTank()
    {
        if (Input.GetKey(KeyCode.W))
        {
            leftLever = true;
            rightLever = true;
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            leftLever = false;
            rightLever = false;
        }
        if (Input.GetKey(KeyCode.A))
        {
            leftLever = true;
            rightLever = false;
            stopMotion = true;
        }
        if (Input.GetKeyUp(KeyCode.A))
        {
            leftLever = false;
            rightLever = false;
        }
        if (Input.GetKey(KeyCode.D))
        {
            leftLever = false;
            rightLever = true;
            stopMotion = true;
        }
        if (Input.GetKeyUp(KeyCode.D))
        {
            leftLever = false;
            rightLever = false;
        }
        if (Input.GetKey(KeyCode.S))
        {
            leftLever = false;
            rightLever = false;
        }
        // With only the left lever held, the yaw is slerped toward +10 degrees each frame at rate
        // 2 (5 in test mode), so the tank turns in place. The right lever alone turns it the other
        // way.
        if (leftLever && !rightLever && (!engineOff))
        {
            float veloc = 2.0f;
            if (testMode)
            {
                veloc = 5.0f;
            }
            mainCam.transform.rotation = Quaternion.Slerp(mainCam.transform.rotation, Quaternion.Euler(
                mainCam.transform.rotation.eulerAngles.x,
                mainCam.transform.rotation.eulerAngles.y + 10.0f,
                mainCam.transform.rotation.eulerAngles.z), veloc * Time.deltaTime);
        }
        if ((!leftLever) && rightLever && (!engineOff))
        {
            float veloc = 2.0f;
            if (testMode)
            {
                veloc = 5.0f;
            }
            mainCam.transform.rotation = Quaternion.Slerp(mainCam.transform.rotation, Quaternion.Euler(
                mainCam.transform.rotation.eulerAngles.x,
                mainCam.transform.rotation.eulerAngles.y - 10.0f,
                mainCam.transform.rotation.eulerAngles.z), veloc * Time.deltaTime);
        }
        // Moving forward needs both levers. Any other combination, including no input, puts the
        // tank into deceleration.
        if (leftLever && rightLever)
        {
            stopMotion = false;
        }
        else
        {
            stopMotion = true;

        }
        // Speed grows by a fixed step each frame, not each second. Below half of speedLevel the
        // step is 0.5, above it 0.25, so with speedLevel 15 it takes 15 frames to reach 7.5 and 30
        // more to reach 15.
        if (leftLever && rightLever && !engineOff)
        {
            // Test mode writes testSpeed and testLevel into the real fields, and these values stay
            // after test mode is turned off.
            if (testMode)
            {
                speedConst = testSpeed;
                speedLevel = testLevel;
            }
            else {
                if (speedCamera < (speedLevel / 2.0f))
                {
                    speedConst = 0.5f;
                }
                else
                {
                    speedConst = 0.25f;
                }
            }
            if (speedCamera <= speedLevel)
            {
                speedCamera += speedConst;
                if (speedCamera >= speedLevel)
                {
                    speedCamera = speedLevel;
                }
            }
            mainCam.transform.position = mainCam.transform.position + mainCam.transform.forward * speedCamera * Time.deltaTime;
        }
        // Coasting: speed drops by the same steps until it reaches 0, and the camera keeps
        // drifting meanwhile. This pauses while the sound menu is open.
        if (stopMotion && (!GetComponent<ScreenController>().soundMenu.activeSelf))
        {
            if (testMode)
            {
                speedConst = testSpeed;
                speedLevel = testLevel;
            }
            else
            {


                if (speedCamera < (speedLevel / 2.0f))
                {
                    speedConst = 0.5f;
                }
                else
                {
                    speedConst = 0.25f;
                }
            }
            if (speedCamera > 0)
            {
                speedCamera -= speedConst;
            }
            else
            {
                stopMotion = false;
                speedConst = 1.0f;
            }
            if (speedCamera < 0)
            {
                speedCamera = 0;
            }
            mainCam.transform.position = mainCam.transform.position + mainCam.transform.forward * speedCamera * Time.deltaTime;
        }
    }

    /// <summary>
    /// Runs every frame. It pushes live bullets, checks box and barrel pickups, turns sprites to
    /// face the camera, updates radar dots and the direction arrow, and answers score changes.
    /// </summary>
    private void checkTarget()
    {
        if (allBullets.Count > 0)
        {
            // The force is applied every frame, so bullets keep speeding up along their stored
            // direction rather than getting a single push.
            for (int i = 0; i < allBullets.Count; i++)
            {
                if (allBullets[i] != null)
                {
                    allBullets[i].GetComponent<Rigidbody>().AddForce(allBulletsTargetPos[i] *
                        forceBullet);
                }
            }
        }
        if (allBoxes.Count > 0)
        {
            for (int i = 0; i < allBoxes.Count; i++)
            {
                if (allBoxes[i] != null)
                {
                    setPoint(allPoints[i], allBoxes[i]);
                    Vector2 size = allBoxes[i].GetComponent<MeshRenderer>().bounds.size;
                    // A pickup needs the camera to be from 0 to areaConst units past the object's
                    // z, and within half the object's width plus areaConst on x. Approaching from
                    // the other z side never triggers it.
                    if (mainCam.transform.position.z > (allBoxes[i].transform.position.z))
                    {
                        if (mainCam.transform.position.z < (allBoxes[i].transform.position.z + areaConst))
                        {
                            if (mainCam.transform.position.x > (allBoxes[i].transform.position.x - (size.x / 2.0f) - areaConst))
                            {
                                if (mainCam.transform.position.x < (allBoxes[i].transform.position.x + (size.x / 2.0f) + areaConst))
                                {
                                    Debug.Log("box");
                                    bulletCount += 10;
                                    bulletsCount.GetComponent<Text>().text = bulletCount.ToString();
                                    //remove block
                                    Destroy(allBoxes[i]);
                                    Destroy(allPoints[i]);
                                    // The new box is appended while this loop runs. Because Count
                                    // is read again on each pass, the new box is checked in this
                                    // same frame. The old slot keeps a destroyed reference that
                                    // later passes skip as null.
                                    addBox();
                                }
                            }
                        }
                    }
                }
            }
        }
        if (allBarrels.Count > 0)
        {
            for (int i = 0; i < allBarrels.Count; i++)
            {
                if (allBarrels[i] != null)
                {
                    setPoint(allPoints[i], allBarrels[i]);
                    Vector2 size = allBarrels[i].GetComponent<MeshRenderer>().bounds.size;
                    if (mainCam.transform.position.z > (allBarrels[i].transform.position.z))
                    {
                        if (mainCam.transform.position.z < (allBarrels[i].transform.position.z + areaConst))
                        {
                            if (mainCam.transform.position.x > (allBarrels[i].transform.position.x - (size.x / 2.0f) - areaConst))
                            {
                                if (mainCam.transform.position.x < (allBarrels[i].transform.position.x + (size.x / 2.0f) + areaConst))
                                {
                                    Debug.Log("barrel");
                                    // Adds 60 fuel with no upper cap, so the gauge can go above
                                    // 200 and then shows full.
                                    allFuel += 60.0f;
                                    //remove block
                                    Destroy(allBarrels[i]);
                                    Destroy(allPoints[i]);
                                    addBarrel();
                                }
                            }
                        }
                    }
                }
            }
        }
        if (allTargets.Count > 0)
        {
            for (int i = 0; i < allTargets.Count; i++)
            {
                if (allTargets[i] != null)
                {
                    // Billboards each target to the camera's pitch and yaw. The radar is also
                    // turned by the camera's yaw, so its dots stay in world orientation.
                    allTargets[i].transform.rotation = Quaternion.Euler(mainCam.transform.rotation.eulerAngles.x, mainCam.transform.rotation.eulerAngles.y, 0.0f);
                    radar_points.transform.rotation = Quaternion.Euler(0.0f, 0.0f, mainCam.transform.rotation.eulerAngles.y);
                    setPoint(allPoints[i], allTargets[i]);
                }
            }
            // Only the first live target drives the distance arrow and text. The break after the
            // first non-null entry ends the search.
            for (int i = 0; i < allTargets.Count; i++)
            {
                if (allTargets[i] != null)
                {
                    float dis = (mainCam.transform.position - allTargets[i].transform.position).magnitude;
                    // The bearing comes from atan2 of the camera-minus-target vector in the x–z
                    // plane, converted to degrees and shifted by the camera yaw and 270. The arrow
                    // is then set to that angle on screen.
                    float degree = Mathf.Atan2((mainCam.transform.position.z - allTargets[i].transform.position.z), (mainCam.transform.position.x - allTargets[i].transform.position.x)) * 180 / Mathf.PI;
                    degree = -(270 - (mainCam.transform.rotation.eulerAngles.y + degree));
                    farArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, degree);
                    farText.GetComponent<Text>().text = ((int)Mathf.Abs(dis)).ToString();
                    degree = degree % 360.0f;
                    // Tutorial 4 appears when that first target is within 400 units and the arrow
                    // is within 30 degrees of straight ahead, with the value taken modulo 360.
                    if (dis <= 400)
                    {
                        if (Mathf.Abs(degree) >= 330 || Mathf.Abs(degree) <= 30)
                        {
                            if (!GetComponent<ScreenController>().tutorialMenu.activeSelf)
                            {
                                if (PlayerPrefs.GetInt("tutor4") == 0)
                                {
                                    GetComponent<TutorialController>().showTutor(4, TutorialController.tutorText[3],
                                        "cabin", "cabin_back2");
                                    GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
        if (allBlocks.Count > 0)
        {
            for (int i = 0; i < allBlocks.Count; i++)
            {
                if (allBlocks[i] != null)
                {
                    allBlocks[i].transform.rotation = Quaternion.Euler(mainCam.transform.rotation.eulerAngles.x, mainCam.transform.rotation.eulerAngles.y, 0.0f);
                }
            }
        }
        // A score change is handled once: the counter text updates, the radar dot at
        // destroyedObject is removed, and a new target is added to replace it.
        if (countOldRecord != countRecord)
        {
            Debug.Log("target");
            targetsCount.GetComponent<Text>().text = countRecord.ToString();
            countOldRecord = countRecord;
            Destroy(allPoints[destroyedObject]);
            addTarget();
        }
    }

    /// <summary>
    /// Places a radar dot from the world offset between camera and item. For a 200×200 radar with
    /// the item 500 units further on z, y = -500/1000 × 100 = -50, which stays inside the ±66.7
    /// clamp, and the dot ends up at anchored y 50.
    /// </summary>
    private void setPoint(GameObject radarPoint, GameObject item)
    {
        RectTransform point = radarPoint.GetComponent<RectTransform>();
        RectTransform radarRect = radar.GetComponent<RectTransform>();
        float y = (mainCam.transform.position.z - item.transform.position.z) / positionLimit * radarRect.rect.height / 2.0f;
        float x = (mainCam.transform.position.x - item.transform.position.x) / positionLimit * radarRect.rect.width / 2.0f;
        // The clamp to a third of the radar size keeps distant items near the edge instead of off
        // the dial.
        x = Mathf.Clamp(x, -radarRect.rect.width / 3.0f, radarRect.rect.width / 3.0f);
        y = Mathf.Clamp(y, -radarRect.rect.height / 3.0f, radarRect.rect.height / 3.0f);
        Vector2 pointPos = new Vector2(
            -x / radarRect.rect.width * 2.0f,
            -y / radarRect.rect.height * 2.0f);
        // Normalizing any vector longer than 1 keeps the dot within the ellipse that spans the
        // radar rectangle.
        pointPos = pointPos.magnitude > 1 ? pointPos.normalized : pointPos;
        point.anchoredPosition = new Vector2(
            pointPos.x * radarRect.rect.width / 2.0f,
            pointPos.y * radarRect.rect.height / 2.0f);
    }

    /// <summary>
    /// Does nothing if the end menu is already up, so a repeat call from checkLamps every frame
    /// runs the body only once.
    /// </summary>
    private void looseGame(bool ad = false)
    {
        if (!GetComponent<ScreenController>().endGame.activeSelf)
        {
            GetComponent<ScreenController>().ShowEndMenu();//show end menu
            stopTankMotion();
            // Saves the score as the new best only if it beats the stored "counttarget".
            if (countRecord > PlayerPrefs.GetInt("counttarget"))
            {
                Debug.Log("Set score " + countRecord);
                PlayerPrefs.SetInt("counttarget", countRecord);
            }
            GameObject share = SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "share_result");
            share.GetComponent<Text>().text = countRecord.ToString();
            if (ad)
            {
                // The continue button shows only for a fuel loss with fewer than 2 ads shown and
                // an ad ready. Other calls always hide it.
                if ((ScreenController.countShowAd >= 2) || (!Advertisement.IsReady()))
                {
                    SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "continue").SetActive(false);
                } else
                {
                    SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "continue").SetActive(true);
                }
            }
            else
            {
                SFun.getChildGameObject(GetComponent<ScreenController>().endGame, "continue").SetActive(false);
            }
            if (fuelS.isPlaying)
            {
                fuelS.Stop();
            }
            if (runS.isPlaying)
            {
                runS.Stop();
            }
            if (engineS.isPlaying)
            {
                engineS.Stop();
            }
            endGame = true;
            Debug.Log("endgame");
        }
    }

    /// <summary>
    /// Drops both levers and clears coasting. The tank stops responding to levers until they are
    /// pressed again, but the current speed is not zeroed here.
    /// </summary>
    public void stopTankMotion()
    {
        stopMotion = false;
        leftLever = false;
        rightLever = false;
    }

    /// <summary>
    /// Resumes the running sound only if the engine is on.
    /// </summary>
    public void startTankMotion()
    {
        if (!engineOff)
        {
            if (!runS.isPlaying)
            {
                runS.Play();
            }
        }
    }

    /// <summary>
    /// Needs ammo and a finished reload. A shot spends one round, shows the muzzle flash, empties
    /// the reload ring and launches a bullet along the aim.
    /// </summary>
    public void fireClick()
    {
        if (bulletCount > 0)
        {
            if (startBullet)
            {
                startBullet = false;
                if (!bulletS.isPlaying)
                {
                    bulletS.Play();
                }
                if (PlayerPrefs.GetInt("tutor4") != 0 && PlayerPrefs.GetInt("tutor5") == 0)
                {
                    GetComponent<TutorialController>().closeTutor();
                }
                bulletCount -= 1;
                Vector3 firePos = barrel.transform.position;
                firePos.z = 8.0f;
                // Takes the barrel's screen point, lowers it by half the value
                // SFun.getSizeGameObject returns for x, and converts it to world space 8 units in
                // front of this object's camera, which puts the flash at the muzzle.
                firePos.y -= SFun.getSizeGameObject(barrel).x * 0.5f;
                firePos = GetComponent<Camera>().ScreenToWorldPoint(firePos);
                Instantiate(fire, firePos, new Quaternion());
                bulletsCount.GetComponent<Text>().text = bulletCount.ToString();
                targetCircle.GetComponent<Image>().fillAmount = 0.0f;
                // Spawns the bullet 10 units ahead of the tank plus 10 along the aim, at the flash
                // height, so it starts in view and on the aim line.
                Vector3 posB = mainCam.transform.position + mainCam.transform.forward * 10.0f + barrelTemp.transform.forward * 10.0f;

                posB.y = firePos.y;
                GameObject bullet = Instantiate(newBullet, posB, newBullet.transform.rotation);
                bullet.transform.parent = GetComponent<ScreenController>().gameScreen.transform;
                bullet.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                allBullets.Add(bullet);
                // The direction is the sum of two unit vectors, so its length is between 0 and 2
                // and adds to forceBullet. It is stored at the same index as the bullet.
                Vector3 direction = mainCam.transform.forward + barrelTemp.transform.forward;
                allBulletsTargetPos.Add(direction);
            }
        }
    }

    /// <summary>
    /// Toggles the engine. Starting plays the ignition sound and, 2 seconds later, runWait switches
    /// to the running loop. Stopping silences both sounds at once.
    /// </summary>
    public void engineOffClick()
    {
        if (engineOff)
        {
            engineOff = false;
            if (PlayerPrefs.GetInt("tutor1") == 0)
            {
                GetComponent<TutorialController>().closeTutor();
            }
            GameObject.Find("engineoff").GetComponent<Image>().sprite = engineStartOn;
            if (!engineS.isPlaying)
            {
                engineS.Play();
            }
            runWaitCor = runWait(2.0f);
            StartCoroutine(runWaitCor);
        }
        else {
            engineOff = true;
            GameObject.Find("engineoff").GetComponent<Image>().sprite = engineStartOff;
            if (runS.isPlaying)
            {
                runS.Stop();
            }
            if (engineS.isPlaying)
            {
                engineS.Stop();
            }
        }
    }

    /// <summary>
    /// Hands over from the ignition sound to the running loop after the delay. Reset stops it
    /// through runWaitCor.
    /// </summary>
    IEnumerator runWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (engineS.isPlaying)
        {
            engineS.Stop();
        }
        if (!runS.isPlaying)
        {
            runS.Play();
        }
    }

    /// <summary>
    /// The needle angle is -2.2 degrees per unit of speed, so at the default top speed of 15 it
    /// reads -33 degrees.
    /// </summary>
    private void rotateArrows()
    {
        if (speedArrow != null)
        {
            speedArrow.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -speedCamera * 2.2f);
        }
    }

    /// <summary>
    /// Held from the lever button's down event until its up event. Pressing either lever closes
    /// tutorial 2 if it is open.
    /// </summary>
    public void leftCatClickDown()
    {
        leftLever = true;
        if (PlayerPrefs.GetInt("tutor2") == 0)
        {
            GetComponent<TutorialController>().closeTutor();
        }
    }

    public void leftCatClickUp()
    {
        leftLever = false;
    }

    public void rightCatClickDown()
    {
        rightLever = true;
        if (PlayerPrefs.GetInt("tutor2") == 0)
        {
            GetComponent<TutorialController>().closeTutor();
        }
    }

    public void rightCatClickUp()
    {
        rightLever = false;
    }

    /// <summary>
    /// Plays the horn at most once per 2 seconds, since startBeep blocks repeats until BeepWait
    /// sets it back.
    /// </summary>
    public void beepButton()
    {
        if (startBeep)
        {
            startBeep = false;
            if (!beepS.isPlaying)
            {
                beepS.Play();
            }
            StartCoroutine(BeepWait(2.0f));
        }
    }

    IEnumerator BeepWait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        startBeep = true;
    }

    /// <summary>
    /// Uses the light's current pitch as its state: below 40 degrees it switches on by tilting to
    /// 45, otherwise it switches off by returning to 20.
    /// </summary>
    public void lightButton()
    {
        if (SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "Light").transform.rotation.eulerAngles.x < 40)
        {
            cabinLight.GetComponent<Image>().sprite = cabinLightOn;
            SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "Light").transform.rotation = 
                Quaternion.Euler(45.0f, 0.0f, 0.0f);
        } else
        {
            cabinLight.GetComponent<Image>().sprite = cabinLightOff;
            SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "Light").transform.rotation =
                Quaternion.Euler(20.0f, 0.0f, 0.0f);
        }
        if (!clickS.isPlaying)
        {
            clickS.Play();
        }
    }

    /// <summary>
    /// Fills the level: startTargetCount each of targets, boxes and barrels, added in the same
    /// order so the parallel lists stay aligned, plus 1000 scenery sprites across a ±5000 area.
    /// Tutorial 1 appears on the first run.
    /// </summary>
    public void StartGame()
    {
        GetComponent<TutorialController>().endTutor = false;
        GetComponent<TutorialController>().closeTutor();
        startTankMotion();
        countTargets = PlayerPrefs.GetInt("alltarget");
        // Each pass adds three entries to every parallel list, so with the default of 5 they hold
        // 15 entries.
        for (int i = 0; i < startTargetCount; i++)
        {
            addTarget();
            addBox();

            addBarrel();
        }
        for (int i = 0; i < 1000; i++)
        {
            addObjects(true);
        }
        if (PlayerPrefs.GetInt("tutor1") == 0)
        {
            GetComponent<TutorialController>().showTutor(1, TutorialController.tutorText[0],
                "cabin", "engineoff");
            GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = false;
        }
    }

    /// <summary>
    /// Shows a tutorial step after a delay. Step n uses tutorText[n - 1], so tutor must be at least
    /// 1.
    /// </summary>
    IEnumerator showTutor(int tutor, string name, float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<TutorialController>().showTutor(tutor, TutorialController.tutorText[tutor-1],
                    "root", name);
        GetComponent<ScreenController>().tutorialMenu.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Reset runs before the start screen is shown, so the screen appears with the score and state
    /// already cleared.
    /// </summary>
    public void Back()
    {
        Reset();
        GetComponent<ScreenController>().ShowStartScreen();//show home screen
        GetComponent<ScreenController>().CloseSoundMenu();
        GetComponent<ScreenController>().showAd();
    }
    /// <summary>
    /// Destroys every spawned object and empties all lists together, which keeps the parallel
    /// indexes aligned for the next StartGame. It also stops all sounds and the ignition coroutine
    /// and restores positions, counters and UI.
    /// </summary>
    private void Reset()
    {
        if (allBlocks.Count > 0)
        {
            for (int i = 0; i < allBlocks.Count; i++)
            {
                if (allBlocks[i] != null)
                {
                    Destroy(allBlocks[i]);//remove all blocks
                }
            }
        }
        allBlocks.Clear();
        if (allTargets.Count > 0)
        {
            for (int i = 0; i < allTargets.Count; i++)
            {
                if (allTargets[i] != null)
                {
                    Destroy(allTargets[i]);//remove all blocks
                }
            }
        }
        allTargets.Clear();
        if (allPoints.Count > 0)
        {
            for (int i = 0; i < allPoints.Count; i++)
            {
                if (allPoints[i] != null)
                {
                    Destroy(allPoints[i]);//remove all point
                }
            }
        }
        allPoints.Clear();
        if (allBarrels.Count > 0)
        {
            for (int i = 0; i < allBarrels.Count; i++)
            {
                if (allBarrels[i] != null)
                {
                    Destroy(allBarrels[i]);//remove all blocks
                }
            }
        }
        allBarrels.Clear();
        if (allBoxes.Count > 0)
        {
            for (int i = 0; i < allBoxes.Count; i++)
            {
                if (allBoxes[i] != null)
                {
                    Destroy(allBoxes[i]);//remove all blocks
                }
            }
        }
        allBoxes.Clear();
        if (allBullets.Count > 0)
        {
            for (int i = 0; i < allBullets.Count; i++)
            {
                if (allBullets[i] != null)
                {
                    Destroy(allBullets[i]);//remove all blocks
                }
            }
        }
        allBullets.Clear();
        // Cleared along with allBullets so that bullet and direction indexes stay paired.
        allBulletsTargetPos.Clear();
        if (endS.isPlaying)
        {
            endS.Stop();
        }
        if (fuelS.isPlaying)
        {
            fuelS.Stop();
        }
        if (targetS.isPlaying)
        {
            targetS.Stop();
        }
        if (engineS.isPlaying)
        {
            engineS.Stop();
        }
        if (runS.isPlaying)
        {
            runS.Stop();
        }
        if (explosionS.isPlaying)
        {
            explosionS.Stop();
        }
        if (runWaitCor != null)
        {
            StopCoroutine(runWaitCor);
        }
        rotateArrows();
        GetComponent<TutorialController>().endTutor = false;
        GetComponent<TutorialController>().closeTutor();
        // The camera goes back to its start position, but its rotation is kept. barrelTemp copies
        // that rotation so the aim starts straight ahead.
        mainCam.transform.position = camStartPosition;
        barrel.transform.position = barrelStartPosition;
        barrelTemp.transform.position = barrelTempStartPosition;
        barrelTemp.transform.rotation = mainCam.transform.rotation;
        target.transform.position = targetStartPosition;
        oldTargetPos = target.transform.position;
        oldCamPos = mainCam.transform.position;
        terrainGen.GetComponent<TerrainGenerator>().destroyAll();
        countRecord = 0;
        countOldRecord = 0;
        targetsCount.GetComponent<Text>().text = "0";
        bulletsCount.GetComponent<Text>().text = "5";
        // A new game starts with 100 fuel, half of the 200 the field starts with, which puts the
        // gauge at band 4.
        allFuel = 100.0f;
        bulletCount = 5;
        barrelGlobalPos = new Vector3(0.0f, 0.0f, 0.0f);
        fuelLamp.SetActive(false);
        bulletLamp.SetActive(false);
        GetComponent<ScreenController>().endGame.SetActive(false);
        Debug.Log(PlayerPrefs.GetInt("counttarget"));
        GameObject startMenu = SFun.getChildGameObject(GetComponent<ScreenController>().startScreen, "bestresult");
        startMenu.GetComponent<Text>().text = PlayerPrefs.GetInt("counttarget").ToString();
        cabinLight.GetComponent<Image>().sprite = cabinLightOff;
        SFun.getChildGameObject(GetComponent<ScreenController>().gameScreen, "Light").transform.rotation =
                Quaternion.Euler(20.0f, 0.0f, 0.0f);
        startRepeat = true;
        endGame = false;
        // The engine is off again, so the next game needs engineOffClick before the tank moves or
        // burns fuel.
        engineOff = true;
        startBeep = true;
        startBullet = true;
        // Sets the reload ring to full, so the first shot of the next game is ready at once.
        targetCircle.GetComponent<Image>().fillAmount = 1.0f;
        GameObject.Find("target_text").GetComponent<Text>().text = "2.00";
        fuelLvl.GetComponent<Image>().sprite = fuelLevel[7];
        engine.GetComponent<Image>().sprite = engineStartOff;
    }
}
