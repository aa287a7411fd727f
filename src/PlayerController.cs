/*
 * Runs the first-person player: it drains and saves hunger, thirst, breath and health, and turns
 * the "Attack" button into an action that depends on which right-hand item is equipped. The Eyes
 * coroutine casts a ray from the screen centre every frame into the shared hit field. It also sets
 * infoText as the flag for whether the crosshair is on a valid target, and the attack, loot and
 * water actions later read that flag and hit. Hand models are moved by coroutines that step the
 * angles rightAngle and leftAngle, and the selectRightItemProcess and building flags gate new
 * input while those run. Building uses a preview object that the Build coroutine moves each physics
 * step; Attack places it and CancelBuild discards it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// clips is used by index: 0 on placing a build, 1 on a tool impact, 2 on a swing, 3 when item
    /// 21 is lowered, 4 for eating and 5 for drinking.
    /// </summary>
    public AudioSource asource;
    public AudioClip[] clips;

    /// <summary>
    /// All three stats are on a 0 to 100 scale; the bars show each value divided by 100.
    /// </summary>
    public float currHp=100;
    public float currDrink=100;
    public float currFood=100;

    public Image hpBar;
    public Image foodBar;
    public Image drinkBar;

    public Image blood;

    bool die;
    GameController gtroller;

    public ItemLayerController hammerILtroller;
    public InventoryController inventory;

    public CanvasController ctoller;

    public Image forceBar;
    public GameObject hook;
    public GameObject jumpButton;

    public RodController rod;

    public GameObject takeButton;

    public GameObject hammerButton;
    public GameObject rotateButton;
    public GameObject cancelBuildBtn;

    public GameObject stationSlot;
    public GameObject buildingPlace;

    public GameObject chestButton;
    public GameObject chestLayer;

    public GameObject splash;
    public Image underwaterBar;

    public Text infoText;

    /// <summary>
    /// Raycast result shared by Eyes, Attack, the attack coroutines and TakeLoot, so those always
    /// act on whatever was under the crosshair on the last Eyes pass.
    /// </summary>
    RaycastHit hit;

    public Animator rightAnimator;
    public Animator leftAnimator;

    public Transform rightHand;
    public Transform leftHand;

    /// <summary>
    /// Set only when the left hand has finished rotating up to 0; CancelBuild reads it to know the
    /// hand must be lowered again.
    /// </summary>
    bool blockLeftHand;
    bool dropHand;
    bool push;

    public bool selectRightItemProcess = false;
    public bool selectLeftItemProcess = false;

    /// <summary>
    /// Hand pitch angles in degrees for the right and left hand: -30 is rest, 0 is raised
    /// and -90 is lowered out of view. TakeItem compares them exactly, which works because
    /// MoveTowards lands exactly on its target.
    /// </summary>
    private float rightAngle=-30;
    private float leftAngle=-30;

    /// <summary>
    /// rightItems and rightId are parallel: rightId[i] is the item id shown by the model
    /// rightItems[i], and currItemRight holds the index i, not the id.
    /// </summary>
    public GameObject[] rightItems;
    public int[] rightId;
    public GameObject[] leftItems;
    public int[] leftId;

    bool attack;
    bool canBuild;
    public bool building;
    public GameObject buildPlace;

    public GameObject[] buildings;
    public int[] buildinsId;

    /// <summary>
    /// An index into the hand arrays, with -1 meaning nothing is held; Attack and Eyes branch on
    /// the right-hand index.
    /// </summary>
    public int currItemLeft;
    public int currItemRight;

    bool openChest;

    int currBuildId;

    bool repair;

    /// <summary>
    /// _building is the preview instance created by Build; hitPoint is the last ray hit of the
    /// build preview, which OnRotateBuild reads.
    /// </summary>
    GameObject _building;
    RaycastHit hitPoint;

    private void Start()
    {
        gtroller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        // Both angles restart at the rest pose, matching the field initialisers.
        rightAngle = -30;
        leftAngle = -30;

        StartCoroutine(Eyes());
        StartCoroutine(SaveStats());

        // Saved stats are loaded only when the "FL" key is above zero; each read falls back to a
        // full 100 when its key is missing.
        if (PlayerPrefs.GetInt("FL")>0)
        {
            currDrink = PlayerPrefs.GetFloat("DP", 100);
            currFood = PlayerPrefs.GetFloat("FP", 100);
            currHp = PlayerPrefs.GetFloat("HP", 100);
        }
    }


    /// <summary>
    /// Drain rates per second: thirst 1/5 (full to empty in 500 s), hunger 1/9 (900 s) and breath
    /// 1/8 of the bar (8 s underwater). The values are not clamped, so currDrink and currFood keep
    /// falling below zero.
    /// </summary>
    private void Update()
    {
        if (!die)
        {
            currDrink -= Time.deltaTime / 5;
            currFood -= Time.deltaTime / 9;

            drinkBar.fillAmount = currDrink / 100;
            foodBar.fillAmount = currFood / 100;

            if (underwaterBar.enabled)
            {
                underwaterBar.fillAmount -= Time.deltaTime / 8;
            }


            // Any empty stat costs 5 hp per second, so a full 100 hp lasts 20 s; the losses do not
            // stack when several stats are empty.
            if (currDrink <= 0 || currFood <= 0 || underwaterBar.fillAmount <= 0)
            {
                currHp -= Time.deltaTime * 5;
            }

            hpBar.fillAmount = currHp / 100;
            // The blood overlay keeps its colour and its alpha rises as health falls: at 75 hp the
            // alpha is 0.25.
            blood.color = new Color(blood.color.r, blood.color.g, blood.color.b, (100 - currHp) / 100);

            // The die flag stops all stat updates after the first call to YouDie, so YouDie runs
            // once.
            if (currHp<=0)
            {
                ctoller.YouDie();
                die = true;
            }
        }


        // Input is read even after death. Pressing starts an action (for the hook, charging the
        // throw), and releasing throws or pulls back the hook.
        if (CrossPlatformInputManager.GetButtonDown("Attack") && !selectRightItemProcess)
        {
            Attack();
        }
        if (CrossPlatformInputManager.GetButtonUp("Attack") && !selectRightItemProcess && !building)
        {
            DropHook();
        }
    }

    /// <summary>
    /// Saves every 10 s for the lifetime of the object, because each run starts a fresh copy of
    /// itself after saving.
    /// </summary>
    IEnumerator SaveStats()
    {
        yield return new WaitForSeconds(10);
        PlayerPrefs.SetFloat("HP", currHp);
        PlayerPrefs.SetFloat("FP", currFood);
        PlayerPrefs.SetFloat("DP", currDrink);
        StartCoroutine(SaveStats());
    }

    /// <summary>
    /// Started on leaving water: breath refills only if the player is still out of the water a
    /// second later.
    /// </summary>
    IEnumerator UPWaterDelay()
    {
        yield return new WaitForSeconds(1f);
        if (!underwaterBar.enabled)
        {
            underwaterBar.fillAmount = 1;
        }
    }

    /// <summary>
    /// While underwater, the jump button is shown if any collider within 1.7 units belongs to a
    /// building named "Foundation". The scan stops at the first match.
    /// </summary>
    private void FixedUpdate()
    {
        if (underwaterBar.enabled)
        {
            Collider[] colliders = Physics.OverlapSphere(transform.position, 1.7f);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].GetComponent<BuildingController>())
                {
                    if (colliders[i].GetComponent<BuildingController>().name == "Foundation")
                    {
                        jumpButton.SetActive(true);
                        break;
                    }
                }
                else if (i == colliders.Length - 1)
                {
                    // This is reached only when the last collider has no BuildingController. If
                    // the last one is a building with another name, the button keeps its previous
                    // state.
                    jumpButton.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// During building, a press confirms placement. Otherwise it uses the equipped right-hand item:
    /// 0 charges the hook, 1 builds or repairs, 2 chops or hits buildings, 3 casts or reels the
    /// rod, 4 collects water and 5 uses the spear.
    /// </summary>
    void Attack()
    {
        if (building)
        {
            // With the hammer (index 1) held, the confirm also plays its strike, pays a hammer-tab
            // piece (ids 15 and up) through the hammer layer and brings the crosshair back.
            if (currItemRight == 1 && canBuild)
            {
                if (currBuildId >= 15) hammerILtroller.UpdateRef();
                rightAnimator.SetTrigger("Hit");
                building = false;
                buildingPlace.SetActive(building);
                rotateButton.SetActive(false);
                ctoller.cross.enabled = true;
            }
            // Placing consumes one currBuildId item and sets building to false; that ends the loop
            // in Build, which then finalises and saves the preview.
            if (canBuild)
            {
                asource.PlayOneShot(clips[0]);
                inventory.DropItem(currBuildId, 1);
                cancelBuildBtn.SetActive(false);
                leftAnimator.SetBool("Turn", false);
                StartCoroutine(RotateLeftHand(-30, 300));
                gtroller.DisableCollidres();
                building = false;
                buildingPlace.SetActive(building);
                rotateButton.SetActive(false);

                
            }
        }
        else
        {
            if (currItemRight == 0)
            {
                // A charge starts only while the hook is not already thrown; releasing the button
                // in DropHook does the throw.
                if (!hook.GetComponent<HookController>().droped)
                {
                    StartCoroutine(ForceUpper());
                }
            }
            else if (currItemRight == 1)
            {
                // resCan gates every hammer action. Unless Repair (id 32) is the pick, it starts
                // placing the item currId selected in the hammer layer.
                if (hammerILtroller.resCan)
                {
                    if (!repair || hammerILtroller.currId != 32)
                    {
                        Building(hammerILtroller.currId);
                        ctoller.ChangeLayer(0);
                    }
                    else
                    {
                        // In repair mode a swing always animates, but only a valid target under
                        // the crosshair (infoText enabled) costs one item 13 and applies -25. The
                        // chopping path applies 25, so the sign is the only difference.
                        if (!attack)
                        {
                            asource.PlayOneShot(clips[2]);
                            rightAnimator.SetTrigger("Hit");
                            if (infoText.enabled)
                            {
                                inventory.DropItem(13, 1);
                                inventory.woodCount--;
                                hammerILtroller.UpdateWindow(hammerILtroller.showItem);
                                StartCoroutine(AxeAttack(-25));
                                attack = true;
                            }
                        }
                    }
                }
            }
            else if (currItemRight == 2)
            {
                // The attack flag blocks a new strike until the AxeAttack coroutine clears it 0.3
                // s later.
                if (!attack)
                {
                    asource.PlayOneShot(clips[2]);
                    rightAnimator.SetTrigger("Hit");
                    if (infoText.enabled)
                    {
                        StartCoroutine(AxeAttack(25));
                        attack = true;
                    }
                }
            }
            else if (currItemRight == 3)
            {
                // The same button casts when no bobber is out and reels in when one is.
                if (!rod.fishing)
                {
                    asource.PlayOneShot(clips[2]);
                    rightAnimator.SetTrigger("Hit");
                    StartCoroutine(Fishing(false));
                }
                else
                {
                    asource.PlayOneShot(clips[2]);
                    rightAnimator.SetTrigger("Hit");
                    StartCoroutine(Fishing(true));
                }
            }
            else if (currItemRight == 4)
            {
                asource.PlayOneShot(clips[2]);
                // When the crosshair is on Base or Water, each of the first five inventory slots
                // that holds item 21 is swapped for database item 28 and its slot is redrawn. The
                // loop assumes the Items array has at least five entries.
                if (hit.collider != null && (hit.collider.CompareTag("Base")|| hit.collider.CompareTag("Water")))
                {
                    for (int i = 0; i < 5; i++)
                    {
                        if (inventory.Items[i].itemId==21)
                        {
                            if (!selectRightItemProcess) DropItemFromHand(21);
                            inventory.Items[i] = GameObject.FindGameObjectWithTag("GameController").GetComponent<ItemDatabase>().items[28];
                            inventory.Slots[i].UpdateSlot(inventory);
                        }
                    }
                }
            }
            else if (currItemRight==5)
            {
                // The spear plays its sound on every press, but starts a strike only when no
                // strike is running and a shark is under the crosshair.
                asource.PlayOneShot(clips[2]);
                if (!attack)
                {
                    rightAnimator.SetTrigger("Spear");
                    if (infoText.enabled)
                    {
                        StartCoroutine(SpearAttack());
                        attack = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The 0.3 s delay lines the cast or reel up with the swing animation. A cast is skipped if a
    /// bobber was thrown in the meantime.
    /// </summary>
    IEnumerator Fishing(bool getFish)
    {
        yield return new WaitForSeconds(0.3f);
        if (!getFish)
        {
            if (!rod.fishing)
                rod.OnFishing();
        }
        else
        {

            rod.GetFish();
        }
    }

    /// <summary>
    /// The target is checked again after the wind-up, because hit and infoText may have changed
    /// while the animation played.
    /// </summary>
    IEnumerator SpearAttack()
    {
        yield return new WaitForSeconds(0.3f);
        if (infoText.enabled)
        {
            if (hit.collider.CompareTag("Shark"))
            {
                // The damage is a random float from 5 to 10, applied to the SharkController on the
                // hit object's parents.
                hit.collider.GetComponentInParent<SharkController>().OnGetDamage(Random.Range(5f, 10f));
            }
        }
        attack = false;
    }

    /// <summary>
    /// dmg is passed to BuildingController.GetDamage. A grown palm instead always takes a fixed 15
    /// through PalmController, whatever dmg is.
    /// </summary>
    IEnumerator AxeAttack(float dmg)
    {
        yield return new WaitForSeconds(0.3f);
        if (infoText.enabled)
        {
            asource.PlayOneShot(clips[1]);
            if (hit.collider.CompareTag("Palm"))
            {
                if (hit.collider.GetComponentInParent<StationController>().finishGrowth)
                {
                    hit.collider.GetComponent<PalmController>().OnGetDmg(15);
                }
                else
                {
                    hit.collider.GetComponentInParent<BuildingController>().GetDamage(dmg);
                    // After any building is hit, the station slot and the chest UI are closed.
                    stationSlot.SetActive(false);
                    chestLayer.SetActive(false);
                    chestButton.SetActive(false);
                }
            }
            else
            {
                hit.collider.GetComponentInParent<BuildingController>().GetDamage(dmg);
                stationSlot.SetActive(false);
                chestLayer.SetActive(false);
                chestButton.SetActive(false);
            }
        }
        attack = false;
    }

    /// <summary>
    /// Runs once per frame at end of frame for the object's whole lifetime. It refreshes the shared
    /// hit (range 3 units) and the prompt in infoText, which the actions treat as "target valid".
    /// </summary>
    IEnumerator Eyes()
    {
        while (true)
        {
             Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

            if (Physics.Raycast(ray, out hit, 3))
            {
                if (currItemRight == 2)
                {
                    // The axe ignores Floor and Base. It offers "Cut palm" only for grown palms,
                    // and for other buildings it shows their name and current hp.
                    if (!hit.collider.CompareTag("Floor") && !hit.collider.CompareTag("Base"))
                    {
                        if (hit.collider.CompareTag("Palm"))
                        {
                            if (hit.collider.GetComponentInParent<StationController>().finishGrowth)
                            {
                                infoText.enabled = true;
                                infoText.text = "Cut palm";
                            }
                            else
                            {
                                infoText.enabled = false;
                            }
                        }
                        else if (hit.collider.GetComponentInParent<BuildingController>())
                        {
                            infoText.enabled = true;
                            infoText.text = hit.collider.GetComponentInParent<BuildingController>().name + ": " + hit.collider.GetComponentInParent<BuildingController>().currHp + "hp";
                        }
                        else
                        {
                            infoText.enabled = false;
                        }
                    }
                    else
                    {
                        infoText.enabled = false;
                    }
                }
                else if (currItemRight == 4)
                {
                    if (hit.collider.CompareTag("Base")|| hit.collider.CompareTag("Water"))
                    {
                        infoText.enabled = true;
                        infoText.text = "Get water";
                    }
                    else
                    {
                        infoText.enabled = false;
                    }
                }
                else if (currItemRight == 5)
                {
                    if (hit.collider.CompareTag("Shark"))
                    {
                        infoText.enabled = true;
                        infoText.text = "Attack!";
                    }
                    else
                    {
                        infoText.enabled = false;
                    }
                }
                else if (currItemRight == 1)
                {
                    // With the hammer, a prompt shows only in repair mode and only for buildings,
                    // using the same name and hp text.
                    if (repair)
                    {
                        if (!hit.collider.CompareTag("Floor") && !hit.collider.CompareTag("Base"))
                        {
                            if (hit.collider.GetComponentInParent<BuildingController>())
                            {
                                infoText.enabled = true;
                                infoText.text = hit.collider.GetComponentInParent<BuildingController>().name + ": " + hit.collider.GetComponentInParent<BuildingController>().currHp + "hp";
                            }
                            else
                            {
                                infoText.enabled = false;
                            }
                        }
                        else
                        {
                            infoText.enabled = false;
                        }
                    }
                    else
                    {
                        infoText.enabled = false;
                    }
                }
                else
                {
                    infoText.enabled = false;
                }

                // The take button follows the Pickup tag, whatever item is held.
                if (hit.collider.CompareTag("Pickup"))
                {
                    takeButton.SetActive(true);
                }
                else
                {
                    takeButton.SetActive(false);
                }
            }
            else
            {
                infoText.enabled = false;
                takeButton.SetActive(false);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Toggles the chest layer. Opening also opens the inventory if it is closed, but closing
    /// leaves the inventory as it is.
    /// </summary>
    public void OnOpenChest()
    {
        if (!openChest)
        {
            chestLayer.SetActive(true);
            if (!ctoller.open)
                ctoller.OnOpenInventory();
            openChest = true;
        }
        else
        {
            chestLayer.SetActive(false);
            openChest = false;
        }
    }

    public void PlayEat(bool drink)
    {
        if (!drink)
        {
            asource.PlayOneShot(clips[4]);
        }
        else
        {
            asource.PlayOneShot(clips[5]);
        }
    }

    /// <summary>
    /// Station and chest triggers give their UI objects to the controller they belong to. Entering
    /// water while building is ignored, so no splash appears and breath does not drain.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Station"))
        {
            other.GetComponent<StationController>().ShowStationSlot(stationSlot);
        }
        else if (other.CompareTag("Chest"))
        {
            other.GetComponent<ChestController>().UpdateInventory(chestLayer);
            chestButton.SetActive(true);
        }
        else if (other.CompareTag("Water")&& !building)
        {
            // The splash spawns half a unit below the player, using the prefab's own rotation.
            Instantiate(splash, transform.position- Vector3.up/2, splash.transform.rotation);
            underwaterBar.enabled = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Station"))
        {
            stationSlot.SetActive(false);
        }
        else if (other.CompareTag("Chest"))
        {
            if (openChest)
            {
                OnOpenChest();
            }
            chestButton.SetActive(false);
        }
        else if (other.CompareTag("Water"))
        {
            // The delay coroutine is started before the bar is disabled, but its check runs a
            // second later, so it sees the bar already disabled.
            StartCoroutine(UPWaterDelay());
            underwaterBar.enabled = false;
        }
    }

    /// <summary>
    /// Sends "AddItem" to the object under the crosshair from the last Eyes pass. It relies on the
    /// take button being shown only when that hit is a Pickup.
    /// </summary>
    public void TakeLoot()
    {
        hit.collider.SendMessage("AddItem");
        StartCoroutine(TakeShake());
        leftAnimator.SetTrigger("Take");
        takeButton.SetActive(false);
    }
    /// <summary>
    /// Lifts the left hand to 0 at 200°/s, then after 0.5 s lowers it back to rest at 100°/s.
    /// </summary>
    IEnumerator TakeShake()
    {
        StartCoroutine(RotateLeftHand(0, 200));
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(RotateLeftHand(-30f, 100));
    }

    /// <summary>
    /// Only main-hand items are equipped, and only when no hand swap is running, the hook is
    /// neither thrown nor in the water, and no bobber is out.
    /// </summary>
    public void TakeItem(int id, Item.ItemType type)
    {
        if (!selectRightItemProcess && type==Item.ItemType.MainHand &&
            !hook.GetComponent<HookController>().onwater && !rod.fishing && !hook.GetComponent<HookController>().droped)
        {
            if (currItemRight > -1)
            {
                // When an item is already held, the switch happens only with the hand fully raised
                // (rightAngle of 0) and for a different id. SelectItem then lowers, swaps and raises
                // the hand.
                if (rightAngle==0)
                {
                    if (rightId[currItemRight] != id)
                    {
                        for (int i = 0; i < rightId.Length; i++)
                        {
                            if (rightId[i] == id)
                            {
                                if (id == 1)
                                {
                                    hammerButton.SetActive(true);
                                }
                                else
                                {
                                    hammerButton.SetActive(false);
                                    // Picking anything other than the hammer (id 1) hides the
                                    // hammer button and cancels building without lowering the left
                                    // hand.
                                    CancelBuild(false);
                                }
                                StartCoroutine(SelectItem(true, i));
                                break;
                            }
                            else if (i == rightId.Length - 1)
                            {
                                Debug.LogError("Not finded object with id: " + id + ". (Right hand)");
                            }
                        }
                    }
                }
            }
            else
            {
                // With an empty hand, the item is equipped at once, but only while the hand is at
                // rest (-30) or lowered (-90) and not moving between poses.
                if (rightAngle == -30 || rightAngle==-90)
                {
                    for (int i = 0; i < rightId.Length; i++)
                    {
                        if (rightId[i] == id)
                        {
                            if (id == 1)
                            {
                                hammerButton.SetActive(true);
                            }
                            else
                            {
                                hammerButton.SetActive(false);
                                CancelBuild(false);
                            }
                            selectRightItemProcess = true;
                            print("equip_" + rightItems[i].name);
                            rightItems[i].SetActive(true);
                            currItemRight = i;
                            // A speed of 301 works as a marker: RotateRightHand clears the swap
                            // flags when it ends, whatever angle it stops at.
                            StartCoroutine(RotateRightHand(0f, 301));
                            break;
                        }
                        else if (i == rightId.Length - 1)
                        {
                            Debug.LogError("Not finded object with id: " + id + ". (Right hand)");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lowers and hides the right-hand item only if it is the given id and the hook is not in the
    /// water.
    /// </summary>
    public void DropItemFromHand(int id)  
    {
        if (currItemRight > -1 && !hook.GetComponent<HookController>().onwater)
        {
            if (rightId[currItemRight] == id)
            {
                if (id==1)
                {
                    hammerButton.SetActive(false);
                    CancelBuild(false);
                }
                if (id==21)
                {
                    asource.PlayOneShot(clips[3]);
                }
                selectRightItemProcess = true;
                StartCoroutine(DropItem(true));
            }
        }
        else if (currItemLeft > -1)
        {
            if (leftId[currItemLeft] == id)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The model is hidden 0.4 s into the lowering, when the hand is almost out of view (at 301°/s
    /// from 0 it reaches -90 in about 0.3 s).
    /// </summary>
    IEnumerator DropItem(bool right)
    {
        if (right)
        {
            StartCoroutine(RotateRightHand(-90, 301));
            yield return new WaitForSeconds(0.4f);
            rightItems[currItemRight].SetActive(false);
            print("drop_"+rightItems[currItemRight].name);
            currItemRight = -1;
        }
    }

    /// <summary>
    /// The hand goes down at speed 300, so this rotation does not clear selectRightItemProcess. The
    /// raise at 301 that follows clears it once the new model is shown.
    /// </summary>
    IEnumerator SelectItem(bool rightHand, int newItemIndex)
    {
        if (rightHand)
        {
            selectRightItemProcess = true;
            StartCoroutine(RotateRightHand(-90, 300));
            yield return new WaitForSeconds(0.4f);
            rightItems[currItemRight].SetActive(false);
            print("equip_" + rightItems[newItemIndex].name);
            rightItems[newItemIndex].SetActive(true);
            currItemRight = newItemIndex;
            StartCoroutine(RotateRightHand(0		, 301));
        }
    }

    /// <summary>
    /// Steps leftAngle toward value by speed degrees per second each frame, so going from -30 to 0 at
    /// 200 takes 0.15 s. If dropHand is set, the target changes to -90.
    /// </summary>
    IEnumerator RotateLeftHand(float value, float speed)
    {
        while (leftAngle!=value)
        {
            if (!dropHand)
            {
                leftAngle = Mathf.MoveTowards(leftAngle, value, Time.deltaTime * speed);
                leftHand.localEulerAngles = new Vector3(leftAngle, 180, 0);
                yield return null;
            }
            else
            {
                value = -90;
                leftAngle = Mathf.MoveTowards(leftAngle, value, Time.deltaTime * speed);
                leftHand.localEulerAngles = new Vector3(leftAngle, 180, 0);
                yield return null;
                currItemRight = -1;
            }
        }
        // Reaching 0 marks the left hand as raised for building, which CancelBuild uses to lower
        // it again.
        if (leftAngle==0)
        {
            blockLeftHand = true;
        }

        if (speed==301)
        {
            dropHand = false;
            selectLeftItemProcess = false;
        }
    }

    /// <summary>
    /// Works like RotateLeftHand but on rightAngle and the right hand. It clears the swap flags when
    /// it ends at 0 or was started with speed 301.
    /// </summary>
    IEnumerator RotateRightHand(float value, float speed)
    {
        while (rightAngle != value)
        {
            if (!dropHand)
            {
                rightAngle = Mathf.MoveTowards(rightAngle, value, Time.deltaTime * speed);
                rightHand.localEulerAngles = new Vector3(rightAngle, 180, 0);
                yield return null;
            }
            else
            {
                value = -90;
                rightAngle = Mathf.MoveTowards(rightAngle, value, Time.deltaTime * speed);
                rightHand.localEulerAngles = new Vector3(rightAngle, 180, 0);
                yield return null;
                currItemRight = -1;
            }
        }

        if (rightAngle == 0 || speed==301)
        {
            dropHand = false;
            selectRightItemProcess = false;
        }

    }

    /// <summary>
    /// Id 32 only turns on repair mode. Any other id starts a placement preview, but only if no
    /// placement is running; its index in buildinsId picks the prefab.
    /// </summary>
    public void Building(int id)
    {
        if (id == 32)
        {
            repair = true;
        }
        else
        {
            if (!building)
            {
                repair = false;
                for (int i = 0; i < buildings.Length; i++)
                {
                    if (id == buildinsId[i])
                    {
                        building = true;
                        buildingPlace.SetActive(building);
                        currBuildId = id;
                        // Ids below 15 also raise the left hand and show the cancel button.
                        if (id < 15)
                        {
                            ctoller.ChangeLayer(0);
                            cancelBuildBtn.SetActive(true);
                            StartCoroutine(RotateLeftHand(0, 200));
                            leftAnimator.SetBool("Turn", true);
                        }

                        // Indices 4 and 5 snap to "Wall" colliders, 6 to "Base" and those above 6
                        // to "Fur". Any other prefab snaps to colliders tagged with its own name.
                        // Build uses the same grouping.
                        if (i == 4 || i == 5)
                        {
                            gtroller.EnableColliders("Wall");
                        }
                        else if (i == 6)
                        {
                            gtroller.EnableColliders("Base");
                        }
                        else if (i > 6)
                        {
                            gtroller.EnableColliders("Fur");
                        }
                        else
                        {
                            gtroller.EnableColliders(buildings[i].name);
                        }

                        StartCoroutine(Build(i));

                        break;
                    }
                    else if (i == buildings.Length - 1)
                    {
                        Debug.LogError("Item with id: " + id + " not finded!");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns the snap collider under the build ray by 90° about Y. Build copies that collider's
    /// rotation every physics step, so the preview turns with it.
    /// </summary>
    public void OnRotateBuild()
    {
        if (hitPoint.collider != null) hitPoint.collider.transform.localEulerAngles += new Vector3(0, 90, 0);
    }

    /// <summary>
    /// Lowers the left hand when asked or when it was raised for building. The hammer button stays
    /// visible only while the hammer is held.
    /// </summary>
    public void CancelBuild(bool leftHand)
    {
        
        if (leftHand || blockLeftHand)
        {
            leftAnimator.SetBool("Turn", false);
            StartCoroutine(RotateLeftHand(-30, 200));
            blockLeftHand = false;
        }

        if (!blockLeftHand)
        {
            if (currItemRight != 1)
            {
                hammerButton.SetActive(false);
            }
        }

        cancelBuildBtn.SetActive(false);
        ctoller.ChangeLayer(0);
        // The preview is destroyed before building is cleared, so the Build loop ends and skips
        // placement because the preview is gone.
        if (building)
            Destroy(_building);
        gtroller.DisableCollidres();
        rotateButton.SetActive(false);
        building = false;
        repair = false;
        buildingPlace.SetActive(building);

    }

    /// <summary>
    /// Each physics step casts a 5-unit ray from the screen centre. The preview turns green and
    /// copies the position and rotation of a matching snap collider, or turns red at the hit point.
    /// canBuild follows that state for Attack.
    /// </summary>
    IEnumerator Build(int buildId)
    {
        buildPlace.SetActive(true);
        _building = Instantiate(buildings[buildId], buildPlace.transform.position, Quaternion.identity);

        while (building)
        {
            if (_building!=null)
            {
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

                if (Physics.Raycast(ray, out hitPoint, 5))
                {
                    if (buildId==4 || buildId==5)
                    {
                        if (hitPoint.collider.CompareTag("Wall"))
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.green;
                            _building.transform.position = hitPoint.collider.transform.position;
                            _building.transform.rotation = Quaternion.Euler(hitPoint.collider.transform.eulerAngles.x, hitPoint.collider.transform.eulerAngles.y, hitPoint.collider.transform.eulerAngles.z);
                            canBuild = true;
                        }
                        else
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.red;
                            _building.transform.position = hitPoint.point;
                            canBuild = false;
                        }
                    }
                    else if (buildId == 6)
                    {
                        if (hitPoint.collider.CompareTag("Base"))
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.green;
                            _building.transform.position = hitPoint.collider.transform.position;
                            _building.transform.rotation = Quaternion.Euler(hitPoint.collider.transform.eulerAngles.x, hitPoint.collider.transform.eulerAngles.y, hitPoint.collider.transform.eulerAngles.z);
                            canBuild = true;
                        }
                        else
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.red;
                            _building.transform.position = hitPoint.point;
                            canBuild = false;
                        }
                    }
                    else if (buildId > 6)
                    {
                        if (hitPoint.collider.CompareTag("Fur"))
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.green;
                            _building.transform.position = hitPoint.collider.transform.position;
                            _building.transform.rotation = Quaternion.Euler(hitPoint.collider.transform.eulerAngles.x, hitPoint.collider.transform.eulerAngles.y, hitPoint.collider.transform.eulerAngles.z);
                            rotateButton.SetActive(true);
                            canBuild = true;
                        }
                        else
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.red;
                            _building.transform.position = hitPoint.point;
                            rotateButton.SetActive(false);
                            canBuild = false;
                        }
                    }
                    else
                    {
                        if (hitPoint.collider.CompareTag(buildings[buildId].name))
                        {
                            _building.GetComponentInChildren<Renderer>().material.color = Color.green;
                            _building.transform.position = hitPoint.collider.transform.position;
                            _building.transform.rotation = Quaternion.Euler(hitPoint.collider.transform.eulerAngles.x, hitPoint.collider.transform.eulerAngles.y, hitPoint.collider.transform.eulerAngles.z);
                            rotateButton.SetActive(true);
                            canBuild = true;
                        }
                        else
                        {
                            // For the generic group, hits on the Player are ignored, so the
                            // preview keeps its last position and state.
                            if (!hitPoint.collider.CompareTag("Player"))
                            {
                                _building.GetComponentInChildren<Renderer>().material.color = Color.red;
                                _building.transform.position = hitPoint.point;
                                rotateButton.SetActive(false);
                                canBuild = false;
                            }
                        }
                    }
                }
            }
            yield return new WaitForFixedUpdate();
        }

        // Reached when building is set to false; a preview that still exists is finalised and
        // saved with its prefab index, not its item id.
        if (_building != null)
        {
            _building.GetComponent<BuildingController>().OnBuild();
            _building.GetComponentInChildren<Renderer>().material.color = Color.white;
            gtroller.OnSaveBuilding(_building.transform.position, _building.transform.eulerAngles, buildId, _building.GetComponent<BuildingController>());
        }
    }

    /// <summary>
    /// Release action for the hook (index 0): when the hook is not in the water, throw it; when it
    /// is and canPickup is set, pull it back.
    /// </summary>
    void DropHook()
    {
        if (currItemRight==0)
        {
            if (!hook.GetComponent<HookController>().onwater)
            {
                asource.PlayOneShot(clips[2]);
                push = false;
                rightAnimator.SetBool("UpHand", push);
                StartCoroutine(RotateRightHand(-30, 100));
                // The throw force is the charged fill, 0 to 1, and the bar is reset for the next
                // charge.
                hook.GetComponent<HookController>().Drop(forceBar.fillAmount);
                forceBar.fillAmount = 0;
            }
            else
            {
                if (hook.GetComponent<HookController>().canPickup)
                {
                    ReturnHandWithHook();
                }
            }
        }
    }

    /// <summary>
    /// Raises the right hand and clears the hook's in-water and pickup flags, which lets a new
    /// throw or item swap start.
    /// </summary>
    public void ReturnHandWithHook()
    {
        StartCoroutine(RotateRightHand(0, 100));
        hook.GetComponent<HookController>().onwater = false;
        hook.GetComponent<HookController>().canPickup = false;
    }

    /// <summary>
    /// The charge fills at 1 per second and tilts the hand up to 20°: holding for 0.5 s gives a
    /// force of 0.5 and a 10° tilt. It runs until DropHook clears push.
    /// </summary>
    IEnumerator ForceUpper()
    {
        push = true;
        rightAnimator.SetBool("UpHand", push);

        while (push)
        {
            forceBar.fillAmount = Mathf.MoveTowards(forceBar.fillAmount, 1, Time.deltaTime);

            rightHand.localEulerAngles = new Vector3(forceBar.fillAmount * 20, 180, 0);
            yield return null;
        }
    }
}
