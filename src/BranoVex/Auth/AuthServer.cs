using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using BranoVex.Config;
using BranoVex.Util.TaskManager;
using EatMe.Config;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace BranoVex.Auth
{
    public class AuthServer
    {
        private const string GUEST = "GUEST";
        private const string GOOGLE = "GOOGLE";
        private const string GAME_CENTER = "GAMECENTER";
        private const string FACEBOOK = "FACEBOOK";

        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private int lastRequest;

        public event Action OnAuthSuccess;
        public event Action<string, string> OnAuthFailed;
        public event Action OnUpdateAvailable;
        public event Action OnForceUpdateRequired;

        public long AccountId { get; private set; }
        public string AuthToken { get; private set; }
        public string HostName { get; private set; }
        public int Port { get; private set; }
        public string IpAddress { get; private set; }
        public bool Authed { get; private set; }
        public long FriendToJoinId { get; set; }

        public string GetDeviceId()
        {
            AuthConfig config = MonoSingleton<ConfigService>.Instance.Config.AuthConfig;
            return config.UseTestAuthUserId && !string.IsNullOrEmpty(config.TestAuthUserId) ? config.TestAuthUserId : SystemInfo.deviceUniqueIdentifier;
        }

        public void LoginGuest(long friendToJoinId)
        {
            Login(GUEST, string.Empty, string.Empty, friendToJoinId);
        }

        public void LoginGooglePlayGames(string accessToken, string userId, long friendToJoinId)
        {
            Login(GOOGLE, accessToken, userId, friendToJoinId);
        }

        public void LoginGameCenter(string accessToken, long friendToJoinId)
        {
            Login(GAME_CENTER, accessToken, string.Empty, friendToJoinId);
        }

        public void LoginFacebook(string token, long friendToJoinId)
        {
            Login(FACEBOOK, token, string.Empty, friendToJoinId);
        }

        public void ClearData()
        {
            Authed = false;
            AccountId = 0;
            AuthToken = null;
            HostName = null;
            Port = 0;
            IpAddress = null;
        }

        private void Login(string type, string token, string userId, long friendToJoinId)
        {
            BranoVexConfig config = MonoSingleton<ConfigService>.Instance.Config;
            string authUrl = config.NetworkConfig.GetAuthURL();
            StringBuilder url = new StringBuilder(authUrl).Append(authUrl.Contains("?") ? '&' : '?');
            url.Append("type=").Append(type)
                .Append("&deviceId=").Append(Uri.EscapeDataString(GetDeviceId()))
                .Append("&token=").Append(Uri.EscapeDataString(token ?? string.Empty))
                .Append("&userId=").Append(Uri.EscapeDataString(userId ?? string.Empty))
                .Append("&friendToJoinId=").Append(friendToJoinId)
                .Append("&clientVersion=").Append(config.AuthConfig.ClientVersion)
                .Append("&source=").Append(config.AuthConfig.clientSource);

            FriendToJoinId = friendToJoinId;
            int request = ++lastRequest;
            Debug.Log("#auth " + type + " login at " + authUrl);
            _ = Send(url.ToString(), request, MonoSingleton<UnityTaskManager>.Instance);
        }

        private async System.Threading.Tasks.Task Send(string url, int request, UnityTaskManager taskManager)
        {
            int status = 0;
            string body = null;
            string failure = null;
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(url).ConfigureAwait(false))
                {
                    status = (int)response.StatusCode;
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            taskManager.AddTask(() =>
            {
                if (request != lastRequest)
                {
                    return;
                }
                if (failure != null)
                {
                    Fail("CONNECTION_FAILED", failure);
                }
                else
                {
                    HandleResponse(status, body);
                }
            });
        }

        private void HandleResponse(int status, string body)
        {
            bool forceUpdate;
            bool updateAvailable;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(body))
                {
                    JsonElement root = document.RootElement;
                    JsonElement error;
                    if (root.TryGetProperty("error", out error))
                    {
                        JsonElement details;
                        Fail(error.GetString(), root.TryGetProperty("details", out details) ? details.GetString() : string.Empty);
                        return;
                    }
                    AccountId = root.GetProperty("accountId").GetInt64();
                    AuthToken = root.GetProperty("authToken").GetString();
                    HostName = root.GetProperty("host").GetString();
                    Port = root.GetProperty("port").GetInt32();
                    IpAddress = GetString(root, "ip");
                    updateAvailable = GetBool(root, "updateAvailable");
                    forceUpdate = GetBool(root, "forceUpdate");
                }
            }
            catch (Exception e)
            {
                Fail("BAD_RESPONSE", "HTTP " + status + ": " + e.Message);
                return;
            }

            Authed = true;
            Debug.Log("#auth authenticated, account " + AccountId + ", master server " + HostName + ":" + Port);
            if (forceUpdate)
            {
                if (OnForceUpdateRequired != null)
                {
                    OnForceUpdateRequired();
                }
                return;
            }
            if (updateAvailable && OnUpdateAvailable != null)
            {
                OnUpdateAvailable();
            }
            if (OnAuthSuccess != null)
            {
                OnAuthSuccess();
            }
        }

        private void Fail(string error, string details)
        {
            Debug.LogWarning("#auth failed: " + error + " " + details);
            if (OnAuthFailed != null)
            {
                OnAuthFailed(error, details);
            }
        }

        private static string GetString(JsonElement root, string name)
        {
            JsonElement value;
            return root.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static bool GetBool(JsonElement root, string name)
        {
            JsonElement value;
            return root.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.True;
        }
    }
}
