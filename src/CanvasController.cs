/*
 * Drives the main game canvas. It toggles the inventory and crafting panels, switches between item
 * tabs and a separate hammer tab, shows item details and forwards craft requests to
 * CraftController. It also handles the pause prompt and death, both of which play the end
 * animation and then load the Menu scene. Ad logic shares the showAdd flag: a rewarded video that
 * finishes grants items and sets the flag, which stops the timed interstitial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class CanvasController : MonoBehaviour {

	private ItemLayerController iltroller;
	private InventoryController inventory;

	public ItemLayerController hammerL;

	public PlayerController player;
	public CraftController ctroller;
	public ItemDatabase database;

	public Canvas inventoryLayer;
	public GameObject craftLayer;

	public Image cross;

	public GameObject rewardLayer;

	public Animator endCanvasAnimator;

	public GameObject layerWithItem;
	public GameObject[] itemLayers;

	public Image inventoryBtn;
	public Sprite[] inventoryIcon;

	/// <summary>
	/// Indexes itemLayers: values 0 to 2 are normal tabs and 3 is the hammer tab.
	/// </summary>
	private int openLayer = 0;
	public bool open = false;
	private bool showAdd =  false;
	/// <summary>
	/// A value of -1 means no item detail is selected.
	/// </summary>
	private int currId = -1;

	public GameObject pauseLayer;

	// Use this for initialization
	void Start () {
		inventory = GetComponentInChildren<InventoryController> ();
		iltroller = GetComponent<ItemLayerController> ();
		StartCoroutine (VideoDelay ());
	}

	public void OnBonusBarrel() {
		rewardLayer.SetActive(true);
	}

	public void ShowRewardedAd()
	{
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
			rewardLayer.SetActive(false);
		}
	}

	/// <summary>
	/// After 160 seconds, shows one ad unless a rewarded video has already finished.
	/// </summary>
	private IEnumerator VideoDelay() {

		yield return new WaitForSeconds (160);

		if (!showAdd && Advertisement.IsReady()) {
			Advertisement.Show ();
			showAdd = true;
		}
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			showAdd = true;

			// Grants items 11 to 14, each with 3 to 7 units, because the integer upper bound is
			// excluded.
			for (int i = 11; i < 15; i++) {
				inventory.AddItem (i, Random.Range (3, 8));
			}

			// This holds one time in five, and then there is an even chance of one item 21 or of 1
			// to 3 of item 31.
			if (Random.Range (0, 5) == 4) {

				if (UnityEngine.Random.Range (0, 2) > 0) {
					inventory.AddItem(21, 1);
				} else {
					inventory.AddItem(31, Random.Range(1, 4));
				}

			}

			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	public void OnNoBonus() {
		rewardLayer.SetActive(false);
	}

	public void OnMenu() {
		GetComponent<Canvas> ().enabled = false;
		pauseLayer.SetActive (true);
	}

	public void Yes() {
		StartCoroutine (Loader());
	}

	public void No() {
		GetComponent<Canvas> ().enabled = true;
		pauseLayer.SetActive (false);
	}

	private IEnumerator Loader() {
		endCanvasAnimator.SetTrigger ("Die");
		pauseLayer.SetActive (false);

		yield return new WaitForSeconds (1f);

		SceneManager.LoadScene ("Menu");
	}

	public void OnOpenInventory () {
		cross.enabled = true;

		if (!open) {
			inventoryBtn.sprite = inventoryIcon [1];

			inventoryLayer.enabled = true;
			craftLayer.SetActive (true);
			open = true;

			// Opening from the hammer tab (3) returns to tab 0, so an item tab is showing.
			if (openLayer > 2) {
				ChangeLayer (0);
			}
		} else {
			currId = -1;

			inventoryBtn.sprite = inventoryIcon [0];
			layerWithItem.SetActive(false);

			inventoryLayer.enabled = false;
			craftLayer.SetActive (false);
			open = false;
		}
	}

	public void ChangeLayer(int id) {

		if (openLayer != id) {

			// Tabs below 3 just swap the visible panel.
			if (id < 3) {
				layerWithItem.SetActive(false);
				itemLayers [openLayer].SetActive (false);
				openLayer = id;
				itemLayers [openLayer].SetActive (true);
			} else {

				// The hammer tab first closes the inventory and cancels any building, hides the
				// crosshair, and shows database item 15 in hammerL.
				if (open) {
					OnOpenInventory ();
				}

				if (player.building) {
					player.CancelBuild (true);
				}
					
				cross.enabled = false;
				hammerL.UpdateWindow (database.items[15]);
				layerWithItem.SetActive(false);
				itemLayers [openLayer].SetActive (false);
				openLayer = id;
				itemLayers [openLayer].SetActive (true);
			}

		} else {

			// Picking the hammer tab again brings back the crosshair and tab 0.
			if (openLayer == 3) {
				cross.enabled = true;
				ChangeLayer (0);
			}

		}
	}

	public void ChangeItem(int id) {

		// Picking the same item twice hides its details and clears the selection.
		if (currId != id) {
			iltroller.UpdateWindow (database.items [id]);
			currId = id;
			layerWithItem.SetActive(true);
		} else {
			currId = -1;
			layerWithItem.SetActive(false);
		}

	}

	public void CraftBtn() {

		// Item 14 uses MakingRope and every other item uses MakingButt; either way the window is
		// then refreshed so updated values show.
		if (iltroller.showItem.itemId == 14) {
			ctroller.MakingRope ();
			iltroller.UpdateWindow (database.items [currId]);
		} else {
			ctroller.MakingButt (iltroller.showItem.itemId);
			iltroller.UpdateWindow (database.items [currId]);

		}
	}

	public void YouDie() {
			GetComponent<Canvas> ().enabled = false;
			endCanvasAnimator.SetTrigger ("Die");
		StartCoroutine (DieLoader ());
	}

	private IEnumerator DieLoader() {
		// Clears all saved PlayerPrefs, and the 1.1 second wait lets the Die animation play before
		// the menu loads.
		PlayerPrefs.DeleteAll ();

		yield return new WaitForSeconds (1.1f);
		SceneManager.LoadScene ("Menu");
	}
}
