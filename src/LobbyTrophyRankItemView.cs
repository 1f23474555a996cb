/*
 * One row of a trophy ranking. SetPlayerData writes the rank, name and trophy count into the
 * labels and tints the name with myPlayerColor for the local player and white for others. It also
 * keeps the data, so the row's button can raise OnRequestViewProfileEvent with that player's id.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Obsolete]
public class LobbyTrophyRankItemView : MonoBehaviour
{
    public TextMeshProUGUI rankText;
    public Text nameText;
    public TextMeshProUGUI trophyText;

    public Button button;

    public event Action<long> OnRequestViewProfileEvent;

    public Color myPlayerColor;

    private EatMe.Trophy.ITrophyLeadboardPlayerData playerData;

    private void Awake()
    {
        button.onClick.AddListener(OnRequestViewProfile);
    }

    private void OnRequestViewProfile()
    {
        if (OnRequestViewProfileEvent != null)
        {
            OnRequestViewProfileEvent(playerData.PlayerId);
        }
    }

    public void SetPlayerData(EatMe.Trophy.ITrophyLeadboardPlayerData player)
    {
        playerData = player;
        SetRank(player.Rank);
        SetName(player.PlayerName, player.IsMyPlayer);
        SetTrophy(player.Trophy);
    }

    protected void SetRank(int rank)
    {
        rankText.text = rank.ToString();
    }

    protected void SetName(string name, bool isMyPlayer)
    {
        nameText.text = name;
        // Other players are set back to white, so a row that is given a different player drops the
        // highlight.
        nameText.color = isMyPlayer ? myPlayerColor : Color.white;
    }

    protected void SetTrophy(long trophy)
    {
        trophyText.text = trophy.ToString();
    }
}
