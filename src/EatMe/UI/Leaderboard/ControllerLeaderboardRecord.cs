/*
 * Holds one leaderboard row: position, name and kill-count texts plus a background image.
 * SetPosition both writes the rank text and moves the row to the sibling index equal to the rank,
 * so rank drives order within the parent layout. Clear uses position 0, which shows "-" and moves
 * the row to the first sibling slot. SetGameOverStates writes the texts directly, with no
 * formatting or reordering.
 */
using Calleza.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.UI.Leaderboard
{
    public class ControllerLeaderboardRecord : MonoBehaviour
    {
        public TextMeshProUGUI Position;
        public Text Name;
        public TextMeshProUGUI Kills;

        public Image Background;

        private static string DefaultName = string.Empty;
        private static int DefaultPosition = 0;
        private static int DefaultKills = 0;

        public long Score { get; set; }

        public void SetName(string name)
        {
            Name.text = name;
        }

        public void SetPosition(int position)
        {
            // Position 4 shows "4." and becomes sibling index 4; position 0 shows "-".
            Position.text = position != 0 ? position + "." : "-";
            transform.SetSiblingIndex(position);
        }

        public int KillCount = 0;

        public void SetKills(int kills)
        {
            KillCount = kills;
            // Zero or negative kills display "-" while KillCount still stores the raw value.
            Kills.text = kills > 0 ? kills.ToString() : "-";
        }

        public void Clear()
        {
            SetName(DefaultName);
            SetPosition(DefaultPosition);
            SetKills(DefaultKills);
        }

        // Gameover screen methods
        public void SetGameOverStates(int pos, string name, short kills)
        {
            // Concatenating with an empty string converts the numbers to text, with no "." suffix
            // and no sibling change.
            Position.text = string.Empty + pos;
            Name.text = name;
            Kills.text = string.Empty + kills;
        }

        public void SetStatus(bool _enabled)
        {
            gameObject.SetActive(_enabled);
        }
    }
}
