/*
 * At Awake, repeats the sprite along the z axis. A template object copies the sprite, position and
 * rotation, and clones are stacked at steps of the unscaled z size and parented here. The original
 * renderer is then hidden.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatImage : MonoBehaviour {

	SpriteRenderer sprite;

	void Awake () {
		sprite = GetComponent<SpriteRenderer>();

		Vector3 size = new Vector3 (
			sprite.bounds.size.x / transform.localScale.x,
			sprite.bounds.size.y / transform.localScale.y,
			sprite.bounds.size.z / transform.localScale.z );

		GameObject tmp = new GameObject ();
		SpriteRenderer newSprite = tmp.AddComponent<SpriteRenderer> ();
		tmp.transform.position = transform.position;
		tmp.transform.rotation = transform.rotation;
		newSprite.sprite = sprite.sprite;

		GameObject go;
		// The template fills slot 0, so the clones start at i = 1.
		for (int i = 1, l = (int)Mathf.Round(sprite.bounds.size.z) * 1000; i < l; i ++) {
			go = Instantiate(tmp);
			go.transform.position = transform.position + new Vector3(0, 0, size.z) * i;
			go.transform.parent = transform;
		}
		tmp.transform.parent = transform;
		
		sprite.enabled = false;
	}
}
