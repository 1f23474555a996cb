/*
 * Base for a gameplay tutorial panel: on Awake it wires the Next button and fills title, message
 * and Next text from localization keys that subclasses provide. OnAnimationPlayedOnce reveals the
 * Next button, and UpdateByTime lets subclasses drive a per-frame progress callback.
 */
using System;
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameplayTutorial : MonoBehaviour {

    public Button ButtonNext;
    public Text TextNext;
    public Text TextTitle;
    public Text TextMessenge;

    public abstract string titleKey { get; }
    public abstract string msgKey { get; }

    /// <summary>
    /// Subclasses may override the key for the Next label; the default key is Next.
    /// </summary>
    public virtual string nextKey { get { return "Next"; } }

    protected virtual void Awake()
    {
        ButtonNext.onClick.AddListener(OnRequestNextStep);

        Locialzation();
    }

    protected virtual void Locialzation()
    {
        TextTitle.text = LanguageManager.Instance.GetTextValue(titleKey);
        TextMessenge.text = LanguageManager.Instance.GetTextValue(msgKey);
        TextNext.text = LanguageManager.Instance.GetTextValue(nextKey);
    }

    protected virtual void OnRequestNextStep()
    {
      
    }

    public virtual void OnAnimationPlayedOnce()
    {
        ButtonNext.gameObject.SetActive(true);
    }

    protected IEnumerator UpdateByTime(float duration, Action<float> onupdate)
    {
        float time = 0;
        float ratio = 0;
        // The ratio passed on the last frame can exceed 1: with duration 1 and time stepping from
        // 0.98 by 0.05, the callback gets 1.03.
        while (time < duration)
        {
            time += Time.deltaTime;
            ratio = time/duration;
            onupdate(ratio);
            yield return null;
        }
    }
}
