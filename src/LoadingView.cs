/*
 * Shows the loading overlay, which has a slider and percentage label set by the caller, a hint
 * line and a full-screen button. Tapping shrinks the hint, then asks listeners for a new one and
 * grows it back.
 */
using System;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoSingleton<LoadingView>
{
    public TextMeshProUGUI percentageText;
    public Slider slider;
    public Text hintText;
    public Button fullScreenButton;

    public event Action OnHintTextUpdateRequestEvent;
    public event Action OnLoadGameCompleted;

    private AsyncOperation op;

    void Awake()
    {
        fullScreenButton.onClick.AddListener(OnTapped);
    }

    void Start()
    {
        transform.SetAsLastSibling();
    }

    public void ShowLoading(bool flag)
    {
        // Moved to last sibling before toggling so it draws above the other children of its
        // parent.
        transform.SetAsLastSibling();
        gameObject.SetActive(flag);
    }

    public void UpdatePercentageBar(float percent)
    {
        slider.value = percent;
        // Pads to at least two digits and rounds, e.g. 7.3 shows 07% and 100 shows 100%.
        percentageText.text = string.Format("{0:00}%", percent);
    }
    
    public void UpdateHintText(string text)
    {
        hintText.text = text;
    }

    void OnTapped()
    {
        iTween.ScaleTo(hintText.gameObject, iTween.Hash("scale", Vector3.one * 0.8f, "time", 0.2f, 
            "oncomplete", (Action)ResetHintText, "easetype", iTween.EaseType.easeInBounce));
    }

    void ResetHintText()
    {
        if (OnHintTextUpdateRequestEvent != null)
        {
            // Raised at the bottom of the shrink so the text changes while small;
            // LoadingController answers by setting a new hint.
            OnHintTextUpdateRequestEvent();
        }

        iTween.ScaleTo(hintText.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f));
    }
}
