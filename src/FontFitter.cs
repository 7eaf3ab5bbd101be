/*
 * Sets the Text font size to the RectTransform height in whole units. Update keeps retrying each
 * frame while the stored height is 0, and SetSize forces a fresh reading.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour
{
    int height;

    void Update()
    {
        if (height == 0)
        {
            height = (int)GetComponent<RectTransform>().rect.height;
            if (height > 0)
            {
                GetComponent<Text>().fontSize = height;
            }
        }
    }

    public void SetSize()
    {
        height = (int)GetComponent<RectTransform>().rect.height;
        if (height > 0)
        {
            GetComponent<Text>().fontSize = height;

        }
    }
}
