/*
 * Destroys its own object once the attached particle system is no longer playing, checked every
 * frame.
 */
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour {
    private ParticleSystem system;
	// Use this for initialization
	void Start () {
        system = GetComponent<ParticleSystem>();	
	}
	
	// Update is called once per frame
	void Update () {
        if (!system.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
