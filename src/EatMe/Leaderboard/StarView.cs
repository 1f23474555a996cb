/*
 * Switches the required Image between a filled and an empty star sprite. Awake must have cached
 * the Image before EnableStar is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Leaderboard {
	[RequireComponent (typeof (Image))]
	public class StarView : MonoBehaviour {
		
		
		Image image;
		public Sprite Star;
		public Sprite EmptyStar;
		
		void Awake()
		{
			image = GetComponent<Image> ();
		}
		
		public void EnableStar(bool star)
		{
			image.sprite = star ? Star : EmptyStar;
		}
	}
}
