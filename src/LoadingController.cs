/*
 * Drives the loading bar in LoadingView: StartLoading animates it from 0 to 50 percent over one
 * second, and LoadCompleted animates it from its current value to 100. After that second segment
 * the view is hidden and OnLoadingFinishedEvent fires. A repeating task advances the bar, and a
 * separate self-rescheduling task rotates hint lines until loading completes.
 */
using System;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Facebook.Unity;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using EatMe.UI.Loading;
using EatMe.Profile;

public class LoadingController : Singleton<LoadingController>
{
    public event Action OnLoadingFinishedEvent;

    protected LoadingView loadingView;

    protected RepeatableTask updateTimerTask;

    protected float timer;

    protected bool isLoadingCompleted;

    protected float fromValue;

    protected float toValue;

    protected float currentValue;

    protected bool isLoadingOnProgress;

    public bool isLoading
    {
        get { return isLoadingOnProgress; }
    }

    protected override void OnInitialized()
    {
        loadingView = GameObject.FindObjectOfType<LoadingView>();
        loadingView.OnHintTextUpdateRequestEvent += UpdateHint;
        
        // Loading counts as in progress from initialisation, before StartLoading is called.
        isLoadingOnProgress = true;
    }

    public void StartLoading()
    {
        isLoadingOnProgress = true;
        isLoadingCompleted = false;
        loadingView.ShowLoading(true);
        
        StartLoad(0f, 50f);

        UpdateHint();
    }

    protected void StartLoad(float fromPercent, float toPercent)
    {
        // Only one bar animation task exists at a time, so the old one is cancelled before its
        // fields are overwritten.
        if (updateTimerTask != null)
        {
            updateTimerTask.Cancel();
        }

        currentValue = fromPercent;
        fromValue = fromPercent;
        toValue = toPercent;
        timer = 0f;
        updateTimerTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(UpdateTimer, 0);

        // Offline, the bar is set to 50 at once, but the repeating task started above still writes
        // its own value on later ticks.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            UpdateTime();
        }
    }

    public void LoadCompleted()
    {
        isLoadingCompleted = true;
        // Starts the final segment from the current bar value, e.g. from 30 it animates 30 to 100
        // over one second.
        StartLoad(currentValue, 100f);

        if (hintTask != null)
        {
            hintTask.Cancel();
        }
    }

    protected bool UpdateTimer()
    {
        timer += Time.deltaTime;

        // Lerp clamps timer to 0..1, so after 0.5 seconds of a 0 to 50 segment the bar shows 25,
        // and it stays at 50 after one second.
        currentValue = Mathf.Lerp(fromValue, toValue, timer);
        loadingView.UpdatePercentageBar(currentValue);

        // The first segment ends without finishing because isLoadingCompleted is still false; only
        // the segment started by LoadCompleted hides the view and raises the event.
        if (timer >= 1f && isLoadingCompleted)
        {
            isLoadingOnProgress = false;
            updateTimerTask = null;
            loadingView.ShowLoading(false);

            if (OnLoadingFinishedEvent != null)
            {
                OnLoadingFinishedEvent();
            }
        }

        // Returns false once a second has passed, which is the value handed back to the task
        // manager.
        return timer < 1f;
    }

    private SingleTask hintTask;
    
    private void UpdateHint()
    {
        loadingView.UpdateHintText(MonoSingleton<TagLineService>.Instance.GetRandomHintLine());
        if (hintTask != null)
            hintTask.Cancel();
        // Any pending hint task is cancelled first so that taps on the view, which also call this,
        // do not stack extra timers; each call schedules the next change after 5000.
        hintTask = MonoSingleton<UnityTaskManager>.Instance.AddTask(UpdateHint, 5000);
    }
    
    private void UpdateTime()
    {
        loadingView.UpdatePercentageBar(50);
    }
}
