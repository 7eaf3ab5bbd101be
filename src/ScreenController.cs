using System;
using UnityEngine;
using Wazzapps;

//показ и скрытие экранов игры
public class ScreenController : MonoBehaviour
{
    public GameObject startScreen;
    public GameObject soundMenu;
    public GameObject gameScreen;
    public GameObject endGame;
    public GameObject tutorialMenu;

    /// <summary>
    /// Rewarded videos watched; continue is offered below 2.
    /// </summary>
    public static int countShowAd;

    public void ShowEndMenu()
    {
        endGame.SetActive(true);
    }

    public void CloseEndMenu()
    {
        endGame.SetActive(false);
    }

    public void ShowStartScreen()
    {
        startScreen.SetActive(true);
    }

    public void CloseSoundMenu()
    {
        soundMenu.SetActive(false);
    }

    /// <summary>
    /// Asks for an interstitial at most once in 5 minutes and stores when it was asked.
    /// </summary>
    public void showAd()
    {
        if (SFun.checkRenvanexAdShow())
        {
            WazzappsAds.ShowInterstitial();
            PlayerPrefs.SetString("wazzad_showtime", DateTime.Now.ToBinary().ToString());
        }
    }
}
