/*
 * Destroys its GameObject once the particle system is no longer alive. Objects named with
 * "explosion" also play their sound when disablesound is 0 and draw at sorting order 2.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour {

	private ParticleSystem ps;
	
	public void Start() {
		ps = GetComponent<ParticleSystem>();
        if (gameObject.name.Contains("explosion")) {
            AudioSource audio = GetComponent<AudioSource>();
            if (PlayerPrefs.GetInt("disablesound") == 0) {
                audio.Play();
            }
            GetComponent<Renderer>().sortingOrder = 2;
        }
	}
	
	public void Update() {
		if(ps && !ps.IsAlive() ) {
			Destroy(gameObject);
		}
	}
}
