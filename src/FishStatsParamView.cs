/*
 * Fills one stat row with an icon, a title and a value. The value is written to whichever text
 * component is assigned, TextMeshPro, legacy UI Text, or both, and unassigned ones are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FishStatsParamView : MonoBehaviour
{
    [SerializeField] public Image Icon = null;
    [SerializeField] public Text Title = null;
    [SerializeField] public TextMeshProUGUI Value = null;
    [SerializeField] public Text ValueUI = null;

	public void SetSprite(Sprite sprite)
	{
		Icon.sprite = sprite;
	}

    public void SetTitle(string title)
    {
        Title.text = title;
    }

	public void SetValue(System.Object val)
	{
		if(Value != null) Value.text = val.ToString();
		if(ValueUI != null) ValueUI.text = val.ToString();
	}

	public void SetValueFormat(string format, params object[] val)
	{
		// Standard string.Format placeholders apply, so "{0}/{1}" with 3 and 5 gives 3/5.
		if (Value != null) Value.text = string.Format(format, val);
		if (ValueUI != null) ValueUI.text = string.Format(format, val);
	}
}
