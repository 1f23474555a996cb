// Stand-in for the Facebook SDK for Unity: FB. Init succeeds at once and, as the SDK does, takes back the token of the
// last sign-in (kept in PlayerPrefs); LogInWithReadPermissions signs in one local user (AccessToken.CurrentAccessToken),
// LogOut forgets it. The local user has two Facebook friends: Leo, who plays (the server stand-in knows his Facebook id),
// and Ann, who doesn't. Graph API calls answer at once: a GET of "me..." gives the local user's id and name and the
// friends who play (as the Graph API's friends edge does), any other call an empty result. An app request (Facebook's
// own dialog, whether the game is signed in or not) goes to the local user's friends its filter lets through.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		const string LocalUserId = "local-facebook-user";
		const string LocalUserName = "Local Player";
		const string TokenKey = "com.facebook.AccessTokenManager.CachedAccessToken";
		public const string PlayingFriendId = "fb-leo", OtherFriendId = "fb-ann";

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (PlayerPrefs.HasKey(TokenKey))
			{
				AccessToken.CurrentAccessToken = new AccessToken(PlayerPrefs.GetString(TokenKey));
			}
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken.CurrentAccessToken = new AccessToken(LocalUserId);
			PlayerPrefs.SetString(TokenKey, LocalUserId);
			Debug.Log("Facebook: signed in the local user " + LocalUserId);
			callback?.Invoke(new Result());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			PlayerPrefs.DeleteKey(TokenKey);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			var result = new Result();
			if (method == HttpMethod.GET && IsLoggedIn && query.TrimStart('/').StartsWith("me"))
			{
				result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
				result.ResultDictionary["name"] = LocalUserName;
				result.ResultDictionary["friends"] = new Dictionary<string, object> { { "data", new List<object> { new Dictionary<string, object> { { "id", PlayingFriendId }, { "first_name", "Leo" } } } } };
				result.RawResult = "{\"id\":\"" + LocalUserId + "\",\"name\":\"" + LocalUserName + "\",\"friends\":{\"data\":[{\"id\":\"" + PlayingFriendId + "\",\"first_name\":\"Leo\"}]}}";
			}
			callback?.Invoke(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result = new Result();
			IEnumerable<object> filter = filters ?? new object[0];
			List<string> recipients = new List<string>();
			if (!filter.Contains("app_non_users")) recipients.Add(PlayingFriendId);
			if (!filter.Contains("app_users")) recipients.Add(OtherFriendId);
			if (recipients.Count > 0)
			{
				result.ResultDictionary["request"] = "1";
				result.ResultDictionary["to"] = string.Join(",", recipients);
			}
			callback?.Invoke(result);
		}

		class Result : ILoginResult, IGraphResult, IAppRequestResult
		{
			public string Error => null;
			public bool Cancelled => false;
			public string RawResult { get; set; } = "{}";
			public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
		}
	}
}
