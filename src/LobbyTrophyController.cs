/*
 * Leaderboard page of the lobby: it registers the ILobbyLeaderboardView on its own GameObject with
 * LeaderboardService once, then asks the service for the active or the tournament leaderboard when
 * the page is shown.
 */
using UnityEngine;
using Calleza.Enums;
using EatMe.Leaderboard;
using EatMe.UI;
using BranoVex.Util;

public class LobbyTrophyController : LobbyPage, ILobbyPageController
{
	private bool initialized;
	private ILobbyLeaderboardView leaderboardView;
	public Transform ViewTransform
	{
	    get { return transform; }
	}

	public PageType pageType
	{
		get
		{
			return PageType.LEADERBOARD;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Init();

	}

	/// <summary>
	/// Guarded by initialized, so the view is registered once whichever of Awake, ShowPage or
	/// ShowTouramentPage calls first.
	/// </summary>
	private void Init()
	{

		if (!initialized)
		{
			initialized = true;
			leaderboardView = GetComponent<ILobbyLeaderboardView>();
			Singleton<LeaderboardService>.Instance.RegisterLeaderboardView(leaderboardView);
		}
	}

	public override void ShowPage(bool flag)
	{
		base.ShowPage(flag);
		Init();
		if (flag)
		{
			Singleton<LeaderboardService>.Instance.ShowActiveLeaderboard();
		}
	}

    public void ShowTouramentPage()
    {
        UnityEngine.Debug.Log("ShowTouramentPage");
        // Calls the base ShowPage directly, skipping this class's override, so the active
        // leaderboard is not requested before the tournament one.
        base.ShowPage(true);
        Init();
        Singleton<LeaderboardService>.Instance.ShowTournamentLeaderboard();
    }

	public void EnableScrollRect(bool flag)
    {
        leaderboardView.SetScrollRectEnable(flag);
    }
}
