/*
 * Holds a reward row's UI references, shows or hides the row, and sets its title and value text.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class FishBowlRewardValueView : MonoBehaviour
{
    public Image Icon;

    public Text TitleText;

    public TextMeshProUGUI ValueText;

    public void SetActive(bool flag)
    {
        // Toggles the whole GameObject, which hides its children too.
        this.gameObject.SetActive(flag);
    }

    public void SetTitle(string title)
    {
        this.TitleText.text = title;
    }

    public void SetValue(string value)
    {
        this.ValueText.text = value;
    }
}
