/*
 * Plays the game through Play.New, which gives a Scene, and through commands passed to Scene.Run,
 * such as "engine", "wait 2" or "key W down", then checks texts, sprites, sounds, positions and
 * saved settings. Most tests pass hintsDone: true, and a test that wants one hint back sets that
 * hint's tutor key in PlayerPrefs to 0 first. Several tests set MainController's static fuel,
 * bullets or record, or move a spawned object found by name, to reach the state they need. The
 * helpers at the top read values such as speed, radar dots and the current hint back from the
 * scene's objects.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Wazzapps;
using Xunit;

/// <summary>One test a job of ../shared/jobs.md, through the start's scene and commands.</summary>
public class JobTests
{
    /// <summary>
    /// Counts objects under the game screen, the screen itself included, whose names start with
    /// prefix; passing false skips inactive objects and everything below them.
    /// </summary>
    static int Count(Scene s, string prefix)
    {
        return s.screens.gameScreen.transform.GetComponentsInChildren<Transform>(false).Count(t => t.gameObject.name.StartsWith(prefix));
    }

    /// <summary>
    /// Skip(1) drops radar_points' own RectTransform, which Collect puts first because an object's
    /// components are gathered before its children's.
    /// </summary>
    static RectTransform[] Dots(Scene s)
    {
        return s.Get("radar_points").transform.GetComponentsInChildren<RectTransform>(false).Skip(1).ToArray();
    }

    static float Speed(Scene s)
    {
        // The needle turns clockwise as speed grows, so its angle is 360 − z, wrapped by % 360 and
        // divided by 2.2 degrees per unit: a needle at z 327 gives 33 / 2.2 = 15, and one at rest
        // at z 0 gives 360 % 360 = 0.
        return (360 - s.Get("speedometer_arrow").transform.rotation.eulerAngles.z) % 360 / 2.2f;
    }

    static string Hint(Scene s)
    {
        return s.screens.tutorialMenu.activeSelf ? s.Text("tutor_text") : null;
    }

    static GameObject Shoot(Scene s)
    {
        GameObject.Find("target0").transform.position = new Vector3(0, 10, 200);
        s.Run("fire");
        // Steps at most 150 frames waiting for the clone; the frame after that lets scripts on the
        // explosion get Start, which the engine sends only inside a Frame. Gives null if no
        // explosion came.
        for (int i = 0; i < 150 && GameObject.Find("explosion(Clone)") == null; i++) s.Frame();
        s.Frame();
        return GameObject.Find("explosion(Clone)");
    }

    [Fact]
    public void PlayPlacesTheWorldAndShowsTheFirstHint()
    {
        Scene s = Play.New();
        Assert.False(s.screens.startScreen.activeSelf);
        Assert.Equal(new[] { 5, 5, 5, 1000 }, new[] { "target", "box", "barrel", "object" }.Select(p => Count(s, p)));
        // Fifteen dots, as many as the targets, boxes and barrels together.
        Assert.Equal(15, Dots(s).Length);
        // Each spawn lies 200..1000 from the tank on x and on z, on either side, moved 10 further per earlier spawn.
        Vector3[] offsets = s.screens.gameScreen.transform.GetComponentsInChildren<Transform>(false).Where(t => Regex.IsMatch(t.gameObject.name, @"^(target|box|barrel)\d+$"))
            .Select(t => t.position - s.mainCamera.transform.position - new Vector3(1, 0, 1) * 10 * int.Parse(Regex.Match(t.gameObject.name, @"\d+").Value)).ToArray();
        // Example: box7 placed 537 from the tank on x is checked as 537 − 70 = 467, inside
        // 200..1000.
        Assert.All(offsets, o => { Assert.InRange(Mathf.Abs(o.x), 200, 1000); Assert.InRange(Mathf.Abs(o.z), 200, 1000); });
        // At least one spawn lies on the negative side of each axis, so the side is not fixed.
        Assert.Contains(offsets, o => o.x < 0);
        Assert.Contains(offsets, o => o.z < 0);
        Assert.Equal("Start engine!", Hint(s));
        Assert.Equal(s.Get("engineoff").transform.GetSiblingIndex() - 1, s.screens.tutorialMenu.transform.GetSiblingIndex());
        Assert.Same(s.cabin.transform, s.screens.tutorialMenu.transform.parent);
        // The first hint's Button is off, so a tap can't close it;
        // HintsShowOnceInOrderAndAreRemembered sees the same through the "cannot do" reply.
        Assert.False(s.screens.tutorialMenu.GetComponent<Button>().enabled);
    }

    [Fact]
    public void EngineStartsThenRunsAndStops()
    {
        Scene s = Play.New();
        s.Run("engine");
        Assert.Equal("engine_on", s.Sprite("engineoff"));
        Assert.True(s.main.engineS.isPlaying);
        // Two seconds on, the start-up sound has ended, the running sound has taken over and the
        // next hint asks for the levers.
        s.Run("wait 2");
        Assert.False(s.main.engineS.isPlaying);
        Assert.True(s.main.runS.isPlaying);
        Assert.Equal("Push levers to start the movement", Hint(s));
        s.Run("engine");
        Assert.Equal("engine_off", s.Sprite("engineoff"));
        Assert.False(s.main.runS.isPlaying);
    }

    [Fact]
    public void LeversAndKeysDriveTurnAndCoast()
    {
        Scene s = Play.New(hintsDone: true);
        s.Run("key W down", "wait 1");
        // With the engine off, holding W leaves the tank at z 0.
        Assert.Equal(0, s.mainCamera.transform.position.z);
        s.Run("engine", "wait 2");
        // Speed 15 to three decimals means the needle sits at z 327, since 15 × 2.2 = 33.
        Assert.Equal(15, Speed(s), 3);
        Assert.True(s.mainCamera.transform.position.z > 20);
        s.Run("key W up", "wait 2");
        // Two seconds after W is released the tank has coasted to a stop.
        Assert.Equal(0, Speed(s));
        s.Run("key A down", "wait 1", "key A up");
        // Holding A for one second turns the tank 10 to 30 degrees about y.
        Assert.InRange(s.mainCamera.transform.rotation.eulerAngles.y, 10, 30);
        s.Run("left down", "right down", "wait 0.5");
        // Both levers down together drive forward too, above 5 after half a second.
        Assert.True(Speed(s) > 5);
    }

    [Fact]
    public void StickAimsSightAndBarrelWithinLimits()
    {
        Scene s = Play.New(hintsDone: true);
        s.Run("stick 1 1");
        Assert.True(s.main.targetS.isPlaying);
        s.Run("wait 15");
        // After 15 s at full deflection the sight rests 480 right of and 108 up from (960, 540),
        // and the barrel follows it on x.
        Assert.Equal(new Vector3(960 + 480, 540 + 108, 0), s.Get("target").transform.position);
        Assert.Equal(960 + 480, s.Get("barrel").transform.position.x);
        // At that limit the barrel's pivot has turned 45 degrees about y.
        Assert.Equal(45, s.Get("barrel_temp").transform.rotation.eulerAngles.y, 2);
        s.Run("stick up", "wait 0.1");
        // Releasing the stick stops the aiming sound within 0.1 s.
        Assert.False(s.main.targetS.isPlaying);
    }

    [Fact]
    public void ShotReloadsAndDestroysTheTargetItReaches()
    {
        Scene s = Play.New(hintsDone: true);
        GameObject.Find("target0").transform.position = new Vector3(0, 10, 200);
        s.Run("fire", "fire");
        // Bullets start at 5, as the back test also shows; two quick shots leave 4, so the second
        // is refused while the gun reloads.
        Assert.Equal("4", s.Text("bullets_count"));
        s.Run("wait 1");
        // target_text counts the reload up and reads about 1 after one second; it is parsed with
        // the current culture.
        Assert.InRange(float.Parse(s.Text("target_text"), CultureInfo.CurrentCulture), 0.9f, 1.1f);
        s.Run("wait 1.5");
        // At 2.5 s the reading has stopped at "2.00", and the shot has destroyed target0: score 1,
        // a new target15 (the index after 0..14) and still 15 dots.
        Assert.Equal("2.00", s.Text("target_text"));
        Assert.Equal("1", s.Text("targets_count"));
        Assert.Null(GameObject.Find("target0"));
        Assert.NotNull(GameObject.Find("target15"));
        Assert.Equal(15, Dots(s).Length);
        MainController.bulletCount = 0;
        s.Run("fire");
        // With no bullets left, firing leaves the reload circle full.
        Assert.True(s.Get("target_circle").GetComponent<Image>().fillAmount >= 1);
    }

    [Fact]
    public void DrivingOverBoxAndBarrelRefills()
    {
        Scene s = Play.New(hintsDone: true);
        GameObject.Find("box1").transform.position = new Vector3(0, 15, -5);
        GameObject.Find("barrel2").transform.position = new Vector3(30, 15, -5);
        GameObject.Find("box4").transform.position = new Vector3(0, 15, 5);
        // The tank starts at (0, 10, 0): box1 lies 5 behind it, box4 5 ahead and barrel2 30 to the
        // side; after one frame only box1 is gone.
        s.Frame();
        Assert.NotNull(GameObject.Find("box4"));
        // The box took bullets from 5 to 15 and box15 replaced it.
        Assert.Equal("15", s.Text("bullets_count"));
        Assert.Null(GameObject.Find("box1"));
        Assert.NotNull(GameObject.Find("box15"));
        Assert.Equal(200, MainController.allFuel);
        GameObject.Find("barrel2").transform.position = new Vector3(20, 15, -5);
        // Moved to x 20, barrel2 counts: fuel rises by 60, from 200 to 260, and barrel16 appears.
        s.Frame();
        Assert.Equal(260, MainController.allFuel);
        Assert.NotNull(GameObject.Find("barrel16"));
    }

    [Fact]
    public void FuelDrainsAndLowFuelLightsTheLamp()
    {
        Scene s = Play.New(hintsDone: true);
        // tutor6 at 0 lets the low-fuel hint show again in this run.
        PlayerPrefs.SetInt("tutor6", 0);
        MainController.allFuel = 76;
        MainController.bulletCount = 3;
        s.Run("engine", "wait 0.5");
        // Half a second with the engine running burns 0.5: 76 − 0.5 = 75.5.
        Assert.Equal(75.5f, MainController.allFuel, 1);
        Assert.Equal("fuel3", s.Sprite("fuel_level"));
        Assert.False(s.Get("fuel_lamp").activeSelf);
        s.Run("wait 1");
        // One second later, near 74.5, the gauge shows fuel2 and the lamp and warning sound come
        // on.
        Assert.Equal("fuel2", s.Sprite("fuel_level"));
        Assert.True(s.Get("fuel_lamp").activeSelf);
        Assert.True(s.main.fuelS.isPlaying);
        Assert.Equal("Low on fuel! Collect the barrels and crates to refill", Hint(s));
        // Three bullets light the bullet lamp.
        Assert.True(s.Get("bullet_lamp").activeSelf);
    }

    [Fact]
    public void RadarAndArrowFollowTheTank()
    {
        Scene s = Play.New(hintsDone: true);
        PlayerPrefs.SetInt("tutor4", 0);
        GameObject.Find("target0").transform.position = new Vector3(300, 10, 0);
        s.Frame();
        // A target 300 along x puts the last dot at x 43.2, which is 300 × 0.144, with y 0.
        Assert.Equal(43.2f, Dots(s).Last().anchoredPosition.x, 3);
        Assert.Equal(0, Dots(s).Last().anchoredPosition.y, 3);
        Assert.Equal("300", s.Text("farup_text"));
        Assert.Equal(270, s.Get("farup_arrow").transform.rotation.eulerAngles.z, 2);
        // No hint while the tank faces z; turning it 90 about y turns the radar 90 about z and
        // brings the hint.
        Assert.Null(Hint(s));
        s.mainCamera.transform.rotation = Quaternion.Euler(0, 90, 0);
        s.Frame();
        Assert.Equal(90, s.Get("radar_points").transform.rotation.eulerAngles.z, 2);
        Assert.Equal("Destroy the target!", Hint(s));
    }

    [Fact]
    public void OutOfFuelEndsTheGameAndKeepsTheBest()
    {
        Scene s = Play.New(hintsDone: true);
        MainController.countRecord = 3;
        MainController.allFuel = 0.5f;
        s.Run("engine", "wait 1");
        Assert.True(s.screens.endGame.activeSelf);
        // The share text gives the kept record 3, not this run's score; no video is ready here and
        // continue stays hidden.
        Assert.Equal("3", s.Text("share_result"));
        Assert.False(s.Get("continue").activeSelf);
        s.Run("back");
        Assert.Equal("3", s.Text("bestresult"));
    }

    [Fact]
    public void WatchedVideoContinuesAndMissingVideoIsReported()
    {
        Scene s = Play.New(hintsDone: true);
        // With no video ready, asking for one writes the failure toast, which shows up in what
        // Play.Output returns.
        Assert.Contains("toast: Failed to load the video", Play.Output(s.main.ShowContinueVideoAd));
        Advertisement.readyVideo = ShowResult.Finished;
        MainController.allFuel = 0.5f;
        s.Run("engine", "wait 1", "continue");
        Assert.False(s.screens.endGame.activeSelf);
        // Continuing refills fuel to 50 and bullets to 10, counts one ad and restarts the running
        // sound.
        Assert.Equal(50, MainController.allFuel, 0);
        Assert.Equal("10", s.Text("bullets_count"));
        Assert.Equal(1, ScreenController.countShowAd);
        Assert.True(s.main.runS.isPlaying);
    }

    [Fact]
    public void BackClearsTheWorldAndEscapeQuitsFromTheStartScreen()
    {
        Scene s = Play.New(hintsDone: true);
        s.Run("engine", "fire", "key W down", "wait 1", "key W up", "wait 2", "back");
        Assert.True(s.screens.startScreen.activeSelf);
        // Back after driving, firing and coasting resets the world: no spawns or dots, tank at (0,
        // 10, 0), 5 bullets, 100 fuel, engine off.
        Assert.Equal(0, Count(s, "target") + Count(s, "box") + Count(s, "barrel") + Count(s, "object") + Dots(s).Length);
        Assert.Equal(new Vector3(0, 10, 0), s.mainCamera.transform.position);
        Assert.Equal("5", s.Text("bullets_count"));
        Assert.Equal(100, MainController.allFuel);
        Assert.True(MainController.engineOff);
        string asked = PlayerPrefs.GetString("wazzad_showtime");
        Assert.NotEqual("", asked);
        // An immediate second play and back leaves the stored wazzad_showtime as the first back
        // set it.
        s.Run("play", "back");
        Assert.Equal(asked, PlayerPrefs.GetString("wazzad_showtime"));
        // Escape during play only returns to the start screen; Escape on the start screen sets
        // Engine.quit.
        s.Run("play", "key Escape down", "key Escape up");
        Assert.True(s.screens.startScreen.activeSelf);
        Assert.False(Engine.quit);
        s.Run("key Escape down", "key Escape up");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HornSoundsAgainOnlyAfterTwoSeconds()
    {
        Scene s = Play.New(hintsDone: true);
        s.Run("beep");
        Assert.True(s.main.beepS.isPlaying);
        s.main.beepS.Stop();
        // A beep one second after the first is refused; two seconds after it, the horn sounds
        // again.
        s.Run("wait 1", "beep");
        Assert.False(s.main.beepS.isPlaying);
        s.Run("wait 1", "beep");
        Assert.True(s.main.beepS.isPlaying);
    }

    [Fact]
    public void LightTogglesSpriteAndSceneLight()
    {
        Scene s = Play.New(hintsDone: true);
        s.Run("light");
        Assert.Equal("light_on", s.Sprite("light"));
        // The scene's Light pitches to 45 when on and back to 20 when off.
        Assert.Equal(45, GameObject.Find("Light").transform.rotation.eulerAngles.x, 2);
        s.Run("light");
        Assert.Equal("light_off", s.Sprite("light"));
        Assert.Equal(20, GameObject.Find("Light").transform.rotation.eulerAngles.x, 2);
    }

    [Fact]
    public void SoundMenuMutesAndUnmutesEverySound()
    {
        Scene s = Play.New(play: false);
        s.Run("settings", "sound");
        // Every AudioSource under audioSources mutes and the choice is stored as disablesound 1;
        // pressing sound again unmutes and stores 0.
        Assert.All(s.main.audioSources.GetComponents<AudioSource>(), a => Assert.True(a.mute));
        Assert.Equal("sound_off", s.Sprite("music_state"));
        Assert.Equal(1, PlayerPrefs.GetInt("disablesound"));
        s.Run("sound", "close");
        Assert.All(s.main.audioSources.GetComponents<AudioSource>(), a => Assert.False(a.mute));
        Assert.Equal("sound_on", s.Sprite("music_state"));
        Assert.Equal(0, PlayerPrefs.GetInt("disablesound"));
        Assert.False(s.screens.soundMenu.activeSelf);
    }

    [Fact]
    public void HintsShowOnceInOrderAndAreRemembered()
    {
        Scene s = Play.New();
        // The first hint ignores a tap.
        Assert.StartsWith("cannot do", s.Command("tap"));
        s.Run("engine", "left down", "left up");
        // Starting the engine and using a lever moves straight to tutorText[2].
        Assert.Equal(TutorialController.tutorText[2], Hint(s));
        s.Run("tap");
        Assert.Null(Hint(s));
        GameObject.Find("target0").transform.position = new Vector3(0, 10, 300);
        s.Frame();
        // A target straight ahead at 300 brings tutorText[3]; a tap gives tutorText[4], which only
        // the stick closes.
        Assert.Equal(TutorialController.tutorText[3], Hint(s));
        s.Run("tap");
        Assert.Equal(TutorialController.tutorText[4], Hint(s));
        Assert.StartsWith("cannot do", s.Command("tap"));
        s.Run("stick 1 0", "stick up");
        Assert.Null(Hint(s));
        MainController.allFuel = 70;
        s.Frame();
        // Fuel at 70 brings tutorText[5]; two taps pass through tutorText[6] and close it.
        Assert.Equal(TutorialController.tutorText[5], Hint(s));
        s.Run("tap");
        Assert.Equal(TutorialController.tutorText[6], Hint(s));
        s.Run("tap");
        Assert.Null(Hint(s));
        // Each of tutor1..tutor7 is stored as 1, so a new play shows no hint.
        Assert.All(Enumerable.Range(1, 7), i => Assert.Equal(1, PlayerPrefs.GetInt("tutor" + i)));
        s.Run("back", "play");
        Assert.Null(Hint(s));
    }

    [Fact]
    public void RussianCultureGivesRussianTexts()
    {
        CultureInfo old = CultureInfo.CurrentUICulture;
        // The UI culture picks the language; finally restores it so later tests keep theirs.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            Scene s = Play.New();
            Assert.Equal("Лучший результат", s.Text("bestresult_text"));
            Assert.Equal("Научись водить любую технику!", s.Text("more_text"));
            Assert.Equal("Запусти двигатель!", Hint(s));
            Assert.Equal("title_ru", s.Sprite("title"));
            Assert.Contains("toast: Не удалось загрузить видео", Play.Output(s.main.ShowContinueVideoAd));
        }
        finally
        {
            CultureInfo.CurrentUICulture = old;
        }
    }

    [Fact]
    public void LoadedSeeAlsoButtonFillsTextAndPicture()
    {
        Texture2D picture = new Texture2D(4, 2);
        Scene s = Play.New(play: false, button: new SeeAlsoButton { Text = "More games", Texture = picture });
        Assert.Equal("More games", s.main.advText.text);
        Assert.Same(picture, s.main.advImg.sprite.texture);
        // A 4 by 2 texture gives a sprite 4 wide.
        Assert.Equal(4, s.main.advImg.sprite.rect.width);
    }

    [Fact]
    public void FontFitterTakesTheRectHeight()
    {
        Scene s = Play.New(play: false);
        Assert.Equal(135, s.Get("bestresult").GetComponent<Text>().fontSize);
    }

    [Fact]
    public void RepeatImageLaysCopiesAlongZ()
    {
        Scene s = Play.New(play: false);
        GameObject road = GameObject.Find("road");
        Transform[] copies = road.transform.GetComponentsInChildren<Transform>(true).Skip(1).ToArray();
        // Skip(1) drops the road itself: 1000 copies, the farthest at z 999, and the source
        // renderer is switched off.
        Assert.Equal(1000, copies.Length);
        Assert.Equal(999, copies.Max(t => t.position.z), 2);
        Assert.False(road.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ExplosionSoundsUnlessMutedAndRemovesItself()
    {
        Scene s = Play.New(hintsDone: true);
        GameObject explosion = Shoot(s);
        Assert.True(explosion.GetComponent<AudioSource>().isPlaying);
        s.Run("wait 1.1");
        // 1.1 s later the explosion is gone; == null holds for a destroyed object.
        Assert.True(explosion == null);
        s = Play.New(hintsDone: true);
        PlayerPrefs.SetInt("disablesound", 1);
        // disablesound set after the scene loads still silences the next explosion.
        Assert.False(Shoot(s).GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void GroundFollowsTheTankAndIsRemovedOnBack()
    {
        Scene s = Play.New(hintsDone: true);
        Transform[] first = s.main.terrainGen.transform.GetComponentsInChildren<Transform>(false).Skip(1).ToArray();
        // Nine ground pieces at the start, Skip(1) leaving out the generator; 1000 further on, 15
        // are active.
        Assert.Equal(9, first.Length);
        s.mainCamera.transform.position = new Vector3(0, 10, 1000);
        s.Frame();
        Assert.Equal(15, s.main.terrainGen.transform.GetComponentsInChildren<Transform>(false).Length - 1);
        s.Run("back");
        // Back destroys every first piece, which == null then reports.
        Assert.All(first, t => Assert.True(t == null));
    }

    [Fact]
    public void AspectRatioOfFullHdIsSixteenToNine()
    {
        // 1920 and 1080 share the factor 120, giving 16 and 9; with true each overload also writes
        // the resolution.
        Assert.Equal(new Vector2(16, 9), AspectRatio.GetAspectRatio(1920, 1080));
        Assert.Equal(new Vector2(16, 9), AspectRatio.GetAspectRatio(new Vector2(1920, 1080)));
        Assert.Contains("(Resolution: 1920x1080)", Play.Output(() => AspectRatio.GetAspectRatio(1920, 1080, true)));
        Assert.Contains("(Resolution: 1920x1080)", Play.Output(() => AspectRatio.GetAspectRatio(new Vector2(1920, 1080), true)));
    }
}
