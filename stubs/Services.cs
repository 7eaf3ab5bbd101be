// Stand-ins for the ad networks and the phone: Unity Ads (UnityEngine.Advertisements), the
// Wazzapps ads and cross-promotion button, AdmobController and AndroidExtras. No ad network is
// reached: no video is ready, no button loads and no interstitial shows, unless a test's own
// call supplies one.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Null: no video ready. Set only by a test's own call; Show then reports it.</summary>
        public static ShowResult? readyVideo;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode) { }

        public static bool IsReady() { return readyVideo != null; }

        public static bool IsReady(string zone) { return readyVideo != null; }

        public static void Show(string zone, ShowOptions options) { options.resultCallback(readyVideo.Value); }
    }
}

namespace Wazzapps
{
    public class SeeAlsoButton
    {
        public string Text;
        public Texture2D Texture;
    }

    public class WazzappsAds : MonoBehaviour
    {
        public static event Action ButtonLoaded;

        /// <summary>Null: nothing loads. Set only by a test's own call; LoadButton then announces it.</summary>
        public static SeeAlsoButton seeAlsoButton;

        public static void LoadButton()
        {
            if (seeAlsoButton != null && ButtonLoaded != null) ButtonLoaded();
        }

        /// <summary>Asks for an interstitial; none shows.</summary>
        public static void ShowInterstitial() { }
    }
}

public class AdmobController : MonoBehaviour
{
    public void Init(bool testMode) { }
}

public class AndroidExtras : MonoBehaviour
{
    public void showToast(string text) { Console.WriteLine("toast: " + text); }
}
