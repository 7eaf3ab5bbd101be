/*
 * At start, replaces the Image sprite with the russian sprite when the system language is Russian.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLocalizer : MonoBehaviour {

    public Sprite russian;

	void Start () {
        if (Application.systemLanguage.ToString() == "Russian")
        {
            GetComponent<Image>().sprite = russian;
        }
    }
	
	void Update ()
    {
    }
}
