// Stand-in for SmartLocalization's LocalizedText: shows the text of localizedKey in the Text on its object.
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization
{
	public class LocalizedText : MonoBehaviour
	{
		public string localizedKey = "INSERT_KEY_HERE";
		Text text;

		protected Text uiText => text != null ? text : (text = GetComponent<Text>());

		void Start()
		{
			if (uiText != null)
				uiText.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
