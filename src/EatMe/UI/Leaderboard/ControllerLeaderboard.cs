/*
 * Drives the in-game leaderboard panel: it fills a fixed set of record views from
 * SM_WORLD_LEADERBOARD packets and keeps a separate record, found by tag, for the local player.
 * Rows are ordered by sibling index taken from their rank, and the layout group is switched off
 * and on after each change to rebuild the column. When the player's position changes, it notifies
 * GameController, feeds achievements and, on a rank gain, pulses the player's record and position
 * text through a coroutine whose target scale Update lerps toward. The show and hide buttons
 * toggle the panel and the show button's visibility.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Analytics;
using EatMe.Achievement;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using Calleza.Enums;
using BranoVex.Util;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.UI;
using EatMe.Util;

namespace EatMe.UI.Leaderboard {
	public class ControllerLeaderboard : MonoSingleton<ControllerLeaderboard> {

		public GameObject Leaderboard;
		public Text MyPlayerPosition;

		public Button ButtonShowLeaderboard;
		public Button ButtonHideLeaderboard;

		public GameObject LeaderboardHeader;

		private List<ControllerLeaderboardRecord> records;
		private ControllerLeaderboardRecord myRecord;

		/// <summary>
		/// int.MaxValue means no position has been recorded yet, so the first reported position is
		/// not treated as a change.
		/// </summary>
		private int previousPosition = int.MaxValue;

		/// <summary>
		/// Set by the rank-up coroutine; while true, Update moves the player's row scale toward
		/// targetScale.
		/// </summary>
		private bool lerp;
		private float targetScale = 1.0f;
		private Vector3 updatedScale;
		private const float lerpSpeed = 2f;

		private Image ImgShowLeaderboard;

		private VerticalLayoutGroup layoutGroup;

		/// <summary>
		/// Background colours for ranks 1 to 3, used by AdjustBackgroundColor.
		/// </summary>
		static readonly Color32 FirstPosition = new Color(248f / 255, 189f / 255, 108f / 255);
		static readonly Color32 SecondPosition = new Color(177f / 255, 187f / 255, 200f / 255);
		static readonly Color32 ThirdPosition = new Color(174f / 255, 89f / 255, 58f / 255);

        /// <summary>
        /// Captured in Awake so AdjustBackgroundColor can restore the original colours for ranks
        /// outside the top three.
        /// </summary>
        private Color32 MyRecordDefaultColor;
		private Color32 OpenLeaderbordDefaultColor;
		protected override void Awake()
		{
		    base.Awake();
			// Must run before ClearLeaderboard and before reading myRecord.Background, since
			// records and myRecord are unset until then; layoutGroup is also needed by
			// ClearLeaderboard.
			SetupLeaderboardPositions();
			SetupButtons();

			layoutGroup = GetComponentInChildren<VerticalLayoutGroup>();
			ImgShowLeaderboard = ButtonShowLeaderboard.GetComponent<Image>();
			ClearLeaderboard();

            OpenLeaderbordDefaultColor = ImgShowLeaderboard.color;
            MyRecordDefaultColor = myRecord.Background.color;
		}

	    public override void Enable()
	    {
            base.Enable();
	        ClearLeaderboard();
	    }

        void Update()
		{
			// Scale x stands in for the uniform scale. The lerp factor is lerpSpeed times
			// deltaTime, so at 60 fps it is about 0.033: from 1.0 toward 1.8, the first step grows
			// the scale by about 0.027. Otherwise the scale is reset to one every frame.
			if(lerp && (Mathf.Abs(this.myRecord.transform.localScale.x - targetScale) > 0.01f))
			{
				var scale = Mathf.Lerp (this.myRecord.transform.localScale.x, targetScale, lerpSpeed * Time.deltaTime);
				updatedScale = new Vector3(scale,scale,this.myRecord.transform.localScale.z);
				UpdateScale(updatedScale);
			}
			else
			{
				UpdateScale(Vector3.one);
			}
		}

		private void UpdateScale(Vector3 scale)
		{
			this.myRecord.transform.localScale = scale;
			this.MyPlayerPosition.transform.localScale = scale;
		}

		public void ClearLeaderboard()
		{
		    MyPlayerPosition.text = string.Empty;
		    records.ForEach(record => record.Clear());
		    myRecord.Clear();

		    // Clearing puts every record at sibling index 0, so the header is moved back to the
		    // top afterward.
		    LeaderboardHeader.transform.SetAsFirstSibling();
		    // Toggling the layout group off and on marks it for a fresh layout, so rows follow the
		    // sibling order that SetPosition just changed.
		    layoutGroup.enabled = false;
		    layoutGroup.enabled = true;
		}

		public void ShowLeaderboard()
		{
		    Singleton<AnalyticsService>.Instance.SendEvent(AnalyticEvent.OPEN_INGAME_LEADERBOARD);
		    OnShowLeaderboard();
		}

		public void HideLeaderboard()
		{
            OnHideLeaderboard();
		}

		public void RefreshLeaderboard(SM_WORLD_LEADERBOARD packet)
		{
			int currentPlayerPosition = packet.currentPlayerPosition;

		    short currentPlayerPoints = packet.currentPlayerPoints;
            // The player's record is cleared on zero or negative points even while the panel is
            // hidden.
            if (currentPlayerPoints <= 0)
            {
                myRecord.Clear();
            }

            // Nothing else updates while the panel is hidden; previousPosition keeps the last
            // position seen while visible.
            if (this.Leaderboard.activeInHierarchy == true)
            {
                int recordIndex = 0;
                // i is the 0-based rank into topPlayers, and the player's own rank is skipped so
                // it appears only in myRecord. For example, with the player at position 2 and five
                // records, the rows get ranks 1, 3, 4, 5 and 6. Rows beyond the available entries
                // are hidden and cleared.
                for (int i = 0; recordIndex < records.Count; ++i)
                {
                    if (i + 1 == currentPlayerPosition)
                    {
                        continue;
                    }

                    if (i < (packet.topPlayers).Length)
                    {
                        this.records[recordIndex].SetName(this.GetDisplayName(packet.topPlayers[i]));

                        // SetPosition also sets the row's sibling index to its rank, which orders
                        // the column.
                        this.records[recordIndex].SetPosition(i + 1);
                        this.records[recordIndex].SetKills(packet.topPlayers[i].points);

                        this.records[recordIndex].SetStatus(true);
                    }
                    else
                    {
                        this.records[recordIndex].SetStatus(false);

                        this.records[recordIndex].Clear();
                    }

                    recordIndex++;
                }

                myRecord.SetStatus(currentPlayerPoints > 0);
                if (currentPlayerPoints > 0)
                {
                    MyPlayerPosition.text = currentPlayerPosition.ToString();

                    myRecord.SetPosition(currentPlayerPosition);
                    myRecord.SetName(GameDataContainer.PlayerData.Name);
                    myRecord.SetKills(currentPlayerPoints);
                    // Changes are reported only after a first position exists; the animation plays
                    // only when the number gets smaller, meaning a better rank.
                    if (previousPosition != int.MaxValue && previousPosition != currentPlayerPosition)
                    {
                        Singleton<GameController>.Instance.LeaderboardPositionChanged(previousPosition, currentPlayerPosition);
                        if (currentPlayerPosition < previousPosition)
                            PlayRankUpAnimation();
                    }
                    MonoSingleton<AchievementService>.Instance.UpdateFishSize(currentPlayerPoints);
                    // Improving into the top five counts for achievements, including the first
                    // reported position, since any rank is below int.MaxValue.
                    if (currentPlayerPosition < previousPosition && currentPlayerPosition <= 5)
                    {
                        MonoSingleton<AchievementService>.Instance.UpdateLeaderBoardPos(currentPlayerPosition);
                    }
                    previousPosition = currentPlayerPosition;
                }

                LeaderboardHeader.transform.SetAsFirstSibling();
                layoutGroup.enabled = false;
                layoutGroup.enabled = true;
            }
		}

	    private string GetDisplayName(WorldLeaderboardEntry record)
        {
            // string.Format turns a null displayName into an empty string instead of passing null
            // to the label.
            return string.Format("{0}", record.displayName);
	    }

        private void SetupButtons()
        {
            ButtonShowLeaderboard.onClick.AddListener(OnShowLeaderboard);
            ButtonHideLeaderboard.onClick.AddListener(OnHideLeaderboard);
        }

	    private void OnHideLeaderboard()
	    {
	        Leaderboard.SetActive(false);
            ButtonShowLeaderboard.gameObject.SetActive(true);
	    }

        private void OnShowLeaderboard()
        {
            Leaderboard.SetActive(true);
            ButtonShowLeaderboard.gameObject.SetActive(false);
        }

        private void SetupLeaderboardPositions()
        {
            // Passing true includes inactive children so hidden rows are found; the tagged player
            // record is removed so records holds only top-player rows.
            records = GetComponentsInChildren<ControllerLeaderboardRecord>(true).ToList();
            myRecord = records.Find(record => record.gameObject.tag == Tags.MyPlayerLeaderboardRecord);
            records.Remove(myRecord);
        }

	    void PlayRankUpAnimation()
	    {
	        // Stopping all coroutines restarts the pulse cleanly if ranks improve again quickly.
	        StopAllCoroutines();
	        StartCoroutine(StartRankUpAnimation(0.25f));
	    }

	    /// <summary>
	    /// With 0.25 s, the target is 1.8 for 0.125 s and then 1 for 0.125 s; after that lerp is
	    /// off and Update snaps the scale to one.
	    /// </summary>
	    IEnumerator StartRankUpAnimation(float duration)
	    {
	        if (gameObject.activeInHierarchy == true)
	        {
	            lerp = true;
	            targetScale = 1.8f;
	            yield return new WaitForSeconds(duration/2);
	            targetScale = 1f;
	            yield return new WaitForSeconds(duration/2);
	            lerp = false;
	        }
	    }

        void AdjustBackgroundColor(int position)
        {
            // Color.clear marks "no rank colour", so positions other than 1 to 3 fall back to the
            // saved defaults.
            Color32 newColor = Color.clear;
            switch (position)
            {
                case 1:
                    newColor = FirstPosition;
                    break;
                case 2:
                    newColor = SecondPosition;
                    break;
                case 3:
                    newColor = ThirdPosition;
                    break;
                default:
                    break;
            }

            if (myRecord.Background != null)
            {
                myRecord.Background.color = newColor != Color.clear ? newColor : MyRecordDefaultColor;
                myRecord.Background.SetAllDirty();
            }
            

            if (ImgShowLeaderboard != null)
            {
                ImgShowLeaderboard.color = newColor != Color.clear ? newColor : OpenLeaderbordDefaultColor;
                ImgShowLeaderboard.SetAllDirty();
            }
        }
    }
}
