/*
 * Fills a legacy UI Text title and a TextMeshPro value label with the given strings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfilePopupValueView : MonoBehaviour
{
	public Text ValueTitle;
	public TextMeshProUGUI ValueText;

    public void SetValue(string title, string text)
	{
        ValueTitle.text = title;
		ValueText.text = text;
	}
}
