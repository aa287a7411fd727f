/*
 * Waits 3.5 seconds, then fires the Animator's Pick trigger; Destr destroys the object when
 * called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupPickup : MonoBehaviour {
    IEnumerator Start()
    {
        yield return new WaitForSeconds(3.5f);
        GetComponent<Animator>().SetTrigger("Pick");
    }

    public void Destr()
    {
        Destroy(gameObject);
    }
}
