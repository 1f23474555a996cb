/*
 * Holds one friend entry built from social-platform and server data. Online, in-game, join and
 * gift-request state are all derived from those fields. The time-based properties measure
 * endTimeStamp against the local clock, with DateTime.MinValue meaning no end time is known. The
 * gift properties read PlayerInfo and fall back to "no request" values when it is null.
 */
using System;
using EatMe.GameData;
using EatMe.Scripts.GameData;
using Calleza.Enums;
using Calleza.Packets;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using BranoVex.Util;

public class FriendData
{

	// data from facebook / game center
	public string SocialNetworkId;

	// data from the server
	public long PlayerId;
	public string Name;
	public Texture2D Image;
	public FriendType Type;
	public string ImageUrl;
	public int GameCount;
	public bool Online;
	public bool HasNotifiedInLast24h;
    public bool PendingInvite;
	public DateTime endTimeStamp = DateTime.MinValue;
	public bool SameServer;
	public int Karma;

	public bool SentToServerForValidation = false;
	public EMPublicPlayerInfoPD PlayerInfo;
	public EatMePlayerStatsPD PlayerStats;

	public enum FriendStatus
	{
		Offline,
		InLobby,
		InGame
	}

	public enum FriendType
	{
		FaceBook,
		GameCenter,
		PlayService
	}

	public bool InGame
	{
		get
		{
			// Needs both the online flag and a future end time. With no end time, timeRemainInSec
			// is -1, so this is false.
			return Online && timeRemainInSec > 0;
		}
	}

	public bool ServerValidatedFriend
	{
		get
		{
			// PlayerId 0 marks an entry with no server match; UpdateSocialFriendData sets this
			// value.
			return PlayerId != 0;
		}
	}

	public bool IsSocialFriendType
	{
		get
		{
			return Type == FriendType.GameCenter || Type == FriendType.PlayService;
		}
	}

	public bool IsOnline
	{
		get
		{
			return Online;
		}
	}


    //check for the available for the invite
	public bool CanJoinBattle
	{
		get
		{
            return InGame == true && TimeLeftToJoinSec > 0;
		}
	}
    
    public int TimeLeftToJoinSec
    {
        get
        {
            // Holds back the last 100 seconds. With 250 seconds remaining this gives 150; with 80
            // remaining it gives 0, so CanJoinBattle turns false.
            return Mathf.Max(timeRemainInSec - 100, 0);
        }
    }

	public int timeRemainInSec
	{
		get
		{
			// The cast truncates toward zero and compares against local time, so endTimeStamp must
			// be local. For example, 12.7 seconds ahead yields 12.
			return endTimeStamp != DateTime.MinValue ? (int)(endTimeStamp - System.DateTime.Now).TotalSeconds: -1;
		}
		
	}

    public bool HasRequestGift
    {
        get
        {
            return PlayerInfo != null ? PlayerInfo.neededItemId >= 0 : false;
        }
    }

    public bool HasReceivedTotalGiftCounts
    {
        get
        {
            return PlayerInfo != null ? PlayerInfo.neededItemCurCount >= PlayerInfo.neededItemCount : false;
        }
    }

    public int RequestGiftItemId
    {
        get
        {
            return PlayerInfo != null ? PlayerInfo.neededItemId : -1;
        }
    }

    public int OwnedItemCount
    {
        get
        {
            
            return PlayerInfo != null ? PlayerGameDataService.Instance.GetItemCount(PlayerInfo.neededItemId) : 0;
        }
    }

    public FriendStatus Status
    {
        get
        {
            // Offline wins first. An online friend is InGame only while a future end time is set,
            // and otherwise InLobby.
            return Online ? InGame ? FriendStatus.InGame : FriendStatus.InLobby : FriendStatus.Offline;
        }
    }

    public void UpdateSocialFriendData(IUserProfile friend)
    {
        SocialNetworkId = friend.id;
        PlayerId = 0;
        Name = friend.userName;
        Image = friend.image;
        // The platform picks the type: Android gives PlayService, and every other platform gives
        // GameCenter.
        Type = Application.platform == RuntimePlatform.Android ? FriendType.PlayService : FriendType.GameCenter;
        Online = false;
        HasNotifiedInLast24h = false;
    }
}
