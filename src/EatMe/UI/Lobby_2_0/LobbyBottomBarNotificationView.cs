/*
 * Drives the lobby bottom bar's friend and social badges: it toggles their groups, shows an
 * online-friend count capped at 99, and sets the social text. Awake hides both badges and zeroes
 * the count. OnBottomBarButtonClicked later decides whether the friend badge shows, using the
 * stored online count and the tutorial state.
 */
using System.Linq;
using EatMe.GameData;
using EatMe.Lobby;
using EatMe.Tutorial;
using BranoVex.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Lobby_2_0
{
    public class LobbyBottomBarNotificationView : MonoBehaviour, ILobbyBottomBarNotificationView
    {
        public TextMeshProUGUI FriendCountText;
        public Text SocialNotificationText;

        /// <summary>
        /// Display cap only. A count of 150 is shown as "99", while onlineFriends keeps 150.
        /// </summary>
        private int MaxNotification = 99;
        private int upgradableFishes;
        private int onlineFriends;

        public GameObject FriendNotificationGroup;
        public GameObject SocialNotificationGroup;

        private void Awake()
        {
            ShowFriendNotification(false);
            ShowSocialNotification(false);
            UpdateFriendsOnlineCount(0);
        }

        public void ShowFriendNotification(bool _enabled)
        {
            FriendNotificationGroup.SetActive(_enabled);
        }

        public void ShowSocialNotification(bool _enabled)
        {
            SocialNotificationGroup.SetActive(_enabled);
        }

        public void UpdateFriendsOnlineCount(int count)
        {
            // Stored uncapped so that OnBottomBarButtonClicked can test it against zero.
            onlineFriends = count;
            FriendCountText.text = Mathf.Min(count, MaxNotification).ToString();
        }


        public void OnBottomBarButtonClicked(LobbyBottomButtonState state)
        {
            switch (state)
            {
                // Hide and Friends both clear both badges.
                case LobbyBottomButtonState.Hide:
                case LobbyBottomButtonState.Friends:
                    ShowFriendNotification(false);
                    ShowSocialNotification(false);
                    break;
                default:
                    // Every other state re-evaluates only the friend badge, which shows once the
                    // lobby tutorial is completed and at least one friend is online. The social
                    // badge keeps its current state here.
                    ShowFriendNotification(Singleton<TutorialStateService>.Instance.IsLobbyTutorialCompleted && onlineFriends > 0);
                    break;
            }
        }


        public void UpdateSocialNotificationText(string text)
        {
            SocialNotificationText.text = text;
        }
    }
}
