/*
 * Shows a fish's name as a UI Text label: on Start it instantiates nameObject under the tagged
 * main canvas with fishName, fades it in over two seconds, then moves it under this fish. The
 * label is destroyed with the fish.
 */
using EatMe.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Character {
	public class FishNameController : MonoBehaviour
	{
		public string fishName;

		private Transform canvas;
		private RectTransform canvasRectTransform;
		private GameObject nameLabel;
		private RectTransform nameRectTransform;

		public GameObject nameObject;
		public Transform fish;

	    private Text nameText;
		void Start()
		{
			canvas = GameObject.FindWithTag(Tags.MainCanvas).transform;
			canvasRectTransform = canvas.GetComponent<RectTransform>();
			nameLabel = createElement(nameObject, Camera.main.ScreenToWorldPoint(transform.position));
		    // Alpha drops to 0 at once, then the next call fades it to 1 over two seconds.
		    nameLabel.GetComponent<Text>().CrossFadeAlpha(0f, 0f, false);
		    nameLabel.GetComponent<Text>().CrossFadeAlpha(1f, 2f, false);
            nameRectTransform = nameLabel.GetComponent<RectTransform>();
			nameLabel.transform.SetParent(transform);
		}

		public GameObject createElement(GameObject element, Vector3 pos)
		{
			GameObject item = Instantiate(element, Vector3.zero, Quaternion.identity) as GameObject;
			item.transform.SetParent(canvas);
			item.GetComponent<Text>().text = fishName;
			item.transform.localScale = new Vector3(1, 1, 1);
		    nameText = item.GetComponent<Text>();
			return item;
		}

	    /// <summary>
	    /// Only stores the name; the label copies fishName once, when Start creates it.
	    /// </summary>
	    public void SetName(string name)
	    {
		    fishName = name;
	    }

		void OnDestroy()
		{
			Destroy(nameLabel);
		}
	}
}
