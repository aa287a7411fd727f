/*
 * Drives an item detail and crafting-cost panel. UpdateWindow fills the icon and text, then lays
 * out up to three cost rows, compares each required amount with InventoryController's counters,
 * and sets resCan when every shown row is covered. UpdateRef pays those costs and redraws the
 * panel. With hammer set, the panel skips description and type, and HammerUpdate picks the entry
 * by catalog index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemLayerController : MonoBehaviour {

    public InventoryController itroller;
    public Item showItem;
    private ItemDatabase database;
    public Image icon;
    public Text itemName;
    public Text itemDesc;
    public Text itemType;

    public Sprite[] resEx;

    public Image[] resIcon;
    public Text[] resCount;

    public bool hammer;

    public bool resCan;

    /// <summary>
    /// Next free cost row during UpdateWindow; it is reset to 0 at the end.
    /// </summary>
    private int ress;

    public int currId;

	// Use this for initialization
	public void Start () {
        database = GameObject.FindGameObjectWithTag("GameController").GetComponent<ItemDatabase>();
        if (!hammer) currId = 0;
    }

    public void UpdateWindow(Item _i)
    {
        showItem = _i;
        icon.sprite = showItem.itemIcon;
        itemName.text = showItem.itemName;
        if (!hammer)
        {
            itemDesc.text = showItem.itemDesc;
            itemType.text = showItem.itemType.ToString();
        }
        // need[k] records whether row k is affordable; rows are filled in the fixed order wood,
        // rope, metall, then grass.
        bool[] need = new bool[4];
        if (_i.wood > 0)
        {
            resIcon[ress].enabled = true;
            resIcon[ress].sprite = resEx[0];
            resCount[ress].text = itroller.woodCount + "/" + _i.wood;
            if(itroller.woodCount >= _i.wood) need[ress] = true;
            ress++;
        }
        if (_i.rope > 0)
        {
            resIcon[ress].enabled = true;
            resIcon[ress].sprite = resEx[1];
            resCount[ress].text = itroller.ropeCount + "/" + _i.rope;
            if (itroller.ropeCount >= _i.rope) need[ress] = true;
            ress++;
        }
        if (_i.metall > 0)
        {
            resIcon[ress].enabled = true;
            resIcon[ress].sprite = resEx[2];
            resCount[ress].text = itroller.metallCount + "/" + _i.metall;
            if (itroller.metallCount >= _i.metall) need[ress] = true;
            ress++;
        }
        // Grass costs are not stored on the Item: rope (14) needs 2, and wall or window (19, 20)
        // need 1. E.g. rope has no other cost, so its only row reads grassCount/2.
        if (_i.itemId == 14)
        {
            resIcon[ress].enabled = true;
            resIcon[ress].sprite = resEx[3];
            resCount[ress].text = itroller.grassCount + "/" + 2;
            if (itroller.grassCount >= 2) need[ress] = true;
            ress++;
        }
        if (_i.itemId == 19 || _i.itemId == 20)
        {
            resIcon[ress].enabled = true;
            resIcon[ress].sprite = resEx[3];
            resCount[ress].text = itroller.grassCount + "/" + 1;
            if (itroller.grassCount >= 1) need[ress] = true;
            ress++;
        }
        // Clears the unused rows up to the third.
        for (int i = ress; i < 3; i++)
        {
            resIcon[i].enabled = false;
            resCount[i].text = string.Empty;
        }
        // With no cost rows the loop does not run, and resCan stays true.
        resCan = true;
        for (int i = 0; i < ress; i++)
        {
            if(need[i] == false)
            {
                resCan = false;
                break;
            }
            else
            {
                resCan = true;
            }
        }
        ress = 0;
    }

    public void UpdateRef()
    {
        // The counters are lowered here because DropItem only empties slots and leaves them as
        // they are.
        if (showItem.wood > 0)
        {
            itroller.woodCount -= showItem.wood;
            itroller.DropItem(13, showItem.wood);
        }
        if (showItem.rope > 0)
        {
            itroller.ropeCount -= showItem.rope;
            itroller.DropItem(14, showItem.rope);
        }
        if (showItem.metall > 0)
        {
            itroller.metallCount -= showItem.metall;
            itroller.DropItem(12, showItem.metall);
        }
        if (showItem.itemId == 14)
        {
            itroller.grassCount -= 2;
            itroller.DropItem(11, 2);
        }
        if (showItem.itemId == 19 || showItem.itemId == 20)
        {
            itroller.grassCount -= 1;
            itroller.DropItem(11, 1);
        }
        // Redraws so the rows show the new totals.
        UpdateWindow(showItem);
    }

    public void HammerUpdate(int id)
    {
        UpdateWindow(database.items[id]);
        currId = id;
    }
}
