// Stand-in for the Facebook SDK for Unity: FB. Init succeeds at once; LogInWithReadPermissions signs in one local user
// (AccessToken.CurrentAccessToken); the local user has no friends. Graph API calls answer at once: a GET of "me..."
// gives the local user's id and name with an empty friend list, any other call an empty result. App requests
// go to nobody unless a test picks recipients (AppRequestRecipients).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		const string LocalUserId = "local-facebook-user";
		const string LocalUserName = "Local Player";

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			AccessToken.CurrentAccessToken = new AccessToken(LocalUserId);
			Debug.Log("Facebook: signed in the local user " + LocalUserId);
			callback?.Invoke(new Result());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			var result = new Result();
			if (method == HttpMethod.GET && IsLoggedIn && query.TrimStart('/').StartsWith("me"))
			{
				result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
				result.ResultDictionary["name"] = LocalUserName;
				result.ResultDictionary["friends"] = new Dictionary<string, object> { { "data", new List<object>() } };
				result.RawResult = "{\"id\":\"" + LocalUserId + "\",\"name\":\"" + LocalUserName + "\",\"friends\":{\"data\":[]}}";
			}
			callback?.Invoke(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result = new Result();
			if (AppRequestRecipients.Length > 0)
			{
				result.ResultDictionary["request"] = "1";
				result.ResultDictionary["to"] = string.Join(",", AppRequestRecipients);
			}
			callback?.Invoke(result);
		}

		// The people the player picks in the app request dialog: nobody (no friends), unless a test picks some.
		public static string[] AppRequestRecipients = new string[0];

		class Result : ILoginResult, IGraphResult, IAppRequestResult
		{
			public string Error => null;
			public bool Cancelled => false;
			public string RawResult { get; set; } = "{}";
			public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
		}
	}
}
