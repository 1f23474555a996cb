/*
 * Announces fast rank climbs. A position improvement opens a window timed by RankupUpdate, which
 * announces once enough ranks have been gained since the window opened. When the window ends,
 * RankupCooldown takes over and blocks new windows until the cooldown passes. Both phases share
 * rankupTimer, which is reset between them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

public class RankupAnnouncmentController: AnnouncmentController
{
	[Serializable]
	public struct RankupAnnouncment
	{
		public float time;
		public int count;
		public float cooldown;
	}

	private float rankupTimer;
	private bool rankupProcessing;
	private bool rankupCoolingdown;
	private int rankupStartRank;
	private int rankupCurrentRank;

	private RankupAnnouncment rankupAnnouncment
	{
		get { return MonoSingleton<AnnouncmentService>.Instance.rankupAnnouncment; }
	}

	public override AnnouncmentType announcementType
	{
		get { return AnnouncmentType.RANK_UP; }
	}

	protected override void Awake()
	{
		base.Awake();

		this.gameObject.SetActive(false);
	}

	private bool RankupUpdate()
	{
		if (rankupProcessing)
		{
			rankupTimer += Time.deltaTime;

			// Lower rank numbers are better: with count 3, climbing from 10 to 7 gives 10 - 7 = 3
			// and announces.
			if (rankupStartRank - rankupCurrentRank >= rankupAnnouncment.count)
			{
				CreateAnnouncment(AnnouncmentType.RANK_UP);
				rankupProcessing = false;
			}
			else
			{
				rankupProcessing = rankupTimer < rankupAnnouncment.time;
			}
		}

		if (!rankupProcessing)
		{
			// Reached whenever the window ends, and also when ForceStopAnnouncment cleared the
			// flag before this tick.
			rankupTimer = 0f;
			rankupCoolingdown = true;
			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(RankupCooldown);
		}

		return rankupProcessing;
	}

	private bool RankupCooldown()
	{
		if (rankupCoolingdown)
		{
			rankupTimer += Time.deltaTime;
			rankupCoolingdown = rankupTimer < rankupAnnouncment.cooldown;
		}

		return rankupCoolingdown;
	}

	public void OnLeaderboardPositionChanged(int prev, int curr)
	{
		// The current rank is recorded on every change, so a running window sees later climbs.
		rankupCurrentRank = curr;
		if (!rankupProcessing && !rankupCoolingdown && curr < prev)
		{
			rankupStartRank = prev;
			rankupProcessing = true;
			rankupTimer = 0f;
			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(RankupUpdate);
		}
	}

	public override void ForceStopAnnouncment()
	{
		base.ForceStopAnnouncment();
		rankupProcessing = false;
		rankupCoolingdown = false;
	}
}
