/*
 * Each test starts from Play.New's first-launch state, drives the scene with text commands and
 * single frames, sets the game's static fields directly, and reads the result back from the UI,
 * sounds and static values. The last test serves HTTP answers from a local listener that acts as
 * the default proxy.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void FuelGaugeBandsAndLowFuelLatch()
    {
        Scene s = Play.New(hintsDone: true);
        s.Run("engine");
        // One value per gauge band, in rising order, so the i-th value must show sprite "fuel" +
        // i; for example 60 is index 2 and expects "fuel2".
        float[] fuel = { 10, 30, 60, 80, 110, 140, 160, 190 };
        for (int i = 0; i < fuel.Length; i++)
        {
            MainController.allFuel = fuel[i];
            s.Frame();
            Assert.Equal("fuel" + i, s.Sprite("fuel_level"));
        }
        MainController.allFuel = 60;
        s.Frame();
        // With the sound stopped while at 60, the drop to 30 must light the lamp without
        // restarting the sound; with hints done, the tutorial menu stays hidden.
        s.main.fuelS.Stop();
        MainController.allFuel = 30;
        s.Frame();
        Assert.True(s.Get("fuel_lamp").activeSelf);
        Assert.False(s.main.fuelS.isPlaying);
        Assert.False(s.screens.tutorialMenu.activeSelf);
        MainController.allFuel = 80;
        s.Frame();
        Assert.False(s.Get("fuel_lamp").activeSelf);
    }

    [Fact]
    public void ContinueIsOfferedOnlyWithAReadyVideoAndUnderTwoShows()
    {
        Scene s = Play.New(hintsDone: true);
        // A Skipped result does not count as a finished view: "continue" leaves the end screen up
        // and fuel at 0.
        Advertisement.readyVideo = ShowResult.Skipped;
        MainController.allFuel = 0;
        s.Run("engine", "continue");
        Assert.True(s.screens.endGame.activeSelf);
        Assert.Equal(0, MainController.allFuel);
        Advertisement.readyVideo = ShowResult.Finished;
        // Two Finished views each bring the game back; on the third run-out the end screen shows
        // with no continue button.
        for (int shown = 0; shown < 2; shown++)
        {
            MainController.allFuel = 0;
            // The short wait gives the frame loop time to notice the empty tank and open the end
            // screen.
            s.Run("wait 0.1");
            Assert.True(s.Get("continue").activeSelf);
            s.Run("continue");
            Assert.False(s.screens.endGame.activeSelf);
        }
        MainController.allFuel = 0;
        s.Run("wait 0.1");
        Assert.True(s.screens.endGame.activeSelf);
        Assert.False(s.Get("continue").activeSelf);
    }

    [Fact]
    public void TargetNameWithoutDigitsIsNotScored()
    {
        Scene s = Play.New(hintsDone: true);
        GameObject target = GameObject.Find("target0");
        // With no digits left in the name, the hit target stays in the scene and the counter stays
        // at "0".
        target.name = "targetX";
        target.transform.position = new Vector3(0, 10, 200);
        s.Run("fire", "wait 3");
        Assert.NotNull(GameObject.Find("targetX"));
        Assert.Equal("0", s.Text("targets_count"));
    }

    [Fact]
    public void HelpersFindCopyConvertAndMeasure()
    {
        Scene s = Play.New(play: false);
        GameObject arrow = s.Get("speedometer_arrow");
        Assert.Same(s.cabin, SFun.getParentGameObject(arrow, 0));
        Assert.Same(s.canvas, SFun.getParentGameObject(arrow, 1));
        int index = arrow.transform.GetSiblingIndex();
        // A step of 1 raises the sibling index by one.
        SFun.moveInHierarchy(1, arrow);
        Assert.Equal(index + 1, arrow.transform.GetSiblingIndex());
        Assert.Equal(192, SFun.getSizeGameObject(s.Get("barrel")).x, 2);
        Assert.Equal(270, SFun.getSizeGameObjectChild(s.Get("radar"), s.Get("radar_points")).y, 2);

        Texture2D texture = new Texture2D(4, 4);
        Color[] pixels = new Color[16];
        for (int i = 0; i < 16; i++) pixels[i] = new Color(i / 16f, 0, 0, 1);
        texture.SetPixels(pixels);
        // The sprite covers only the 2×2 area at (2,1), so a new texture holding just those pixels
        // is expected; a sprite covering the whole texture returns the source texture itself.
        Texture2D part = SFun.textureFromSprite(Sprite.Create(texture, new Rect(2, 1, 2, 2), new Vector2(0.5f, 0.5f)));
        Assert.Equal(texture.GetPixels(2, 1, 2, 2), part.GetPixels(0, 0, 2, 2));
        Assert.Same(texture, SFun.textureFromSprite(Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))));

        // The hex string leaves out alpha. The parser needs all eight digits, alpha included, and
        // throws on six.
        Assert.Equal("FF8000", SFun.ColorToHex(new Color32(255, 128, 0, 64)));
        Assert.Equal((Color)new Color32(255, 128, 0, 64), SFun.HexToColor("FF800040"));
        Assert.Throws<ArgumentOutOfRangeException>(() => SFun.HexToColor("FF8000"));

        // No stored time returns true. 5.9 minutes ago returns false and 6.1 minutes ago returns
        // true, so the cutoff lies between them.
        Assert.True(SFun.checkRenvanexAdShow());
        PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-5.9).ToBinary().ToString());
        Assert.False(SFun.checkRenvanexAdShow());
        PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.AddMinutes(-6.1).ToBinary().ToString());
        Assert.True(SFun.checkRenvanexAdShow());
    }

    [Fact]
    public void InternetCheckFollowsTheAnswer()
    {
        Scene s = Play.New(play: false);
        // Port 0 lets the system pick a free port. HttpClient requests that use the default proxy
        // then reach this listener.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        IWebProxy old = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            Assert.True(Check(s, listener, "200 OK"));
            Assert.False(Check(s, listener, "503 Service Unavailable"));
        }
        finally
        {
            // Restored in finally so later tests do not send requests to a stopped listener.
            HttpClient.DefaultProxy = old;
            listener.Stop();
        }
    }

    /// <summary>
    /// Serves one reply with the given status, then pumps frames for up to 500 × 10 ms while the
    /// coroutine runs; returns null if the callback never fires.
    /// </summary>
    static bool? Check(Scene s, TcpListener listener, string status)
    {
        bool? result = null;
        Task answer = Task.Run(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                StreamReader reader = new StreamReader(client.GetStream());
                // Reads the request headers up to the blank line before replying.
                while (reader.ReadLine() != "") { }
                byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                client.GetStream().Write(reply, 0, reply.Length);
            }
        });
        s.main.StartCoroutine(SFun.checkInternetConnection(ok => result = ok));
        for (int i = 0; i < 500 && result == null; i++)
        {
            Thread.Sleep(10);
            s.Frame();
        }
        // The wait is bounded so a request that never comes does not hang the test.
        answer.Wait(1000);
        return result;
    }
}
