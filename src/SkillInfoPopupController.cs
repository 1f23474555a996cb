/*
 * Drives the skill info popup by filling the view from an SM_SKILL_INFO packet and then showing
 * it. It hides the popup when the view raises its close event.
 */
using BranoVex.Util;
using Calleza.Packets;

public class SkillInfoPopupController : PopupViewController<SkillInfoPopupController, SkillInfoPopupView>
{
    protected override void Awake()
    {
        base.Awake();
        View.OnCloseClickedEvent += OnRequestClosePopup;
    }

    void OnRequestClosePopup()
    {
        Hide();
    }

    public void ShowSkillInfoPopup(SM_SKILL_INFO info)
    {
        View.DisplaySkillInfo(info);
        Show();
    }

}
