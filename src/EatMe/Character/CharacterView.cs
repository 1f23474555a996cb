/*
 * Displays a fish character. The fish's skeleton is chosen by type and skin through the resources
 * service, a crown attachment is set from rank, and the name label and renderer visibility can
 * also be set.
 */
using EatMe.Character;
using Spine.Unity;
using UnityEngine;

namespace EatMe.Character {
	public class CharacterView : SpineAnimator
	{
		private MeshRenderer characterRenderer;
		private const string crownSlotName = "crown";
		private const string CROWN_NAME_FORMAT = "Crown_{0}";
		public TMPro.TextMeshPro characterName;
		void Awake()
		{
		    characterRenderer = GetComponent<MeshRenderer>();
		}

	    public void SetFish(FishType fishType, int skin)
	    {
	        var dataAsset = GetSkeletonDataAssetByFishType(fishType, skin);
	        SetSkeletonDataAsset(dataAsset);
	    }

	    public void SetCharacterName(string name)
	    {
	        characterName.text = name;
	    }

	    public void SetCrown(int rank)
	    {
            SetAttachment(crownSlotName, GetCrownAttachmentName(rank));
        }

        public void SetVisible(bool isVisible)
        {
            characterRenderer.enabled = isVisible;
        }

	    private string GetCrownAttachmentName(int rank)
	    {
	        // Ranks 0 to 3 map to "Crown_1" to "Crown_4", so rank 2 gives "Crown_3". Rank 4 or
	        // higher gives an empty name.
	        return rank < 4 ? string.Format(CROWN_NAME_FORMAT, rank + 1) : string.Empty;
	    }

        SkeletonDataAsset GetSkeletonDataAssetByFishType(FishType fishType, int skin)
	    {
	        // An unknown type or out-of-range skin both give null, which SetFish passes straight
	        // on.
	        CharacterResource resource = ResourcesService.Instance.GetCharacterResource(fishType);

	        if (resource != null)
	        {
	            return resource.GetSkinDataAsset(skin);
	        }

	        return null;
	    }
    }
}
