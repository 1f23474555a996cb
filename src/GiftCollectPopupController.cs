/*
 * Popup controller that shows a gift item derived from a template id.
 */
using UnityEngine;

public class GiftCollectPopupController : BranoVex.Util.PopupViewController<GiftCollectPopupController, GiftCollectPopupView>
{
	// Use this for initialization
	protected override void Awake () {
        base.Awake();
		View.OnCloseRequest += Hide;
	}

    public void SetItemData(int templateId)
    {
        // The template id is divided by ten and floored, so 1234 gives item 123.
        var itemId = Mathf.FloorToInt(templateId / 10f);
        View.SetData(itemId);
        Show();
    }
}
