/*
 * Reduces a width and height to a whole-number ratio returned as (W, H). It searches for the
 * smallest integer H at which width/height times H, rounded to two decimals, equals a whole
 * number. All four overloads run the same search, taking either two ints or a Vector2, and the
 * debug variants also log the result.
 */
using UnityEngine;

public static class AspectRatio
{
    public static Vector2 GetAspectRatio(int x, int y)
    {

        // The float cast avoids integer division, which would turn 1920/1080 into 1.
        float val = (float)x / y;
        int tol = 0;

        while (true)
        {
            tol++;
            // For 1920x1080, val is about 1.7778, so tol 1 gives 1.78 and 2 gives 3.56, neither
            // whole, while tol 9 gives 16.00, so the result is (16, 9).
            if (System.Math.Round(val * tol, 2) == Mathf.RoundToInt(val * tol))
            {
                break;
            }
        }

        return new Vector2((float)System.Math.Round(val * tol, 2), tol);
    }

    public static Vector2 GetAspectRatio(Vector2 xy)
    {

        float val = xy.x / xy.y;
        int tol = 0;

        while (true)
        {
            tol++;
            if (System.Math.Round(val * tol, 2) == Mathf.RoundToInt(val * tol))
            {
                break;
            }
        }

        return new Vector2((float)System.Math.Round(val * tol, 2), tol);
    }

    public static Vector2 GetAspectRatio(int x, int y, bool debug)
    {

        float val = (float)x / y;
        int tol = 0;

        while (true)
        {
            tol++;
            if (System.Math.Round(val * tol, 2) == Mathf.RoundToInt(val * tol))
            {
                break;
            }
        }

        if (debug)
        {
            // The log shows the unrounded product, while the return value is rounded to two
            // decimals.
            Debug.Log("Aspect ratio is " + val * tol + ":" + tol + " (Resolution: " + x + "x" + y + ")");
        }

        return new Vector2((float)System.Math.Round(val * tol, 2), tol);
    }

    public static Vector2 GetAspectRatio(Vector2 xy, bool debug)
    {

        float val = xy.x / xy.y;
        int tol = 0;

        while (true)
        {
            tol++;
            if (System.Math.Round(val * tol, 2) == Mathf.RoundToInt(val * tol))
            {
                break;
            }
        }

        if (debug)
        {
            Debug.Log("Aspect ratio is " + val * tol + ":" + tol + " (Resolution: " + xy.x + "x" + xy.y + ")");
        }

        return new Vector2((float)System.Math.Round(val * tol, 2), tol);
    }

}
