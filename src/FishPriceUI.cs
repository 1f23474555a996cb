/*
 * Holds a sparkle effect that Awake hides and EnableSprint switches on or off.
 */
using UnityEngine;

public class FishPriceUI : MonoBehaviour {

    public GameObject SprinkEffect;

    void Awake()
    {
        EnableSprint(false);
    }

    public void EnableSprint(bool flag)
    {
        SprinkEffect.SetActive(flag);
    }
}
