/*
 * Shows a countdown or clock value as text and spins a ticker image a quarter turn each time the
 * value changes. Repeated calls with the same seconds value do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using BranoVex.Util;

namespace EatMe.UI
{
    public class AnimatedClockView : MonoBehaviour
    {
        public Image bg;
        public Image ticker;
        public Text clockText;

        private int lastTimeInSec = 0;

        int tickerIndex = 0;
        public void UpdateClockTimer(int timeInSec)
        {
            if(lastTimeInSec != timeInSec)
            {
                lastTimeInSec = timeInSec;
                tickerIndex++;
                RotateTicker();
                clockText.text = TimeUtil.GetDHMSTimeString(timeInSec);
            }
        }

        void RotateTicker()
        {
            float rot = tickerIndex * -90;
            iTween.RotateTo(ticker.gameObject, iTween.Hash("islocal", true, "easetype", iTween.EaseType.easeInOutBack, "time", 0.25f, "z", rot));
            // The wrap comes after the rotation, so the fourth tick still targets -360 and the
            // next one starts over at -90.
            tickerIndex = tickerIndex % 4;
        }
    }
}
