/*
 * Runs a bobber. Landing on Water freezes it and, after a random wait, spawns a splash and sets
 * the rod's catchFish flag, while a hit on any other surface before reaching water calls
 * rod.GetFish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BobberController : MonoBehaviour {

	public RodController rod;

	public GameObject splash;

	private Rigidbody _rb;

	private bool onwater;

	// Use this for initialization
	void Start () {
		_rb = GetComponent<Rigidbody> ();
	}

	private void OnTriggerEnter(Collider other){
		if (other.CompareTag ("Water")) {
			// Kinematic stops physics so the bobber stays where it lands, and onwater is never
			// reset here.
			_rb.isKinematic = true;
			onwater = true;

			StartCoroutine (WaitFish ());
		}
	}

	private IEnumerator WaitFish(){
		// The float Range gives a bite delay between 4 and 10 seconds.
		yield return new WaitForSeconds (UnityEngine.Random.Range(4f, 10f));
		Instantiate (splash, transform.position, transform.rotation);
		rod.catchFish = true;
	}

	private void OnCollisionEnter(Collision other){
		if (!onwater && !other.collider.CompareTag ("Player") && !other.collider.CompareTag ("Pickup")) {
			rod.GetFish ();
		}
	}
}
