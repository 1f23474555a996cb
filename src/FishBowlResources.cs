/*
 * Returns the same assigned fish bowl prefab whatever rarity is passed in.
 */
using Calleza.Enums;
using UnityEngine;
using UnityEngine.UI;

public class FishBowlResources : MonoBehaviour
{
    public GameObject fishBowlSpine;

    public GameObject GetFishBowlPrefab(Calleza.Enums.FishBowlRarity rarity)
    {
        return fishBowlSpine;
    }
}
