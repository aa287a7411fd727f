/*
 * A hook that is thrown, lands on water, gathers pickups and is reeled back. Drop detaches it with
 * an impulse and shows a line from the hook to a point beside the player. On entering Water it
 * freezes, becomes a trigger, and parents every Pickup within 0.2 units, plus any it touches
 * afterwards. Holding Attack pulls it toward the player at 6.5 units per second. Within 2 units it
 * snaps back to its saved local pose and sends AddItem to each collected child. Striking anything
 * other than a Player or Pickup before reaching water resets it and calls ReturnHandWithHook
 * instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

public class HookController : MonoBehaviour {
	public GameObject splash;

	private LineRenderer _lr;

	private Rigidbody _rb;
	private Collider _col;

	private InventoryController inventory;
	private ParticleSystem splashes;
	private PlayerController ptroller;

	private Vector3 startPos;
	private Vector3 startRotation;
	private Transform startTrans;

	public bool droped;
	public bool onwater;
	public bool translate;
	public bool canPickup;

	// Use this for initialization
	void Start () {
		// The starting local pose and parent are stored so both reset paths can restore them.
		// Start must therefore run before Drop.
		startPos = transform.localPosition;
		startRotation = transform.localEulerAngles;
		startTrans = transform.parent;

		// Child 0 is the rotating body and child 1 holds the splash particles, so collected
		// pickups begin at child index 2.
		splashes = transform.GetChild (1).GetComponent<ParticleSystem> ();
		ptroller = GetComponentInParent<PlayerController> ();
		_rb = GetComponent<Rigidbody> ();
		_col = GetComponent<Collider>();

		_lr = GetComponent<LineRenderer> ();
		_lr.enabled = false;
	}

	void Update(){
		if (droped) {
			_lr.SetPosition (0, transform.position);
			_lr.SetPosition (1, ptroller.transform.position + ptroller.transform.right * 0.3f + Vector3.up * 0.4f);
			if (onwater) {
				if (CrossPlatformInputManager.GetButtonDown ("Attack")) {
					translate = true;
					splashes.gameObject.SetActive (true);
					splashes.Play ();
				}
				if (CrossPlatformInputManager.GetButtonUp ("Attack")) {
					translate = false;
					splashes.Stop ();
				}
			}
		}

		if (translate) {
			// The target keeps the hook's own y, so it slides level toward the player. The 2-unit
			// check below still measures full 3D distance.
			transform.position = Vector3.MoveTowards (transform.position, new Vector3(ptroller.transform.position.x, transform.position.y, ptroller.transform.position.z), Time.deltaTime * 6.5f);
			if (Vector3.Distance (transform.position, ptroller.transform.position) < 2) {
				canPickup = true;
				splashes.gameObject.SetActive (false);
				translate = false;
				StartCoroutine (RotateHook (0));
				transform.SetParent (startTrans);
				transform.localPosition = startPos;
				transform.localEulerAngles = startRotation;
				_rb.isKinematic = true;
				_col.isTrigger = true;
				droped = false;
				_lr.enabled = false;
				AddLoot ();
			}
		}
	}

	void AddLoot(){
		// The loop counts down and stops at index 2, skipping the body and particle children.
		// Example: childCount 5 sends AddItem to children 4, 3 and 2.
		for (int i = transform.childCount; i > 2; i--) {
			transform.GetChild (i - 1).SendMessage ("AddItem");
		}
	}

	public void Drop(float force){
		_rb.isKinematic = false;
		// The impulse is forward times force times 20, plus one unit up. Example: force 0.5 gives
		// 10 forward and 1 up.
		_rb.AddForce (ptroller.transform.forward * force * 20f + Vector3.up, ForceMode.Impulse);
		_col.isTrigger = false;
		transform.SetParent (null);
		droped = true;
		_lr.enabled = true;
		StartCoroutine (RotateHook (130));
	}

	void OnTriggerEnter(Collider other){
		// Only a hook in flight, which is non-kinematic, reacts to water. After landing it is
		// kinematic, so later water contacts are ignored.
		if (other.CompareTag ("Water") && !_rb.isKinematic) {
			Instantiate (splash, transform.position, splash.transform.rotation);
			_rb.isKinematic = true;
			_col.isTrigger = true;
			onwater = true;
			Collider[] cls = Physics.OverlapSphere (transform.position, 0.2f);
			for (int i = 0; i < cls.Length; i++) {
				if (cls [i].CompareTag ("Pickup")) {
					cls [i].transform.SetParent (transform);
					// Disabling the pickup's collider stops it from being grabbed again. If it has
					// a PickupController, its speed is set to 0 while it rides on the hook.
					cls [i].GetComponent<Collider> ().enabled = false;
					if (cls [i].GetComponent<PickupController> ()) {
						cls [i].GetComponent<PickupController> ().speed = 0f;
					}
				}
			}
		}
		if (other.CompareTag ("Pickup") && onwater) {
			other.transform.SetParent (transform);
			other.GetComponent<Collider> ().enabled = false;
			if (other.GetComponent<PickupController> ()) {
				other.GetComponent<PickupController> ().speed = 0f;
			}
		}
	}

	void OnCollisionEnter(Collision other){
		// Collisions only happen while the collider is solid, which is between Drop and landing on
		// water.
		if (!onwater && !other.collider.CompareTag("Player") && !other.collider.CompareTag("Pickup")) {
			Debug.LogWarning ("nowater");
			translate = false;
			StartCoroutine (RotateHook (0));
			transform.SetParent (startTrans);
			transform.localPosition = startPos;
			transform.localEulerAngles = startRotation;
			_rb.isKinematic = true;
			_col.isTrigger = true;
			droped = false;
			_lr.enabled = false;
			ptroller.ReturnHandWithHook ();
		}
	}

	IEnumerator RotateHook(float value){
		Transform body = transform.GetChild (0);
		// The loop ends only when the angle exactly equals value, which MoveTowards reaches at 200
		// degrees per second. Example: turning from 130 back to 0 takes 0.65 seconds.
		for (float _v = body.localEulerAngles.x; _v != value;) {
			_v = Mathf.MoveTowards (_v, value, Time.deltaTime * 200);
			body.localEulerAngles = new Vector3 (_v, 0, 0);
			yield return null;
		}
	}
}
