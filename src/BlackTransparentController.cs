/*
 * Full-screen dimming layer used as a backdrop for announcements. It skips the base enable and
 * disable animation. On each ShowAnnouncment it fades its CanvasGroup from 0 to 1 over 0.25s and
 * back to 0 over 0.5s, without changing its active state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackTransparentController : AnnouncmentController
{
    public override AnnouncmentType announcementType
    {
        get { return AnnouncmentType.BLACK_TRANSPARENT; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The overlay blocks no raycasts, so input beneath it still reaches the controls under it.
        mainGroup.blocksRaycasts = false;
        mainGroup.interactable = false;
        OnObjectAlphaUpdate(0);
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
    }

    protected override void OnUnderlineAlphaUpdate(float alpha)
    {
    }

    public override void ForceStopAnnouncment()
    {
        StopAllCoroutines();
    }


    public override void ShowAnnouncment()
    {
        StartCoroutine(StartBlackTransparent());
    }

    protected IEnumerator StartBlackTransparent()
    {
        OnObjectAlphaUpdate(0);
        yield return StartCoroutine(ProgressRatioInTime(OnObjectAlphaUpdate, 0.25f, false));
        yield return StartCoroutine(ProgressRatioInTime(OnObjectAlphaUpdate, 0.5f, true));

        // The reversed ratio can end slightly off zero, so alpha is set to exactly 0 here.
        OnObjectAlphaUpdate(0);
    }


}
