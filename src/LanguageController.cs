/*
 * Localizes text by system language: on a Russian system Start overwrites two labels under
 * ScreenController's screens, and createTutorial builds the tutorial messages, Russian there and
 * English otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageController : MonoBehaviour
{
    private void Start()
    {
        // Any other system language keeps the labels as already set in the scene.
        if (Application.systemLanguage.ToString().Equals("Russian"))
        {
            SFun.getChildGameObject(GetComponent<ScreenController>().startScreen, "bestresult_text")
                .GetComponent<Text>().text = "Лучший результат";
            SFun.getChildGameObject(GetComponent<ScreenController>().soundMenu, "more_text").GetComponent<Text>().text =
                "Научись водить любую технику!";
        }
    }

    /// <summary>
    /// Both branches add the same seven messages in the same order, so a given index means the same
    /// step whichever language is returned; a new list is built on each call.
    /// </summary>
    public List<string> createTutorial()
    {
        List<string> list = new List<string>();
        if (Application.systemLanguage.ToString().Equals("Russian"))
        {
            list.Add("Запусти двигатель!");
            list.Add("Дави на рычаги, чтобы начать движение");
            list.Add("Следи за показателями приборов");
            list.Add("Уничтожай цели!");
            list.Add("Наведи прицел на цель и стреляй!");
            list.Add("Топливо на исходе! Собирай бочки и ящики, чтобы пополнить запас");
            list.Add("Вы можете продолжить!");
        }
        else
        {
            list.Add("Start engine!");
            list.Add("Push levers to start the movement");
            list.Add("Watch the performance of devices");
            list.Add("Destroy the target!");
            list.Add("Point the crosshairs at the target and shoot!");
            list.Add("Low on fuel! Collect the barrels and crates to refill");
            list.Add("You can go on!");
        }

        return list;
    }
}
