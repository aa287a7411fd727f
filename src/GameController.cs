/*
 * Saves, restores and tracks placed buildings in PlayerPrefs. In non-menu scenes it also spawns
 * floating pickups at random intervals. A building's slot number is its BuildingController.id, its
 * index in buildings, and the number in its save keys. Slots marked -1 in storage are loaded as
 * empty and listed in emptySlots for reuse. Start picks the prefab array first, because
 * LoadBuildings instantiates from it by saved prefab id.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class GameController : MonoBehaviour {

	public PlayerController ptroller;
	public GameObject[] buildingsPrefabs;
	public GameObject[] menuPrefabs;
	public GameObject[] pickups;
	public BuildingController[] startBase;

	public List<int> emptySlots = new List<int>();
	public List<BuildingController> buildings = new List<BuildingController>();

	private int buildedCount;

	public bool menu;

	void Awake(){
	}

	void Start () {
		if (!menu) {
			StartCoroutine (Spawner ());
			buildingsPrefabs = ptroller.buildings;
		} else {
			buildingsPrefabs = menuPrefabs;
		}
		
		// When "FL" is positive, the three start-base buildings in the scene are destroyed and
		// every saved slot is rebuilt. Otherwise the start base is saved as fresh buildings.
		if(PlayerPrefs.GetInt("FL", 0) > 0){
			for (int i = 0; i < 3; i++) {
				Destroy (startBase [i].gameObject);
			}
			LoadBuildings ();
		}else{
			NewGameBuilding ();
		}
	}

	void NewGameBuilding(){
		for (int i = 0; i < 3; i++) {
			startBase [i].OnBuild ();
			// Each start-base building is saved with prefab id 0 and takes the next free slot
			// through OnSaveBuilding.
			OnSaveBuilding (startBase[i].transform.position, startBase[i].transform.eulerAngles, 0, startBase[i]);
		}
	}

	void LoadBuildings(){
		// "BC" holds how many slots have ever been used, and the loop reads each one.
		buildedCount = PlayerPrefs.GetInt ("BC", buildedCount);
		for (int i = 0; i < buildedCount; i++) {

			// Key layout example: slot 2 holding prefab 5 stores "b:2_id" = 5 and its x position
			// under "b:2_id:5_t.p.x". Because the prefab id is part of the transform keys, they
			// can only be read back after reading "b:2_id".
			if (PlayerPrefs.GetInt ("b:" + i + "_id") > -1) {
				int id = PlayerPrefs.GetInt ("b:" + i + "_id");
				Vector3 position = new Vector3 (PlayerPrefs.GetFloat ("b:" + i + "_id:" + id + "_t.p.x"), PlayerPrefs.GetFloat ("b:" + i + "_id:" + id + "_t.p.y"), PlayerPrefs.GetFloat ("b:" + i + "_id:" + id + "_t.p.z"));
				Quaternion rot = Quaternion.Euler (PlayerPrefs.GetFloat ("b:" + i + "_id:" + id + "_t.r.x"), PlayerPrefs.GetFloat ("b:" + i + "_id:" + id + "_t.r.y"), PlayerPrefs.GetFloat ("b:" + i + "_id:" + id + "_t.r.z"));
				GameObject building = Instantiate (buildingsPrefabs[id], position, rot);
				// The instance takes its slot number as its id, so chest save keys and a later
				// RemoveBuilding point to this slot.
				building.GetComponent<BuildingController> ().id = i;
				building.GetComponent<BuildingController>().OnBuild();
				buildings.Add (building.GetComponent<BuildingController>());
			} else {
				// An entry is still added for an empty slot so that list indexes stay equal to
				// slot numbers.
				buildings.Add (new BuildingController ());
				emptySlots.Add (i);
			}
		}
	}

	public void OnSaveBuilding(Vector3 position, Vector3 rotation, int prefabId, BuildingController controller){
		// The break means only the first empty slot is used. Example: with emptySlots [2, 7], the
		// building gets id 2 and the list becomes [7].
		if (emptySlots.Count > 0) {
			for (int i = 0; i < emptySlots.Count; i++) {
				controller.id = emptySlots [i];
				PlayerPrefs.SetFloat ("b:" + emptySlots[i] + "_id:" + prefabId + "_t.p.x", position.x);
				PlayerPrefs.SetFloat ("b:" + emptySlots[i] + "_id:" + prefabId + "_t.p.y", position.y);
				PlayerPrefs.SetFloat ("b:" + emptySlots[i] + "_id:" + prefabId + "_t.p.z", position.z);
				PlayerPrefs.SetFloat ("b:" + emptySlots[i] + "_id:" + prefabId + "_t.r.x", rotation.x);
				PlayerPrefs.SetFloat ("b:" + emptySlots[i] + "_id:" + prefabId + "_t.r.y", rotation.y);
				PlayerPrefs.SetFloat ("b:" + emptySlots[i] + "_id:" + prefabId + "_t.r.z", rotation.z);
				PlayerPrefs.SetInt ("b:" + emptySlots[i] + "_id", prefabId);

				buildings [emptySlots [i]] = controller;
				emptySlots.RemoveAt (i);
				break;
			}
		} else {
			// With no free slot, the building is appended at buildedCount, which is then
			// incremented and saved as "BC" for the next load.
			controller.id = buildedCount;
			PlayerPrefs.SetFloat ("b:" + buildedCount + "_id:" + prefabId + "_t.p.x", position.x);
			PlayerPrefs.SetFloat ("b:" + buildedCount + "_id:" + prefabId + "_t.p.y", position.y);
			PlayerPrefs.SetFloat ("b:" + buildedCount + "_id:" + prefabId + "_t.p.z", position.z);
			PlayerPrefs.SetFloat ("b:" + buildedCount + "_id:" + prefabId + "_t.r.x", rotation.x);
			PlayerPrefs.SetFloat ("b:" + buildedCount + "_id:" + prefabId + "_t.r.y", rotation.y);
			PlayerPrefs.SetFloat ("b:" + buildedCount + "_id:" + prefabId + "_t.r.z", rotation.z);
			PlayerPrefs.SetInt ("b:" + buildedCount + "_id", prefabId);

			buildedCount++;
			PlayerPrefs.SetInt ("BC", buildedCount);
			buildings.Add (controller);
		}
	}

	public void RemoveBuilding(BuildingController controller){
		// Marking the slot -1 makes LoadBuildings treat it as empty next session. It is not added
		// to emptySlots here, so buildings placed in the same session append new slots.
		PlayerPrefs.SetInt ("b:" + controller.id + "_id", -1);
		buildings [controller.id] = null;
	}

	public void EnableColliders(string tag){
		for (int i = 0; i < buildings.Count; i++) {
			// Entries removed by RemoveBuilding are null and are skipped.
			if (buildings[i] != null) {
				buildings [i].EnableCollidersWithTag (tag);
			}
		}
	}

	public void DisableCollidres(){
		for (int i = 0; i < buildings.Count; i++) {
			if (buildings[i] != null) {
				buildings [i].DisableAfterBuild ();
			}
		}
	}

	IEnumerator Spawner(){
		// Each round spawns 1 to 3 pickups, chosen from pickups[0..2], at a random x between -30
		// and 30, the prefab's own y, and this object's z. For each one, a roll of 5 on 0..5 (a 1
		// in 6 chance) adds an extra pickup. If an ad is ready, that extra is pickups[4] one time
		// in three and pickups[3] otherwise. If no ad is ready, it is always pickups[3].
		int spawns = Random.Range (1, 4);
		for (int i = 0; i < spawns; i++) {
			int r = Random.Range (0, 3);
			Instantiate (pickups[r], new Vector3(Random.Range(-30f, 30f), pickups[r].transform.position.y, transform.position.z), pickups[r].transform.rotation);
			if(Random.Range(0, 6) == 5){
				if (Advertisement.IsReady ()) {
					if (Random.Range (0, 3) == 0) {
						Instantiate (pickups [4], new Vector3 (Random.Range (-30f, 30f), pickups [4].transform.position.y, transform.position.z), pickups [4].transform.rotation);
					} else {
						Instantiate (pickups [3], new Vector3 (Random.Range (-30f, 30f), pickups [3].transform.position.y, transform.position.z), pickups [3].transform.rotation);
					}
				} else {
					Instantiate (pickups [3], new Vector3(Random.Range(-30f, 30f), pickups [3].transform.position.y, transform.position.z), pickups [3].transform.rotation);
				}
			}
		}
		// After 4 to 10 seconds the coroutine starts a new Spawner and ends, so exactly one spawn
		// loop stays active.
		yield return new WaitForSeconds (Random.Range (4f, 10f));
		StartCoroutine (Spawner ());
	}
}
