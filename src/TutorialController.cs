using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//подсказки обучения поверх кабины
public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Hint texts, zero-based: tutorText[0] is hint 1.
    /// </summary>
    public static List<string> tutorText = new List<string>();

    /// <summary>
    /// True while a hint is up and may be ended; closeTutor then marks it done.
    /// </summary>
    public bool endTutor;

    private int tutorNumber;//номер открытой подсказки
    private Transform menuParent;//исходный родитель подсказки
    private int menuIndex;//исходная позиция подсказки

    void Awake()
    {
        tutorText = GetComponent<LanguageController>().createTutorial();
    }

    /// <summary>
    /// Shows the overlay with the text, moved just before the named object so that object stays
    /// above it.
    /// </summary>
    public void showTutor(int tutor, string text, string parentName, string objectName)
    {
        GameObject menu = GetComponent<ScreenController>().tutorialMenu;
        putBack(menu);
        tutorNumber = tutor;
        SFun.getChildGameObject(menu, "tutor_text").GetComponent<Text>().text = text;
        GameObject target = SFun.getChildGameObject(GameObject.Find(parentName), objectName);
        menuParent = menu.transform.parent;
        menuIndex = menu.transform.GetSiblingIndex();
        menu.transform.SetParent(target.transform.parent);
        menu.transform.SetSiblingIndex(target.transform.GetSiblingIndex());
        menu.SetActive(true);
        endTutor = true;
    }

    /// <summary>
    /// Hides the overlay. An ended hint is remembered as done and the hint after it shows.
    /// </summary>
    public void closeTutor()
    {
        GameObject menu = GetComponent<ScreenController>().tutorialMenu;
        menu.SetActive(false);
        putBack(menu);
        if (!endTutor)
        {
            return;
        }
        endTutor = false;
        PlayerPrefs.SetInt("tutor" + tutorNumber, 1);
        if (tutorNumber == 1)
        {
            showTutor(2, tutorText[1], "cabin", "left_lever");
        }
        else if (tutorNumber == 2)
        {
            showTutor(3, tutorText[2], "cabin", "speedometer_arrow");
        }
        else if (tutorNumber == 4)
        {
            showTutor(5, tutorText[4], "cabin", "target");
        }
        else if (tutorNumber == 6)
        {
            showTutor(7, tutorText[6], "cabin", "left_lever");
        }
        else
        {
            return;
        }
        // Hints 3 and 7 close by a tap, 2 and 5 by an action.
        menu.GetComponent<Button>().enabled = tutorNumber == 3 || tutorNumber == 7;
    }

    private void putBack(GameObject menu)
    {
        if (menuParent != null)
        {
            menu.transform.SetParent(menuParent);
            menu.transform.SetSiblingIndex(menuIndex);
            menuParent = null;
        }
    }
}
