/*
 * Holds, for each fish type, an array of prefabs indexed by evolution id. A lookup takes the first
 * entry for the fish type and returns the prefab at that index. If the type is missing or the
 * index is past the array end, it logs a warning and returns the first prefab of the first list
 * entry.
 */
using EatMe.Character;
using EatMe.GameData;
using BranoVex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
public class FishIconResource
{
    public FishType fishType;
    public GameObject[] EvolutionPrefabs;
}

public class FishIconResources : MonoBehaviour
{
    public List<FishIconResource> fishIconResources;
    
    public GameObject GetFishIcon(FishType fishType, int EvolutionId)
    {
        FishIconResource res = fishIconResources.FirstOrDefault(r => r.fishType == fishType);
        if (res != null && EvolutionId < res.EvolutionPrefabs.Length)
        {
            return res.EvolutionPrefabs[EvolutionId];
        }

        Debug.LogWarningFormat("=== GetFishIcon({0},{1}) not found, return default prefab instead ===", fishType, EvolutionId);
        return fishIconResources[0].EvolutionPrefabs[0];
    }
}
