/*
 * Flashes each listed object in turn for a tenth of a second, then destroys its own GameObject. A
 * static reference keeps the first instance, and any later instance removes only its own
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BelviriaMenuStepActivator : MonoBehaviour {
    public static BelviriaMenuStepActivator core;
    public GameObject[] activatedObjects;

    private void Awake()
    {
        if(core != null && core!= this)
        {
            Destroy(this);
            return;
        }
        core = this;
    }

    // Use this for initialization
    void Start () {
        StartCoroutine(ActivateObjects());
    }

    private IEnumerator ActivateObjects()
    {
        int inc = 0;
        // An empty array goes straight to destroying the object.
        while(inc < activatedObjects.Length)
        {
            activatedObjects[inc].SetActive(true);
            yield return new WaitForSeconds(0.1f);
            // Each object is switched off before the next one turns on, so they light up one after
            // another.
            activatedObjects[inc].SetActive(false);
            inc++;
        }
        Destroy(gameObject);
    }

}
