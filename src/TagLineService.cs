/*
 * Loads up to fifteen localized hint lines at startup and hands out a random one on request,
 * avoiding the same line twice in a row. Keys are read once in Awake, and missing or empty entries
 * are skipped with a log message.
 */
using System.Collections.Generic;
using EatMe.Scripts.Util;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

public class TagLineService : MonoSingleton<TagLineService>
{
    public bool LogEnabled = false;

    private List<string> hintLines = new List<string>();

    private string hintLineKey = "hintLine_{0}";

    private int hintLineCounts = 15;

    private string key = string.Empty;

    private int lastShown = -1;

    protected override void Awake()
    {
        base.Awake();

        LoadFromLocalization();
    }

    private void LoadFromLocalization()
    {
        // Keys start at 1, so i runs from 1 to hintLineCounts inclusive, giving hintLine_1 to
        // hintLine_15.
        for (int i = 1; i <= hintLineCounts; i++)
        {
            key = string.Format(hintLineKey, i);

            if (LanguageManager.Instance.HasKey(key))
            {
                if (!string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(key)))
                {
                    hintLines.Add(LanguageManager.Instance.GetTextValue(key));
                }
                else
                {
                    Debug.Log("#HintText Value for the Key : " + key + " is Null!");
                }
            }
            else
            {
                Debug.Log("#HintText Can't find the localization Key : " + key);
            }
        }
    }

    public string GetRandomHintLine()
    {
        if (hintLines.Count > 0)
        {
            int index = Random.Range(0, hintLines.Count);

            // Redraws until the index differs from the last one shown. With a single line, a
            // repeat is allowed, which keeps the loop from spinning forever.
            while (lastShown == index && hintLines.Count > 1)
            {
                index = Random.Range(0, hintLines.Count);
            }

            lastShown = index;

            Debug.Log("#HintText Random index : " + index);

            return hintLines[index];
        }

        Debug.Log("#HintText No Hint text found, hence returning empty string.");

        return string.Empty;
    }
}
