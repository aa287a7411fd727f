/*
 * A placed building can hold one item and act as a cooking station, water purifier, crop plot or
 * tree plot, depending on which flag is set. StationSlot calls OnDropItem to place an input: that
 * shows a dish model and starts Cooking, which after 18.5 s replaces the item with the database
 * entry one id higher, or Growth, which scales the plant up to full size. OnGetItem clears the
 * visuals, coroutines and item. A PlayerPrefs key "SC:" plus the building id records that the
 * station holds something, and Start uses it to restore the finished result on load.
 * ShowStationSlot binds the shared panel to this station and remembers it, so that Cooking can
 * refresh it later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StationController : MonoBehaviour {
    AudioSource asource;

    public Item item;
    ItemDatabase database;
    public GameObject[] dishes;
    public ParticleSystem effect;
    /// <summary>
    /// The flags are checked in this order in ShowStationSlot, so if several are set, the first one
    /// decides the hint text.
    /// </summary>
    public bool cookingStation, waterPurifer, cropplot, treeCropplot;

    public bool finishGrowth;
    public float growthSpeed;

    GameObject slotStation;
    void Start () {
        database = GameObject.FindGameObjectWithTag("GameController").GetComponent<ItemDatabase>();
        // A saved value above zero means the station held an item; it comes back already finished,
        // even if it was saved mid-cook or mid-growth.
        if (PlayerPrefs.GetInt("SC:" + this.GetComponent<BuildingController>().id) > 0)
        {
            if (cookingStation)
            {
                // The saved codes 1, 2 and 3 pick dish 0, 1 or 2 and the cooked ids 23, 25 and 27;
                // child 1 of a dish is its cooked model.
                if (PlayerPrefs.GetInt("SC:" + this.GetComponent<BuildingController>().id) == 1)
                {
                    // database.items is indexed by item id here, which Cooking also relies on when
                    // it adds one to the id.
                    item = database.items[23];
                    dishes[0].transform.GetChild(1).gameObject.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("SC:" + this.GetComponent<BuildingController>().id) == 3)
                {
                    item = database.items[27];
                    dishes[2].transform.GetChild(1).gameObject.SetActive(true);
                }
                else if (PlayerPrefs.GetInt("SC:" + this.GetComponent<BuildingController>().id) == 2)
                {
                    item = database.items[25];
                    dishes[1].transform.GetChild(1).gameObject.SetActive(true);
                }
            }

            if (waterPurifer)
            {
                item = database.items[29];
                dishes[1].SetActive(true);
            }

            if (cropplot || treeCropplot)
            {
                dishes[0].transform.localScale = Vector3.one;
                // Only the crop plot restores an item; a tree plot keeps whatever item it already
                // holds.
                if (cropplot)
                {
                    item = database.items[26];
                }

                finishGrowth = true;
            }
        }
	}

    public void ShowStationSlot(GameObject slot)
    {
        slot.SetActive(true);
        // Cooking later uses the remembered panel, so it must have been shown at least once before
        // a cook finishes.
        slotStation = slot;
        slot.GetComponentInChildren<StationSlot>().currStation = this;
        // The panel gets this station's current item, which may be empty, raw or cooked.
        slot.GetComponentInChildren<StationSlot>().item = this.item;
        slot.GetComponentInChildren<StationSlot>().UpdateSlot();
        slot.GetComponentInChildren<StationSlot>().nameStation.text = this.GetComponent<BuildingController>().name;

        if (cookingStation)
        {
            slot.GetComponentInChildren<StationSlot>().informationText.text = "Put here raw food.";
        }
        else if (waterPurifer)
        {
            slot.GetComponentInChildren<StationSlot>().informationText.text = "Put here salt water.";
        }
        else if (cropplot)
        {
            slot.GetComponentInChildren<StationSlot>().informationText.text = "Put here a potato.";
        }
        else if (treeCropplot)
        {
            slot.GetComponentInChildren<StationSlot>().informationText.text = "Put here palm seed.";
        }
    }

    public void OnGetItem()
    {
        if (cookingStation)
        {
            // Each dish is cleared whether it held the raw id or the cooked id (raw plus one), and
            // both child models are hidden.
            if (item.itemId == 22 || item.itemId == 23)
            {
                dishes[0].transform.GetChild(0).gameObject.SetActive(false);
                dishes[0].transform.GetChild(1).gameObject.SetActive(false);
            }
            else if (item.itemId == 26 || item.itemId == 27)
            {
                dishes[2].transform.GetChild(0).gameObject.SetActive(false);
                dishes[2].transform.GetChild(1).gameObject.SetActive(false);
            }
            else if (item.itemId == 24 || item.itemId == 25)
            {
                dishes[1].transform.GetChild(0).gameObject.SetActive(false);
                dishes[1].transform.GetChild(1).gameObject.SetActive(false);
            }

            GetComponent<AudioSource>().Stop();
            // The string form can stop Cooking because OnDropItem starts it by name.
            StopCoroutine("Cooking");
        }
        
        if (waterPurifer)
        {
            dishes[0].SetActive(false);
            dishes[1].SetActive(false);
            GetComponent<AudioSource>().Stop();
            StopCoroutine("Cooking");
            effect.Stop();
        }

        if (cropplot || treeCropplot)
        {
            // Scale goes back to zero, so the next Growth starts from nothing.
            dishes[0].transform.localScale = Vector3.zero;
            dishes[0].SetActive(false);
            finishGrowth = false;
            StopCoroutine("Growth");
        }

        // Deleting the key makes a reload show the station as empty.
        PlayerPrefs.DeleteKey("SC:" + this.GetComponent<BuildingController>().id);
        item = new Item();
    }

    public void OnDropItem(Item _item)
    {
        if (cookingStation)
        {
            if (_item.itemId == 22)
            {
                // Codes 1, 3 and 2 record which dish holds food, for Start to restore; child 0 is
                // the raw model.
                PlayerPrefs.SetInt("SC:" + this.GetComponent<BuildingController>().id, 1);
                item = _item;
                dishes[0].transform.GetChild(0).gameObject.SetActive(true);

                effect.Play();
                StartCoroutine("Cooking", _item.itemId);
            }
            if (_item.itemId == 26)
            {
                PlayerPrefs.SetInt("SC:" + this.GetComponent<BuildingController>().id, 3);
                item = _item;
                dishes[2].transform.GetChild(0).gameObject.SetActive(true);

                effect.Play();
                StartCoroutine("Cooking", _item.itemId);
            }
            if (_item.itemId == 24)
            {
                PlayerPrefs.SetInt("SC:" + this.GetComponent<BuildingController>().id, 2);
                item = _item;
                dishes[1].transform.GetChild(0).gameObject.SetActive(true);

                effect.Play();
                StartCoroutine("Cooking", _item.itemId);
            }
        }
        else
        {
            // All other station types store 1, since Start only checks that the value is above
            // zero.
            PlayerPrefs.SetInt("SC:" + this.GetComponent<BuildingController>().id, 1);
        }

        if (waterPurifer)
        {
            // For the purifier, dish 0 shows the input and Cooking swaps it for dish 1 when done.
            dishes[0].SetActive(true);
            item = _item;

            effect.Play();
            StartCoroutine("Cooking", _item.itemId);
        }

        if (cropplot || treeCropplot)
        {
            dishes[0].SetActive(true);
            if (cropplot)
            {
                // The tree plot does not store the dropped item and only starts growing.
                item = _item;
            }
            
            StartCoroutine("Growth");
        }
    }

    IEnumerator Growth()
    {
        while (!finishGrowth)
        {
            // Each axis moves toward 1 at growthSpeed per second; from zero scale and with
            // growthSpeed 0.05, growth takes 20 s.
            dishes[0].transform.localScale = Vector3.MoveTowards(dishes[0].transform.localScale, Vector3.one, Time.deltaTime * growthSpeed);

            if (dishes[0].transform.localScale.x == 1f) finishGrowth = true;
            
            yield return null;
        }
    }


    IEnumerator Cooking(int id)
    {
        GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(18.5f);
        GetComponent<AudioSource>().Stop();

        // The held item maps raw to result as 22 to 23, 26 to 27, 24 to 25 and 28 to 29, each on
        // its own dish.
        if (item.itemId == 22)
        {
            dishes[0].transform.GetChild(0).gameObject.SetActive(false);
            item = database.items[item.itemId + 1];

            // The panel is refreshed only if it is still bound to this station, because another
            // station may have taken it over meanwhile.
            if (slotStation.GetComponentInChildren<StationSlot>().currStation == this)
            {
                slotStation.GetComponentInChildren<StationSlot>().item = item;
                slotStation.GetComponentInChildren<StationSlot>().UpdateSlot();
            }

            dishes[0].transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (item.itemId == 26)
        {
            dishes[2].transform.GetChild(0).gameObject.SetActive(false);
            item = database.items[item.itemId + 1];

            if (slotStation.GetComponentInChildren<StationSlot>().currStation == this)
            {
                slotStation.GetComponentInChildren<StationSlot>().item = item;
                slotStation.GetComponentInChildren<StationSlot>().UpdateSlot();
            }

            dishes[2].transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (item.itemId == 24)
        {
            dishes[1].transform.GetChild(0).gameObject.SetActive(false);
            item = database.items[item.itemId + 1];

            if (slotStation.GetComponentInChildren<StationSlot>().currStation == this)
            {
                slotStation.GetComponentInChildren<StationSlot>().item = item;
                slotStation.GetComponentInChildren<StationSlot>().UpdateSlot();
            }

            dishes[1].transform.GetChild(1).gameObject.SetActive(true);
        }
        else if (item.itemId == 28)
        {

            dishes[0].SetActive(false);
            item = database.items[item.itemId + 1];

            if (slotStation.GetComponentInChildren<StationSlot>().currStation == this)
            {
                slotStation.GetComponentInChildren<StationSlot>().item = item;
                slotStation.GetComponentInChildren<StationSlot>().UpdateSlot();
            }

            dishes[1].SetActive(true);
        }
    }
}
