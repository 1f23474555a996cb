/*
 * Singleton queue that shows one announcement at a time. Controllers submit entries, and a single
 * coroutine repeatedly deduplicates and sorts the pending list. It shows the first entry with a
 * black backdrop and waits until that controller deactivates before taking the next. A LEADERBOARD
 * announcement on screen is cut short when anything new arrives. The game-facing methods forward
 * fish, leaderboard and coin events to controllers looked up by type in announcementControllers,
 * which OnGameOver fills from GameController; OnGameOver also clears the queue and force-stops
 * every controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.Util;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using EatMe.UI.Game;

public class AnnouncmentService : MonoSingleton<AnnouncmentService>
{
    /// <summary>
    /// Inspector-set rules; coinAnnouncments is read directly by CoinAnnouncmentController to
    /// decide which coin announcements to raise.
    /// </summary>
    public List<KillAnnouncmentController.KillAnnouncment> killAnnouncments;
    public RankupAnnouncmentController.RankupAnnouncment rankupAnnouncment;
    public List<CoinAnnouncmentController.CoinAnnouncment> coinAnnouncments;

    private List<Announcment> announcments;
    private List<AnnouncmentController> announcementControllers;
    private bool isAnnouncementShowing;
    private Announcment currentAnnouncement;

    private Color black;
    private Color hidedblack;

    protected override void Awake()
    {
        base.Awake();
        announcments = new List<Announcment>();
    }

    public void OnGameOver()
    {
        if (announcementControllers == null)
        {
            announcementControllers = GameController.Instance.GetAnnouncmentControllers().ToList();
        }
        StopAllCoroutines();
        announcments.Clear();
        announcementControllers.ForEach(controller => { controller.ForceStopAnnouncment(); });
        isAnnouncementShowing = false;
    }

    public void CreateAnnouncment(Announcment newAnnouncment)
    {
        // The coroutine is started before the entry is added, which works because SortAndExecute
        // waits for the end of the frame before reading the list.
        if (!isAnnouncementShowing)
        {
            StartCoroutine(SortAndExecute());
        }
        else if (currentAnnouncement.announcmentType == AnnouncmentType.LEADERBOARD)
        {
            // Force-stopping deactivates the leaderboard controller, which ends the waiting loop
            // in SortAndExecute so the sorted queue moves on.
            currentAnnouncement.announcmentController.ForceStopAnnouncment();
        }
        announcments.Add(newAnnouncment);
    }

    T GetAnnouncmentController<T>(AnnouncmentType type) where T : AnnouncmentController
    {
        return announcementControllers.FirstOrDefault(controller => controller.announcementType == type) as T;
    }

    IEnumerator SortAndExecute()
    {
        isAnnouncementShowing = true;
        yield return new WaitForEndOfFrame();
        while (announcments.Count > 0)
        {
            yield return new WaitForEndOfFrame();
            // Entries that are equal under Announcment equality and were submitted in the same
            // window collapse into one.
            announcments = announcments.Distinct().ToList();
            announcments.Sort(delegate (Announcment a, Announcment b)
            {
                // Entries sort by enum type first. Within a type, FISH_COUNT and LEADERBOARD
                // values go ascending and all others descending. For example, FISH_COUNT values 5
                // and 3 put 3 first, while COIN values COIN_GLORY (2) and CHA_CHING (1) put
                // COIN_GLORY first. Values are unboxed as int, and a null value on a skips the
                // tie-break.
                int result = a.announcmentType.CompareTo(b.announcmentType);
                if (result == 0 && a.announcmentValue != null)
                {
                    if (a.announcmentType == AnnouncmentType.FISH_COUNT || a.announcmentType == AnnouncmentType.LEADERBOARD)
                    {
                        result = ((int)a.announcmentValue).CompareTo((int)b.announcmentValue);
                    }
                    else
                    {
                        result = ((int)b.announcmentValue).CompareTo((int)a.announcmentValue);
                    }
                }
                return result;
            });

            currentAnnouncement = announcments[0];
            currentAnnouncement.announcmentController.SetAnnouncmentValue(currentAnnouncement.announcmentValue);
            currentAnnouncement.announcmentController.ShowAnnouncment();
            announcments.RemoveAt(0);

            // The backdrop is shown for every dequeued entry, separately from the entry's own
            // controller.
            GetAnnouncmentController<BlackTransparentController>(AnnouncmentType.BLACK_TRANSPARENT).ShowAnnouncment();

            // The next entry starts only after the current controller deactivates itself or is
            // force-stopped.
            while (currentAnnouncement.announcmentController.isShowing)
            {
                yield return null;
            }
        }
        isAnnouncementShowing = false;
    }

    public void AddFishCount()
    {
        GetAnnouncmentController<KillAnnouncmentController>(AnnouncmentType.KILL_COUNT).AddFishCount();
    }

    public void OnLeaderboardPositionChanged(int prev, int curr)
    {
        GetAnnouncmentController<RankupAnnouncmentController>(AnnouncmentType.RANK_UP).OnLeaderboardPositionChanged(prev, curr);
        GetAnnouncmentController<LeaderboardAnnouncmentController>(AnnouncmentType.LEADERBOARD).LeaderboardUpdate(prev, curr);
    }

    public void EatCoin(int coinType)
    {
        GetAnnouncmentController<CoinAnnouncmentController>(AnnouncmentType.COIN).EatCoin(coinType);
    }
}
