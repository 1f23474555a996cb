/*
 * Drives a popup asking the player to invite friends, with two linked parts. The children of
 * FishsParent are laid out on an ellipse that fills its rect and circle it every frame while the
 * popup is visible, and each child's draw order, size and facing are recomputed from its height.
 * Whether the popup may be shown comes from five checks over elapsed time, coins and PlayerPrefs
 * values. Show writes the timestamps and the daily counter that those checks read back.
 */
using System;
using System.Collections.Generic;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using BranoVex.Auth;
using BranoVex.Network;
using BranoVex.Util;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public partial class ControllerPopupInviteFriend : PopupController<ControllerPopupInviteFriend>
{
    /// <summary>
    /// Scale range for the fish: the lowest point of the ellipse gets exactly maxFishScale and the
    /// highest gets just above minFishScale, as traced in easeInExpo.
    /// </summary>
    public const float minFishScale = 0.4f;
    public const float maxFishScale = 0.8f;

    public Button ButtonInviteFriend;
    public Button ButtonCancel;
    public Text TextTitle;
    public Text TextMessage;
    public Text TextInviteFriend;

    public Transform ClosedChest;

    public Transform FishsParent;
    /// <summary>
    /// Degrees per second subtracted from currentAngle; at 50, a full lap takes 7.2 seconds.
    /// </summary>
    public float speed = 50f;

    /// <summary>
    /// fishs keeps the fixed order that sets each child's angle slot, while fishsY is re-sorted by
    /// height every frame to drive sibling order, so the two lists must stay separate.
    /// </summary>
    List<Transform> fishs;
    List<Transform> fishsY;
    List<Transform> fishsWithChest;
    float currentAngle;
    RectTransform rectTransform;
    
    float anglePerFish
    {
        // Even angular spacing, e.g. six fish sit 60 degrees apart; it is only read inside loops
        // over fishs, so an empty list never reaches the division.
        get { return 360f / fishs.Count; }
    }

    DateTime lastShowTime;
    DateTime firstShowTime;

    public bool isEnableToShowPopup
    {
        get
        {
            // True only when all five checks pass; Show does not consult it itself.
            return isTimeToShowPopup && isLessCoin && isWithinShowLimit && isPlayedMoreDay && isHaveRewards;
        }
    }

    bool isTimeToShowPopup
    {
        get
        {
            // At least four hours since the last recorded show.
            return (DateTime.UtcNow - lastShowTime).TotalHours >= 4;
        }
    }

    bool isLessCoin
    {
        get
        {
            return GameDataContainer.PlayerData.coin < 500;
        }
    }

    bool isWithinShowLimit
    {
        get
        {
            // ResetFirstInviteTime zeroes this counter and Show raises it, so at most two shows
            // pass this check per 24-hour window.
            return PlayerPrefs.GetInt("InviteFriendPopupDailyCount") < 2;
        }
    }

    bool isPlayedMoreDay
    {
        get
        {
            // Strictly more than one day since first login, e.g. 30 hours passes but exactly 24
            // does not.
            return (DateTime.UtcNow - firstDate).TotalDays > 1;
        }
    }

    bool isHaveRewards
    {
        get
        {
            return PlayerPrefs.GetInt("InviteFriendRewards") < 5000;
        }
    }

    DateTime firstDate
    {
        get { return GameDataContainer.firstLoginDate; }
    }

    protected override void Awake()
    {
        InitFishs();
        InitButtons();
        base.Awake();

        // The stored first-show time must be loaded before ResetFirstInviteTime compares against
        // it.
        InitTime(ref lastShowTime, "lastInviteFriendPopup");
        InitTime(ref firstShowTime, "firstInviteFriendPopup");
        ResetFirstInviteTime(DateTime.UtcNow);

        Server.INSTANCE.RegisterPacketListeners(this);
    }

    /// <summary>
    /// The window is rolling, not a calendar day: it restarts 24 hours after the first show in it,
    /// e.g. a window opened at 10:00 UTC resets at or after 10:00 the next day, and the reset
    /// persists the new start and zeroes the count.
    /// </summary>
    void ResetFirstInviteTime(DateTime now)
    {
        //Check if is new day or not
        if((now - firstShowTime).TotalDays >= 1)
        {
            firstShowTime = now;
            PlayerPrefs.SetString("firstInviteFriendPopup", firstShowTime.Ticks.ToString());
            PlayerPrefs.SetInt("InviteFriendPopupDailyCount", 0);
        }
    }

    public override void Show()
    {
        lastShowTime = DateTime.UtcNow;
        // The reset runs before the increment so that the first show of a new window counts as 1
        // instead of being wiped back to 0.
        ResetFirstInviteTime(lastShowTime);

        PlayerPrefs.SetString("lastInviteFriendPopup", lastShowTime.Ticks.ToString());
        // Both the last-show ticks and the window count are persisted here, so the limits still
        // hold in the next session.
        PlayerPrefs.SetInt("InviteFriendPopupDailyCount", PlayerPrefs.GetInt("InviteFriendPopupDailyCount") + 1);

        base.Show();
    }

    protected void Localization()
    {
        TextTitle.text = LanguageManager.Instance.GetTextValue("InviteFriendPopup_Title");
        TextMessage.text = LanguageManager.Instance.GetTextValue("InviteFriendPopup_Message");
        TextInviteFriend.text = LanguageManager.Instance.GetTextValue("InviteFriendPopup_Invite");

    }

    protected void InitButtons()
    {
        ButtonInviteFriend.onClick.AddListener(OnRequestInvitFriend);
        ButtonCancel.onClick.AddListener(Hide);
    }

    protected void InitFishs()
    {
        rectTransform = FishsParent.GetComponent<RectTransform>();

        fishs = new List<Transform>();
        fishsY = new List<Transform>();
        fishsWithChest = new List<Transform>();
        for (int i = 0; i < FishsParent.childCount; i++)
        {
            var fish = FishsParent.GetChild(i);

            fishs.Add(fish);
            fishsY.Add(fish);
            fishsWithChest.Add(fish);
            
            var anim = fish.GetComponentInChildren<Animator>();
            anim.SetBool("swimming", true);
        }

        // The chest goes under FishsParent so its sibling index can be set among the fish; it is
        // not in fishs, so the ellipse loop never moves it.
        ClosedChest.SetParent(FishsParent);
        ClosedChest.localScale = Vector3.one;
        fishsWithChest.Add(ClosedChest);

        UpdateFishsPosition();
    }

    protected void UpdateFishsPosition()
    {
        //radius
        float horizontalWidth = rectTransform.rect.width;
        float verticalHeight = rectTransform.rect.height;

        float horizontalRaduis = horizontalWidth / 2.0f;
        float verticalRaduis = verticalHeight / 2.0f;


        for (int i = 0; i < fishs.Count; i++)
        {
            // The -90 offset puts fish 0 at bottom centre when currentAngle is 0: cos(-90°)=0
            // gives x=0 and sin(-90°)=-1 gives y=-verticalRaduis.
            float x = horizontalRaduis * Mathf.Cos((currentAngle - 90f + i * anglePerFish) * Mathf.Deg2Rad);
            float y = verticalRaduis * Mathf.Sin((currentAngle - 90f + i * anglePerFish) * Mathf.Deg2Rad);

            fishs[i].localPosition = new Vector3(x, y);
        }

        // Sorting by descending y gives the highest fish the lowest sibling indices, so they are
        // drawn first and the lower, larger fish render on top of them.
        fishsY.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        fishsY.ForEach(fish =>
        {
            //sord y axis
            var index = fishsY.IndexOf(fish);
            fish.SetSiblingIndex(index);
            
            // t is 0 at the top (y=verticalRaduis) and 1 at the bottom (y=-verticalRaduis); e.g.
            // the centre line y=0 gives t=0.5.
            float t = Mathf.Abs((-verticalRaduis + fish.localPosition.y) / verticalHeight);
            float scale = easeInExpo(minFishScale, maxFishScale, t);
            // Fish in the lower half, with t above 0.5, are mirrored on x, so they point the other
            // way on that side of the loop.
            bool isFlip = t > 0.5f;

            Vector3 fishScale = Vector3.one * scale;
            if (isFlip)
            {
                fishScale.x *= -1;
            }
            fish.localScale = fishScale;
        });

        // Set after the fish reorder so the chest sits mid-stack, e.g. with six fish it takes
        // index 3, drawn over the three highest fish and under the rest.
        ClosedChest.SetSiblingIndex(fishs.Count / 2);
    }

    protected void Update()
    {
        if (isVisible)
        {
            // The angle decreases over time, so with y up the fish travel clockwise.
            currentAngle -= speed * Time.deltaTime;

            UpdateFishsPosition();
        }
    }

    private void OnRequestInvitFriend()
    {
        MonoSingleton<LoginService>.Instance.SendAppRequestToFbFriends();
        Hide();
    }
    
    float easeInExpo(float start, float end, float value)
    {
        // Returns start + (end-start)·2^(10(value-1)): value 1 gives end exactly, value 0.5 gives
        // about 0.4125 for the fish range, and value 0 gives start plus 1/1024 of the range, about
        // 0.4004.
        end -= start;
        return end * Mathf.Pow(2, 10 * (value - 1)) + start;
    }
}
