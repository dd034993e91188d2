/*
 * Switches the displayed character while carrying over the object held under "TPSWeaponTransform".
 * The held object is detached before the old character is deactivated, and the new character is
 * activated before the lookup, because GameObject.Find finds only active objects.
 */
using UnityEngine;

public class CharacterSelector : Selector {


    protected override void DisplayInstance()
    {
        if(currentlyDisplayed != null)
        {
            hand = GameObject.Find("TPSWeaponTransform").transform;
            currentChild = hand.transform.GetChild(0).gameObject;
            currentChild.transform.SetParent(null, false);
            currentlyDisplayed.SetActive(false);
        }

        currentlyDisplayed = instances[currentObject];
        currentlyDisplayed.SetActive(true);
        hand = GameObject.Find("TPSWeaponTransform").transform;
        if(currentChild != null)
        {
            currentChild.transform.SetParent(hand, false);
        }
    }

    protected override void ActivateChild(GameObject obj)
    {
    }
}
