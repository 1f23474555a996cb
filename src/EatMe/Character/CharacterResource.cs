/*
 * Holds the skeleton assets for one fish type, indexed by skin number, and hands one back by
 * index.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace EatMe.Character {
	[Serializable]
	public class CharacterResource
	{
        public FishType fishType;
        public SkeletonDataAsset[] dataAsset;

        public SkeletonDataAsset GetSkinDataAsset(int skin)
        {
            // Negative or too-large skin indexes fall through to a log line and null.
            if (skin >= 0 && skin < dataAsset.Length)
            {
                return dataAsset[skin];
            }

            Debug.LogFormat("==== GetSkinDataAsset() not found ! fishType : {0} | skin : {1} ====", fishType, skin);
            return null;
        }
    }
}
