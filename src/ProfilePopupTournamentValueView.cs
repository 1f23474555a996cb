/*
 * Shows five per-tier counts, each written as plain integer text into its own label, tier 1 into
 * ValueText1 through tier 5 into ValueText5.
 */
using TMPro;
using UnityEngine;

public class ProfilePopupTournamentValueView : MonoBehaviour
{
	public TextMeshProUGUI ValueText1;
    public TextMeshProUGUI ValueText2;
	public TextMeshProUGUI ValueText3;
    public TextMeshProUGUI ValueText4;
    public TextMeshProUGUI ValueText5;

    public void SetValue(int tier1Count, int tier2Count, int tier3Count, int tier4Count, int tier5Count)
    {
	    ValueText1.text = tier1Count.ToString();
	    ValueText2.text = tier2Count.ToString();
	    ValueText3.text = tier3Count.ToString();
	    ValueText4.text = tier4Count.ToString();
	    ValueText5.text = tier5Count.ToString();
    }
}
