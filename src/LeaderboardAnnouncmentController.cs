/*
 * Announces leaderboard climbs into the top ten, showing the position with number sprites and, for
 * the highest positions, a cup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

public class LeaderboardAnnouncmentController : AnnouncmentController
{
	public Image positionText;
	public Image positionText2;
	public Image cup;
	public List<Sprite> numbers;
	public List<Sprite> cups;

	public override AnnouncmentType announcementType
	{
		get
		{
			return AnnouncmentType.LEADERBOARD;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		this.gameObject.SetActive(false);
	}

	public override void SetAnnouncmentValue(object value)
	{
		SetPositionImage((int)value);
		SetCupImage((int)value);
	}

	private void SetPositionImage(int position)
	{
		// Positions below 10 index numbers directly, so 3 uses numbers[3]; 10 uses numbers[1] and
		// also shows positionText2.
		positionText.sprite = numbers[position < 10 ? position : 1];
		positionText2.gameObject.SetActive(position == 10);
	}

	private void SetCupImage(int position)
	{
		cup.sprite = GetCupImage(position);
		cup.gameObject.SetActive(position <= cups.Count);
	}

	private Sprite GetCupImage(int position)
	{
		// Positions 1 to cups.Count map to cups[position - 1]; with three cups, 2 gives cups[1],
		// while 5 gives null and a hidden cup.
		if (position <= cups.Count)
		{
			return cups[position - 1];
		}

		return null;
	}

	public void LeaderboardUpdate(int prev, int curr)
	{
		if (curr < prev && curr <= 10)
		{
			CreateAnnouncment(curr);
		}
	}
}
