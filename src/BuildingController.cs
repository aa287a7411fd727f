/*
 * Tracks a placed building's hit points and switches its colliders between build states. OnBuild
 * caches the colliders of all children, and it must run before DisableAfterBuild or
 * EnableCollidersWithTag, because both loop over that cache. Buildings that also carry a
 * NetController, ChestController or StationController keep their trigger colliders. When hit
 * points run out, the building unregisters from GameController, wipes any chest save data and
 * destroys itself.
 */
using UnityEngine;

public class BuildingController : MonoBehaviour {

	private GameController gtroller;

	public string name;
	Collider[] _cs;
	public int id;
	public float currHp = 100;
	private bool needTrigger;

	// Use this for initialization
	void Start () {
		gtroller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();

		if (GetComponent<NetController> () || GetComponent<ChestController> () || GetComponent<StationController>()) {
			needTrigger = true;
		}
	}

	/// <summary>
	/// A negative dmg heals, capped at 100. Once currHp is at or below 0, later calls do nothing,
	/// so Clear runs only once. Example: with currHp 30, a dmg of 50 leaves -20, which triggers
	/// Clear and then Destroy.
	/// </summary>
	public void GetDamage(float dmg){
		if (currHp <= 0) {
			return;
		}
		currHp -= dmg;
		if (currHp > 100) {
			currHp = 100;
		}
		if (currHp <= 0) {
			Clear ();
			Destroy (gameObject);
		}
	}

	public void DisableAfterBuild(){
		for (int i = 0; i < _cs.Length; i++) {
			if (_cs[i].isTrigger && !needTrigger) {
				_cs [i].enabled = false;
			}
		}
	}

	public void EnableCollidersWithTag(string tag){
		for (int i = 0; i < _cs.Length; i++) {
			if (_cs[i].isTrigger && _cs[i].CompareTag(tag)) {
				_cs [i].enabled = true;
			}
		}
	}

	public void OnBuild(){
		_cs = GetComponentsInChildren<Collider>();
		for (int i = 0; i < _cs.Length; i++) {
			// Solid colliders are always enabled. Trigger colliders are enabled only on nets,
			// chests and stations, which matches the needTrigger test in DisableAfterBuild.
			if(!_cs[i].isTrigger || GetComponent<NetController>() || GetComponent<ChestController>() || GetComponent<StationController>()){
				_cs [i].enabled = true;
			}
		}
	}

	void Clear(){
		gtroller.RemoveBuilding (this);
		if (GetComponent<ChestController> ()) {
			GetComponent<ChestController> ().Clear ();
		}
	}
}
