using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Wazzapps;
using Xunit;

// The game keeps static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the start's scene with the game's static state as at a first launch.</summary>
static class Play
{
    /// <summary>The tests read the English texts whatever the machine's locale; the Russian test sets its own.</summary>
    [ModuleInitializer]
    internal static void English() { CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture; }

    public static Scene New(bool play = true, bool hintsDone = false, SeeAlsoButton button = null)
    {
        MainController.allFuel = 200;
        MainController.bulletCount = 5;
        MainController.engineOff = true;
        MainController.endGame = false;
        MainController.countRecord = 0;
        ScreenController.countShowAd = 0;
        Advertisement.readyVideo = null;
        WazzappsAds.seeAlsoButton = button;
        PlayerPrefs.DeleteAll();
        for (int i = 1; i <= 7 && hintsDone; i++) PlayerPrefs.SetInt("tutor" + i, 1);
        Engine.Seed(7);
        Scene scene = new Scene();
        scene.Frame();
        if (play) scene.Command("play");
        return scene;
    }

    public static GameObject Get(this Scene scene, string name)
    {
        return SFun.getChildGameObject(scene.canvas, name) ?? GameObject.Find(name);
    }

    public static string Text(this Scene scene, string name)
    {
        return scene.Get(name).GetComponent<Text>().text;
    }

    public static string Sprite(this Scene scene, string name)
    {
        return scene.Get(name).GetComponent<Image>().sprite.name;
    }

    public static void Run(this Scene scene, params string[] commands)
    {
        foreach (string command in commands) Assert.Null(scene.Command(command));
    }

    /// <summary>What the action writes to standard output.</summary>
    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(old); }
        return output.ToString();
    }
}
