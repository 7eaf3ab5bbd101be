/*
 * Static helpers for scenes and UI: a hierarchy search, sprite-to-texture extraction, hex color
 * conversion, a coroutine that checks a web request, sizes computed from anchors, and a check of
 * whether five minutes have passed since a stored time.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class SFun
{
	public static GameObject getChildGameObject(GameObject fromGameObject, string withName) {
	    // Passing true includes inactive objects and the root itself, so the first match in that
	    // order wins; null when none match.
	    Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>(true);
	    foreach (Transform t in ts) if (t.gameObject.name == withName) return t.gameObject;
	    return null;
	}

	public static GameObject getParentGameObject(GameObject fromGameObject, int count) {
	    Transform parent = fromGameObject.transform.parent;
		// count counts extra levels above the direct parent, so 0 returns the parent and 1 the
		// grandparent.
		for (int i = 0; i < count; i ++) {
			parent = parent.parent;
		}
		return parent.gameObject;
	}

	public static Texture2D textureFromSprite(Sprite sprite)
	{
	    // A sprite narrower than its texture gets its textureRect pixels copied into a new
	    // texture; otherwise the shared texture itself is returned.
	    if(sprite.rect.width != sprite.texture.width){
	        Texture2D newText = new Texture2D((int)sprite.rect.width,(int)sprite.rect.height);
	        Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, 
	                                                 (int)sprite.textureRect.y, 
	                                                 (int)sprite.textureRect.width, 
	                                                 (int)sprite.textureRect.height );
	        newText.SetPixels(newColors);
	        newText.Apply();
	        return newText;
	    } else
	        return sprite.texture;
	}

	public static string ColorToHex(Color32 color)
    {
        // Alpha is dropped, so (255, 128, 0, 255) gives "FF8000".
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color HexToColor(string hex)
    {
        // Reads eight hex digits as RRGGBBAA; a shorter string makes Substring throw.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r,g,b,a);
    }
    /// <summary>
    /// Waits for the request to finish, then calls action with false if it reported an error and
    /// true otherwise.
    /// </summary>
    public static IEnumerator checkInternetConnection(Action<bool> action){
        WWW www = new WWW("http://dordevel.org");
        yield return www;
        if (www.error != null) {
            action (false);
        } else {
            action (true);

        }
    }

    // delta - направление (-1, 1)
    public static void moveInHierarchy(int delta, GameObject go)
    {
        int currIndex = go.transform.GetSiblingIndex();
        go.transform.SetSiblingIndex(currIndex + delta);
    }
    public static Vector2 getSizeGameObject(GameObject go){
        // Screen size times the anchor span, ignoring offsets: anchors 0.25 to 0.75 on a
        // 1920-pixel screen give 960.
        float rWidth= Screen.width * (go.GetComponent<RectTransform>().anchorMax.x - go.GetComponent<RectTransform>().anchorMin.x);
        float rHeight = Screen.height * (go.GetComponent<RectTransform>().anchorMax.y - go.GetComponent<RectTransform>().anchorMin.y);
        return new Vector2(rWidth,rHeight);
    }
    public static Vector2 getSizeGameObjectChild(GameObject goParent,GameObject goChild){
        float rWidth= Screen.width * (goChild.GetComponent<RectTransform>().anchorMax.x - goChild.GetComponent<RectTransform>().anchorMin.x) *(goParent.GetComponent<RectTransform>().anchorMax.x - goParent.GetComponent<RectTransform>().anchorMin.x);
        float rHeight = Screen.height * (goChild.GetComponent<RectTransform>().anchorMax.y - goChild.GetComponent<RectTransform>().anchorMin.y) * (goParent.GetComponent<RectTransform>().anchorMax.y - goParent.GetComponent<RectTransform>().anchorMin.y);
        return new Vector2(rWidth,rHeight);
    }
    public static bool checkRenvanexAdShow(){

        DateTime now = DateTime.Now;
        if (PlayerPrefs.GetString ("wazzad_showtime").Equals (string.Empty)) {
            return true;
        }
        // The string is parsed as a DateTime.ToBinary value. Minutes are truncated to a long, so
        // 5.9 minutes gives 5 and the method returns false.
        long x = Convert.ToInt64 (PlayerPrefs.GetString ("wazzad_showtime"));
        DateTime sub = DateTime.FromBinary (x);
        long totalTime = (long)now.Subtract(sub).TotalMinutes;
        if (totalTime  > 5) {
            return true;
        }
        return false;
    }
}
