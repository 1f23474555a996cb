/*
 * Shows one player in a top leaderboard position. SetPlayerData fills in the name and shows the
 * fish icon, Hide blanks both, and tapping the fish raises OnRequestViewProfileEvent with the
 * stored player's id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Trophy;
public class LobbyTopPositionView : MonoBehaviour
{
    public Text nameText;
    public FishIcon fishIcon;
    public Button fishButton;

    public event Action<long> OnRequestViewProfileEvent;
    private ITrophyLeadboardPlayerData playerData;

    private void Awake()
    {
        fishButton.onClick.AddListener(OnRequestViewProfile);
    }

    private void OnRequestViewProfile()
    {
        if(OnRequestViewProfileEvent != null)
        {
            OnRequestViewProfileEvent(playerData.PlayerId);
        }
    }

    /// <summary>
    /// The stored player data is kept, so the button still reports the last player.
    /// </summary>
    public void Hide()
    {
        nameText.text = string.Empty;
        fishIcon.gameObject.SetActive(false);
    }

    public void SetPlayerData(ITrophyLeadboardPlayerData player)
    {
        playerData = player;
        fishIcon.gameObject.SetActive(true);
        nameText.text = player.PlayerName;
    }
}
