/*
 * A shark sleeps hidden for ten seconds, then swims a waypoint circuit and, once its random attack
 * cooldown ends, hunts a building named "Foundation" within range, bites it every two seconds
 * until its hp is gone, dives away and respawns. Update reads the shared flags sleep, path, attack
 * and rotate to choose between following the circuit, closing on the target and standing still
 * while SharkAttack loops. Ender is the single exit from an attack, reached either from
 * SharkAttack or from OnGetDamage, and it chains into Reset, which restores the flags and restarts
 * Locator and AttackDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Utility;

public class SharkController : MonoBehaviour {
    AudioSource asource;

    public AudioClip[] clips;
    public GameObject woodPrefab;
    public GameObject slpashPrefab;
    WaypointProgressTracker tracker;
    public SkinnedMeshRenderer skin;
    public WaypointCircuit[] waypointer;
    /// <summary>
    /// Only currHp gets an initializer here, so speed comes from the inspector; speed is both the
    /// rotation lerp factor and the movement rate in units per second.
    /// </summary>
    public float speed, currHp = 150f;
    public Transform body;
    Animator anim;
    Vector3 target;
    BuildingController targetBase;
    int idTracker;
    /// <summary>
    /// path means following the circuit, attack means parked at the target and biting, rotate stops
    /// Rotator from restarting each frame, and sleep freezes Update.
    /// </summary>
    bool path, attack, rotate, sleep;
    public bool menu;
    bool canAttack;
    /// <summary>
    /// Pitch in degrees that Rotator tilts the body to while closing in; Ender starts its own tilt
    /// from this value.
    /// </summary>
    float _rotate = -12f;

    /// <summary>
    /// With menu set, the shark only patrols the circuit, because Locator, circuit switching and
    /// the attack cooldown are never started.
    /// </summary>
    IEnumerator Start()
    {
        asource = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        tracker = GetComponent<WaypointProgressTracker>();
        sleep = true;

        yield return new WaitForSeconds(10f);
        sleep = false;
        skin.enabled = true;
        path = true;
        if (!menu)
        {
            StartCoroutine(FixRangeCircuit());
            StartCoroutine(Locator());
            StartCoroutine(AttackDelay());
        }
    }

    IEnumerator AttackDelay()
    {
        canAttack = false;
        // A cooldown of 180 to 300 seconds before Locator is allowed to pick a target.
        yield return new WaitForSeconds(Random.Range(180f,300f));
        canAttack = true;
    }

    private void Update()
    {
        if (!sleep)
        {
            if (path)
            {
                Quaternion targetRotate = Quaternion.LookRotation(tracker.target.position - this.transform.position);
                transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotate, Time.deltaTime * speed);

                transform.position = Vector3.MoveTowards(this.transform.position, tracker.target.position, Time.deltaTime * speed);
            }
            else
            {
                if (!attack)
                {
                    Quaternion targetRotate = Quaternion.LookRotation(target - this.transform.position);
                    transform.rotation = Quaternion.Lerp(this.transform.rotation, targetRotate, Time.deltaTime * speed);

                    transform.position = Vector3.MoveTowards(this.transform.position, target, Time.deltaTime * speed);

                    // Within 5 units the body begins its pitch, and the rotate flag keeps a second
                    // Rotator from starting on later frames.
                    if (Vector3.Distance(this.transform.position, target) < 5f && !rotate)
                    {
                        StartCoroutine(Rotator());
                        rotate = true;

                    }

                    // Within 2 units the shark stops moving because attack becomes true, spawns a
                    // splash 2 units up and starts the bite loop.
                    if (Vector3.Distance(this.transform.position, target) < 2f)
                    {
                        StopCoroutine("Locator");
                        StopCoroutine("FixRangeCircuit");
                        Instantiate(slpashPrefab, transform.position + Vector3.up * 2f, slpashPrefab.transform.rotation);
                        StartCoroutine(SharkAttack());
                        anim.SetBool("Attack", true);
                        attack = true;
                    }
                }
            }
        }
    }

    IEnumerator Reset()
    {
        // Respawn waits 5 to 20 seconds; hp is refilled only if the shark was killed, so a shark
        // that fled keeps its damage.
        yield return new WaitForSeconds(Random.Range(5f, 20f));

        if (currHp <= 0f)
        {
            currHp = 150f;
        }

        StartCoroutine(AttackDelay());
        this.transform.position = new Vector3(-60, -2.37f, 2);
        body.localEulerAngles = new Vector3(0f, 0f, -90);
        StartCoroutine(Locator());
        skin.enabled = true;
        path = true;
        attack = false;
        sleep = false;
        rotate = false;

    }

    IEnumerator Rotator()
    {
        float r = 0;

        // The loop ends because Mathf.MoveTowards lands exactly on its target; at 20 degrees per
        // second the 12 degree tilt takes about 0.6 s.
        while (r != _rotate)
        {
            r = Mathf.MoveTowards(r, _rotate, Time.deltaTime * 20f);
            body.localEulerAngles = new Vector3(r, body.localEulerAngles.y, body.localEulerAngles.z);

            yield return null;
        }
    }

    IEnumerator Ender()
    {
        anim.SetBool("Attack", false);
        // The dive point lies 6 units ahead and 15 below, moved toward at 1.5 times speed until
        // the shark passes y = -10.
        Vector3 bottom = this.transform.position + transform.forward * 6f + Vector3.down * 15f;
        while (this.transform.position.y > -10f)
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, bottom, Time.deltaTime * speed * 1.5f);

            yield return null;
        }

        float r = _rotate;

        // From -12 to 20 degrees at 40 degrees per second, the 32 degree swing takes 0.8 s before
        // the shark hides and sleeps.
        while (r != 20)
        {
            r = Mathf.MoveTowards(r, 20, Time.deltaTime * 40f);
            body.localEulerAngles = new Vector3(r, body.localEulerAngles.y, body.localEulerAngles.z);

            yield return null;
        }

        skin.enabled = false;
        sleep = true;
        StartCoroutine(Reset());
    }

    /// <summary>
    /// Each bite waits two seconds, plays a random clip, spawns debris ahead and calls GetDamage,
    /// then starts a fresh instance of itself; the chain ends when sleep is set or the target's hp
    /// reaches zero, which sends the shark into Ender.
    /// </summary>
    IEnumerator SharkAttack()
    {
        if (!sleep)
        {
            if (targetBase.currHp > 0f)
            {
                yield return new WaitForSeconds(2f);
                asource.PlayOneShot(clips[Random.Range(0, clips.Length)]);
                // The float range is truncated, so damage is 5 to 11 per bite, with 12 only if the
                // range returns its upper bound exactly.
                int r = (int)Random.Range(5f, 12f);
                Instantiate(woodPrefab, this.transform.position + this.transform.forward * 4f + Vector3.up * 2f, woodPrefab.transform.rotation);
                targetBase.GetDamage(r);

                StartCoroutine(SharkAttack());
            }
            else
            {
                StartCoroutine(Ender());
            }
        }
    }

    IEnumerator Locator()
    {
        // Runs once per physics step and reschedules itself while path is true; picking a
        // foundation sets path false, which ends the chain.
        yield return new WaitForFixedUpdate();
        if (path)
        {
            if (canAttack)
            {
                // The scan radius is redrawn between 15 and 20 units on every step.
                Collider[] colliders = Physics.OverlapSphere(this.transform.position, Random.Range(15f, 20f));

                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].GetComponent<BuildingController>())
                    {
                        if (colliders[i].GetComponent<BuildingController>().name == "Foundation")
                        {
                            // Aims 1.75 units below the foundation and 2.8 units back along the
                            // shark's current heading, so it stops short on its own side.
                            target = colliders[i].gameObject.transform.position + (Vector3.down * 1.75f) - this.transform.forward * 2.8f;

                            path = false;

                            targetBase = colliders[i].GetComponent<BuildingController>();
                            break;
                        }
                    }
                }
            }

            StartCoroutine(Locator());
        }
    }

    IEnumerator FixRangeCircuit()
    {
        yield return new WaitForSeconds(Random.Range(5f, 15f));

        // The int overload excludes 4, so this picks circuit 0 to 3 and waypointer needs at least
        // four entries.
        idTracker = Random.Range(0, 4);
        tracker.circuit = waypointer[idTracker];

        StartCoroutine(FixRangeCircuit());
    }

    public void OnGetDamage(float dmg)
    {
        // Damage is ignored while hp is at or below zero, which stays true until Reset refills it.
        if (currHp <= 0) return;
        currHp -= dmg;
        if (currHp <= 0)
        {
            // A kill grants 3 to 6 of item 24, since the int range excludes 7.
            GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryController>().AddItem(24, Random.Range(3, 7));
            StartCoroutine(Ender());
        }
        else
        {
            // A non-lethal hit has a one in six chance, a roll of 5 from 0 to 5, to make the shark
            // break off and dive.
            if (Random.Range(0,6) == 5)
            {
                StartCoroutine(Ender());
            }
        }
    }
}
