/*
 * Handles a projectile hitting something: it removes itself, and on a target also removes the
 * target, reports the target's number to MainController and spawns one explosion at the hit point.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject explosion;

    private bool startDestroy;

    private void Start()
    {
        GetComponent<MeshRenderer>().sortingOrder = 2;
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag.Contains("target"))
        {
            // Target names must contain digits; every non-digit is stripped, so "target12" gives
            // 12.
            int countDestroyed =
                int.Parse(Regex.Replace(col.gameObject.name, "[^0-9]", string.Empty));
            Destroy(col.gameObject);
            Destroy(gameObject);
            MainController.destroyedObject = countDestroyed;
            // Destroy is deferred to the end of the frame, so the name is still readable here.
            if (col.gameObject.name.Contains("target"))
                MainController.countRecord++;
        }
        else
        {
            Destroy(gameObject);
        }

        if (!startDestroy)
        {
            Instantiate(explosion, col.gameObject.transform.position, default(Quaternion));
            startDestroy = true;
            StartCoroutine(destroyTarget(1.5f));
        }
    }

    private IEnumerator destroyTarget(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Destroy(gameObject);
        startDestroy = false;
    }
}
