// Stand-in for the Google Play Games plug-in: PlayGamesLocalUser, the one local player; signing in always succeeds.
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

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}

		public void LoadFriends(Action<bool> callback)
		{
			callback?.Invoke(authenticated);
		}
	}
}
