/*
 * Base behaviour for an on-screen announcement whose lifecycle is driven by activation. Enabling
 * the object resets its alpha, scales it in with a tween and starts a timed coroutine. That
 * coroutine fades the underline, raises the completion event, runs the subclass back animation,
 * fades the whole object and deactivates it. Subclasses supply the type, optional value handling
 * and extra tweens. CreateAnnouncment queues this controller with the service, which later calls
 * SetAnnouncmentValue and then ShowAnnouncment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public abstract class AnnouncmentController : MonoBehaviour
{
    public UnityEngine.UI.Image Underline;
    public Animator light;

    /// <summary>
    /// Tweens started by this controller are kept here so ForceStopAnnouncment can destroy any that
    /// are still running; null entries are skipped there.
    /// </summary>
    protected List<iTween> tweens = new List<iTween>();
    protected CanvasGroup mainGroup;

    protected Color white;
    protected Color hidedWhite;

    /// <summary>
    /// Invoked when ShowAnnouncement Animation ends
    /// </summary>
    public event Action OnShowAnnouncmentComplete;

    /// <summary>
    /// Showing means only that the object is active, which the service polls to know when the next
    /// queued entry may start.
    /// </summary>
    public bool isShowing { get { return gameObject.activeSelf; } }

    public abstract AnnouncmentType announcementType { get; }

    protected virtual float duration { get { return 1; } }

    public virtual void ShowAnnouncment()
    {
        gameObject.SetActive(true);
    }

    public virtual void SetAnnouncmentValue(object value)
    {
    }

    public virtual void ForceStopAnnouncment()
    {
        foreach (var tween in tweens)
        {
            if (tween != null) { DestroyImmediate(tween); }
        }
        tweens.Clear();
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    protected virtual void Awake()
    {
        // The CanvasGroup is added at runtime, and its alpha fades every child at once.
        mainGroup = gameObject.AddComponent<CanvasGroup>();
        hidedWhite = white = Color.white;
        hidedWhite.a = 0;
        iTween.Init(gameObject);
    }

    protected virtual void OnEnable()
    {
        light.Play("start");
        OnObjectAlphaUpdate(1);
        OnUnderlineAlphaUpdate(1);
        AddTween(iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack)));
        StartCoroutine(StartAnimation());
    }

    protected virtual void OnDisable()
    {
        light.Stop();
        OnUnderlineAlphaUpdate(0);
        OnObjectAlphaUpdate(0);
        // Scale is reset to zero so the next OnEnable scale tween grows the object from nothing
        // back to Vector3.one.
        transform.localScale = Vector3.zero;
    }

    protected virtual void OnUnderlineAlphaUpdate(float alpha)
    {
        Underline.color = Color.Lerp(hidedWhite, white, alpha);
    }

    protected virtual void OnObjectAlphaUpdate(float alpha)
    {
        mainGroup.alpha = alpha;
    }

    protected IEnumerator StartAnimation()
    {
        // With the default duration of 1, the object holds for 1s. The underline then starts a
        // 0.5s fade, the event fires at 1.25s, the back animation starts a frame later, and the
        // object fades from 1.5s to 2.0s before deactivating.
        yield return new WaitForSeconds(duration);

        StartCoroutine(ProgressRatioInTime(OnUnderlineAlphaUpdate, 0.5f, true));
        yield return new WaitForSeconds(0.25f);

        if (OnShowAnnouncmentComplete != null)
        {
            OnShowAnnouncmentComplete();
        }
        yield return null;

        OnStartBackAnimation();
        yield return new WaitForSeconds(0.25f);

        yield return StartCoroutine(ProgressRatioInTime(OnObjectAlphaUpdate, 0.5f, true));

        gameObject.SetActive(false);
    }

    protected virtual void OnStartBackAnimation()
    {
    }

    protected IEnumerator ProgressRatioInTime(Action<float> callback, float time, bool reverse)
    {
        // The timer is advanced before the callback, so the last ratio can pass 1, or fall below 0
        // when reversed, by one frame's delta. A time of zero makes no calls at all.
        float timer = 0;
        while (timer < time)
        {
            timer += Time.deltaTime;
            callback(reverse ? 1 - (timer / time) : (timer / time));
            yield return null;
        }
    }

    protected virtual void AddTween(iTween tween)
    {
        if (tween != null && !tweens.Contains(tween))
        {
            tweens.Add(tween);
        }
    }

    protected virtual void CreateAnnouncment(object value = null)
    {
        // Every field is assigned before use, so this local struct needs no constructor.
        Announcment announncment;
        announncment.announcmentController = this;
        announncment.announcmentType = announcementType;
        announncment.announcmentValue = value;
        AnnouncmentService.Instance.CreateAnnouncment(announncment);
    }
}
