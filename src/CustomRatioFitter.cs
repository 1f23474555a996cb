/*
 * Repositions and rescales a RectTransform to suit the screen's aspect ratio, both in edit mode
 * and at runtime. Each LateUpdate sorts the current width/height ratio into one of three RatioType
 * buckets. When nothing has been applied yet, or the bucket differs from the last applied one, it
 * copies the matching setting's position and scale onto the rect.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RatioSetting
{
    public RatioType ratioType;
    public Vector3 anchoredPosition3D;
    public Vector3 localScale;

    [HideInInspector]
    public bool isInited;
}

[ExecuteInEditMode]
public class CustomRatioFitter : MonoBehaviour
{
    public List<RatioSetting> settings;
    public RectTransform rectTransform;

    public RatioType currentRatioType;
    public RatioSetting currentSetting = null;

    private float currentRatio
    {
        get { return (float)Screen.width / (float)Screen.height; }
    }

    void UpdateRealTime()
    {
        if (settings != null && settings.Count > 0 && rectTransform != null)
        {
            var checkSetting = GetCurrentRatioType();
            if (currentSetting == null || currentRatioType != checkSetting)
            {
                currentSetting = settings.FirstOrDefault(s => s.ratioType == checkSetting);

                // A setting without isInited set is stored but not applied, and currentRatioType
                // is left as it was.
                if (currentSetting != null && currentSetting.isInited)
                {
                    rectTransform.anchoredPosition3D = currentSetting.anchoredPosition3D;
                    rectTransform.localScale = currentSetting.localScale;

                    this.currentRatioType = currentSetting.ratioType;
                }
            }
        }
    }

    void LateUpdate()
    {
        UpdateRealTime();
    }

    private RatioType GetCurrentRatioType()
    {
        // For example, 1920x1080 gives 1.78 and SIXTEEN_BY_NINE, 1280x800 gives 1.6 and
        // SIXTEEN_BY_TEN, and 1024x768 gives 1.33, which is not above 1.4, so FOUR_BY_THREE.
        if (currentRatio >= 1.7f)
        {
            return RatioType.SIXTEEN_BY_NINE;
        }
        else if (currentRatio > 1.4f)
        {
            return RatioType.SIXTEEN_BY_TEN;
        }
        
        return RatioType.FOUR_BY_THREE;
    }
}
