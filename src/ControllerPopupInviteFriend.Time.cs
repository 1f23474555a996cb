using System;
using UnityEngine;

public partial class ControllerPopupInviteFriend
{
    void InitTime(ref DateTime time, string key)
    {
        long ticks;
        time = long.TryParse(PlayerPrefs.GetString(key, string.Empty), out ticks) ? new DateTime(ticks) : DateTime.MinValue;
    }
}
