/*
 * Shows a fake leaderboard for the tutorial. Records take their names from `FAKE_GAME_FISH_NAMES`
 * and their kill counts from `DefaultKillCounts` by index, so both arrays must be at least as long
 * as `Records`. `defaultSort` keeps the original order so that `InitLeaderboard` can restore it. A
 * player kill update re-sorts the records by kills, descending, then reorders their siblings and
 * refreshes the layout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Scripts.Util;
using EatMe.Tutorial;

namespace EatMe.UI.Leaderboard
{
    public class TutorialLeaderboard : MonoSingleton<TutorialLeaderboard>
    {
        public Text HeaderText;
        public List<ControllerLeaderboardRecord> Records;
        public VerticalLayoutGroup verticalLayout;

        public ControllerLeaderboardRecord PlayerRecord;

        public int[] DefaultKillCounts;

        protected List<ControllerLeaderboardRecord> defaultSort;

        private void Awake()
        {
            // The snapshot is taken before any sort, so it holds the inspector order.
            defaultSort = Records.ToList();

            InitLeaderboard();
        }

        public void InitLeaderboard()
        {
            for (int i = 0; i < defaultSort.Count; i++)
            {
                defaultSort[i].SetName(TutorialFakeGameController.FAKE_GAME_FISH_NAMES[i]);
                defaultSort[i].SetKills(DefaultKillCounts[i]);
                defaultSort[i].SetPosition(i + 1);
                defaultSort[i].SetStatus(true);

                // `Records` is put back in the snapshot order, undoing any earlier sort.
                Records[i] = defaultSort[i];
            }
        }

        public void InitPlayerName(string name)
        {
            PlayerRecord.SetName(name);
        }

        public void UpdatePlayerKillCount(int kill)
        {
            PlayerRecord.SetKills(kill);

            ReflashLeaderboard();
        }

        private void ReflashLeaderboard()
        {
            // sort by kill count
            Records.Sort((a, b) => b.KillCount.CompareTo(a.KillCount));

            for (int i = 0; i < Records.Count; i++)
            {
                // Sibling indices start at 1, leaving index 0 for another child.
                Records[i].transform.SetSiblingIndex(i + 1); // Since first one is player.
                Records[i].SetPosition(i + 1);
            }

            // needed to be deactivate and activated
            //  after modifed ordering..
            verticalLayout.enabled = false;
            verticalLayout.enabled = true;
        }
    }

}
