/*
 * Shows one evolution stage's fish in an icon slot and toggles its lock overlay, which may be left
 * unassigned.
 */
using UnityEngine;
using EatMe.Character;

namespace EatMe.UI
{
	public class EvolutionBarIconView : MonoBehaviour
	{
		public FishIcon fishIcon;
		public GameObject LockedIcon;

		public void SetIcon(FishType fishType, int evolutionId, bool isUnlocked)
		{
			fishIcon.SetFish(fishType, (sbyte)evolutionId);
			if (LockedIcon != null)
			{
				LockedIcon.SetActive(!isUnlocked);
			}
		}
	}
}
