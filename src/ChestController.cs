/*
 * Holds a chest's item list and keeps it in PlayerPrefs under keys built from the building id and
 * the slot index. In the "Game" scene, Start restores saved slots. UpdateInventory binds the
 * chest's UI slots, which write those keys, and Clear deletes the keys when the building is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class ChestController : MonoBehaviour {

	private ItemDatabase database;

	public List<Item> items = new List<Item>();

	// Use this for initialization
	void Start () {
		if (SceneManager.GetActiveScene ().name == "Game") {
			database = GameObject.FindGameObjectWithTag ("GameController").GetComponent<ItemDatabase> ();
			for (int i = 0; i < items.Count; i++) {
				// A slot is restored only if its saved value is above zero. Only indexes already
				// present in items are read. Example key for building id 3, slot 0: "Ch_3S_0v_".
				if (PlayerPrefs.GetInt ("Ch_" + GetComponent<BuildingController> ().id + "S_" + i + "v_") > 0) {
					items [i] = database.GetItem (PlayerPrefs.GetInt ("Ch_" + GetComponent<BuildingController> ().id + "S_" + i + "id_"));
					items [i].itemValue = PlayerPrefs.GetInt ("Ch_" + GetComponent<BuildingController> ().id + "S_" + i + "v_");

				}
			}
		}
	}

	public void UpdateInventory(GameObject chest){
		// Child i of the chest UI object is paired with items[i], so the UI needs at least
		// items.Count children. currChest is set before UpdateSlot because UpdateSlot builds its
		// save keys from it.
		for (int i = 0; i < items.Count; i++) {
			chest.transform.GetChild (i).GetComponent<ChestSlotController> ().currChest = this;
			chest.transform.GetChild (i).GetComponent<ChestSlotController> ().UpdateSlot (items [i]);
		}
	}

	public void Clear(){
		for (int i = 0; i < items.Count; i++) {
			PlayerPrefs.DeleteKey ("Ch_" + GetComponent<BuildingController> ().id + "S_" + i + "id_");
			PlayerPrefs.DeleteKey ("Ch_" + GetComponent<BuildingController> ().id + "S_" + i + "v_");
		}
	}
}
