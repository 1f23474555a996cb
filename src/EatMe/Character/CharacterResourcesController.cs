/*
 * A scene component that keeps the list of character resources and finds the one for a given fish
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace EatMe.Character {
	public class CharacterResourcesController : MonoBehaviour
	{

	    public List<CharacterResource> characterResources;

	    public CharacterResource GetCharacterResource(FishType fishType)
	    {
	        // If several entries share a type, the first wins; null when none matches.
	        return characterResources.FirstOrDefault(res => res.fishType == fishType);
	    }

	}
}
