using System;
using UnityEngine;

namespace EatMe.UI
{
    [Serializable]
    public class ActivityNotice
    {
        public ActivityNoticeType type;
        public int count;
        public CanvasGroup group;
        public bool isShown;
    }
}
