/*
 * Drives the in-game activity banners for eating streaks, coin streaks, treasure boxes and
 * leaderboard climbs. Gameplay code reports events through the public methods. The Reset methods
 * and a rank climb register per-tick callbacks with the task manager. Each callback advances its
 * own timer and returns false once its window runs out: 5 s for kills, 15 s for coins, 30 s for
 * rank. Banners go through FadeInAndOut, which slides and fades a CanvasGroup in, holds it, fades
 * it out and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe;
using UnityEngine;
using EatMe.Scripts.Util;
using EatMe.UI;
using BranoVex.Util.TaskManager;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class ActivityNoticeController : MonoBehaviour
{
	public List<ActivityNotice> ActivityNoticeList = new List<ActivityNotice>();

	/// <summary>
	/// Places climbed since counting began. Ranks count down toward 1, so moving from 25 to 14
	/// gives 11.
	/// </summary>
	private int rankDiff
	{
		get { return startRank - currRank; }
	}

	private bool isRankUpCoolingDown
	{
		// True only strictly between 0 and 30, so both the 30 set by OnGameOver and the 0 set when
		// a cooldown starts read as not cooling down.
		get { return rankUpCooldownTimer > 0f && rankUpCooldownTimer < 30f; }
	}

	private const float fadeInTime = 0.5f;
	private const float fadeOutTime = 0.5f;
	private const float fadeInterval = 1.0f;

	public Transform fadeInPosition;
	public CanvasGroup[] top4Labels;

	private float killTimer;
	private bool isKillTimerUpdating;
	private int eatFishCount;

	private int eatCoinCount;

	private int schoolKillaCount;
	private Coroutine noticeHidedRoutine;

	// Rank 10 or more
	private float rankUpTimer;
	private float eatCoinTimer;

	private bool isCountingRankUp;
	private bool isEatCoinTimerUpdating;
	private int startRank;
	private int currRank;

	private float rankUpCooldownTimer;

	private Vector3 rankupFadeInPos;

	private ActivityNotice killNotice;
	private ActivityNotice coinNotice;
	private ActivityNotice rankNotice;

	private Text SchoolKillaText;

	private void Awake()
	{
		ActivityNoticeList.ForEach(x =>
		{
			if (x.type == ActivityNoticeType.SCHOOL_KILLA)
			{
				var texts = x.group.GetComponentsInChildren<Text>();
				// Keeps only a Text that is a direct child of the group, skipping labels nested
				// deeper.
				SchoolKillaText = texts.FirstOrDefault(t => t.transform.parent.GetInstanceID() == x.group.transform.GetInstanceID());
			}

			x.group.gameObject.SetActive(false);
		});

		foreach (var label in top4Labels)
		{
			label.gameObject.SetActive(false);
		}
	}

	public void ResetKillCounters()
	{
		// The flag is kept by KillTimeUpdate, so a streak already in progress keeps its count and
		// timer.
		if (!isKillTimerUpdating)
		{
			eatFishCount = 0;
			killTimer = 0f;
			schoolKillaCount = 0;

			ActivityNoticeList.ForEach(x =>
			{
				x.isShown = false;
			});

			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(KillTimeUpdate);
		}
	}

	public void ResetCoinCounters()
	{
		if (!isEatCoinTimerUpdating)
		{
			eatCoinCount = 0;
			eatCoinTimer = 0f;
			schoolKillaCount = 0;

			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(EatCoinUpdate);
		}
	}

	public void AddFishCount()
	{
		eatFishCount++;
		// Restarting the timer makes the 5 second window count from the last fish eaten.
		killTimer = 0f;
	}

	public void AddCoinCount()
	{
		eatCoinCount++;
		// Caches the notice that EatCoinUpdate plays; First throws if the list has no COIN_GLORY
		// entry.
		coinNotice = ActivityNoticeList.First(x => x.type == ActivityNoticeType.COIN_GLORY);
	}

	public void EatTreasureBox(int CoinType)
	{
		StartCoroutine(StartRightBannerAnimation(CoinType == 5 ? ActivityNoticeList.First(x => x.type == ActivityNoticeType.KING_OF_COINS) : ActivityNoticeList.First(x => x.type == ActivityNoticeType.CHA_CHING)));
	}

	public void OnLeaderboardPositionChanged(int prev, int curr)
	{
		currRank = curr;

		// A smaller rank is better, so curr < prev means a climb. A new 30 second count starts
		// only when no count or cooldown is running, and it keeps the first prev as startRank.
		if (!isRankUpCoolingDown && curr < prev & !isCountingRankUp)
		{
			startRank = prev;
			rankUpTimer = 0f;

			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(RankUpdate);
		}

		UpdateTop10Label(prev, curr);
	}

	private void UpdateTop10Label(int prev, int curr)
	{
		for (int i = 0; i < top4Labels.Length; i++)
		{
			// Label i belongs to rank i + 1, so only a climb into ranks 1 to 4 shows a label.
			// Every other label is switched off on each change.
			bool isNewTop10 = curr < prev && curr == i + 1;
			top4Labels[i].gameObject.SetActive(isNewTop10);
			if (isNewTop10)
			{
				StartCoroutine(FadeInAndOut(top4Labels[i], Vector3.zero));
			}
		}
	}

	public void OnGameOver()
	{
		ActivityNoticeList.ForEach(x => { x.group.gameObject.SetActive(false); });

		// Each timer is set to the limit its update compares against, so the next tick of each
		// running callback returns false.
		rankUpCooldownTimer = 30f;
		rankUpTimer = 30f;
		killTimer = 5f;
		eatCoinTimer = 15f;
	}

	private bool RankUpCoolDown()
	{
		rankUpCooldownTimer += Time.deltaTime;

		return rankUpCooldownTimer < 30f;
	}

	private bool EatCoinUpdate()
	{
		eatCoinTimer += Time.deltaTime;

		Debug.Log(string.Format("EatCoinUpdate : {0} Coins {1}", eatCoinTimer, eatCoinCount));

		// AddCoinCount does not restart this timer, so the window runs from ResetCoinCounters.
		// Reaching 5 coins plays the banner and jumps the timer to 15 to end the window.
		if (eatCoinCount >= 5)
		{
			StartCoroutine(StartRightBannerAnimation(coinNotice));
			eatCoinTimer = 15f;
		}

		isEatCoinTimerUpdating = eatCoinTimer < 15f;

		return isEatCoinTimerUpdating;
	}

	private bool RankUpdate()
	{
		rankUpTimer += Time.deltaTime;

		// A climb of 10 or more places inside the window, such as 25 to 14, plays RANK_UP, starts
		// the cooldown and ends the count.
		if (rankDiff >= 10)
		{
			rankNotice = ActivityNoticeList.First(x => x.type == ActivityNoticeType.RANK_UP);

			rankupFadeInPos = fadeInPosition.localPosition;
			// The banner slides in horizontally from fadeInPosition but keeps its own height.
			rankupFadeInPos.y = rankNotice.group.transform.localPosition.y;

			StartCoroutine(FadeInAndOut(rankNotice.group, rankupFadeInPos));
			rankUpCooldownTimer = 0f;
			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(RankUpCoolDown);

			rankUpTimer = 30f;
		}

		isCountingRankUp = rankUpTimer < 30f;

		return isCountingRankUp;
	}

	private bool KillTimeUpdate()
	{
		killTimer += Time.deltaTime;

		// An earlier milestone banner stays visible only while the fish count still equals its
		// threshold.
		if (killNotice != null && killNotice.isShown && killNotice.type != ActivityNoticeType.SCHOOL_KILLA)
		{
			killNotice.group.gameObject.SetActive(killNotice.count == eatFishCount);
		}

		// Takes the last entry in list order whose threshold is reached, limited to types with
		// enum value at most 7.
		killNotice = ActivityNoticeList.LastOrDefault(x => x.count <= eatFishCount && ((int)x.type <= 7));

		if (killNotice != null)
		{
			// The school banner replays on every new fish. A visible copy is hidden and its
			// pending replay stopped, and the text shows the count (12 fish gives x12).
			if (killNotice.type == ActivityNoticeType.SCHOOL_KILLA && schoolKillaCount < eatFishCount)
			{
				if (killNotice.isShown && killNotice.group.gameObject.activeSelf)
				{
					killNotice.group.gameObject.SetActive(false);
					if (noticeHidedRoutine != null) StopCoroutine(noticeHidedRoutine);
				}
				SchoolKillaText.text = string.Format("x{0}", eatFishCount);
                noticeHidedRoutine = StartCoroutine(WaitWhileNoticeHided());
				killNotice.isShown = true;
				schoolKillaCount = eatFishCount;
			}

			else if (!killNotice.isShown)
			{
				// Other milestones play at most once per streak, until ResetKillCounters clears
				// isShown.
				StartCoroutine(StartRightBannerAnimation(killNotice));
				killNotice.isShown = true;
			}
		}

		isKillTimerUpdating = killTimer < 5f;

		return isKillTimerUpdating;
	}

	private IEnumerator WaitWhileNoticeHided()
	{
		yield return new WaitForEndOfFrame();
		var notice = ActivityNoticeList.FirstOrDefault(n => n.type == ActivityNoticeType.SCHOOL_KILLA);

		// Polls each frame until the group is inactive, so the replay never starts over a running
		// fade.
		while(notice.group.gameObject.activeSelf){
			yield return null;
		}
		yield return StartCoroutine(StartRightBannerAnimation(notice));
	}

	private IEnumerator StartRightBannerAnimation(ActivityNotice notice)
	{
		Debug.Log("StartRightBannerAnimation : " + notice.type);

		notice.group.gameObject.SetActive(true);

		yield return StartCoroutine(FadeInAndOut(notice.group, fadeInPosition.localPosition));
	}

	private IEnumerator FadeInAndOut(CanvasGroup image, Vector3 from)
	{
		// The group's current position is its resting place; it jumps to from and eases back.
		Vector3 to = image.transform.localPosition;
		var pos = from;
		image.transform.localPosition = pos;
		image.gameObject.SetActive(true);
		image.alpha = 0f;

		float timer = 0f;
		float ratio = 0f;

		// Hiding the group elsewhere ends these loops, cutting the animation short.
		while (image.gameObject.activeSelf && timer < fadeInTime)
		{
			timer += Time.deltaTime;
			ratio = timer / fadeInTime;

			pos.x = easeOutExpo(from.x, to.x, ratio);
			pos.y = easeOutExpo(from.y, to.y, ratio);
			image.transform.localPosition = pos;
			image.alpha = ratio;

			yield return null;
		}

		// Snapping fixes the last frame, where timer can pass fadeInTime and ratio exceed 1.
		image.transform.localPosition = to;
		image.alpha = 1f;

		if (image.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(fadeInterval);

			timer = 0f;

			while (image.gameObject.activeSelf && timer < fadeOutTime)
			{
				timer += Time.deltaTime;
				ratio = timer / fadeOutTime;
				image.alpha = 1f - ratio;

				yield return null;
			}

			image.gameObject.SetActive(false);
		}
	}

	private float easeOutExpo(float start, float end, float value)
	{
		// Computes start + (end - start) * (1 - 2^(-10 value)). For 0 to 100, value 0.5 gives
		// 96.875 and value 1 gives about 99.9.
		end -= start;
		return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
	}
}
