// Stand-in for the Google Play Games plug-in: PlayGamesLocalUser, the one local player; signing in succeeds unless the
// player cancels it (CancelsSignIn, which only a test sets).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName => "LocalPlayer";
		public string id => "local-gpg-player";
		public string Email => "local-player@localhost";
		public Texture2D image => null;
		public IUserProfile[] friends => new IUserProfile[0];
		public bool authenticated { get; internal set; }
		public static bool CancelsSignIn;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = !CancelsSignIn;
			callback?.Invoke(authenticated);
		}

		public void LoadFriends(Action<bool> callback)
		{
			callback?.Invoke(authenticated);
		}
	}
}
