using BranoVex.EventDispatcher.Unity.UnityEventListeners;
using BranoVex.InAppPurchase;
using BranoVex.Util.TaskManager;
using EatMe.Achievement;
using EatMe.Auth;
using EatMe.Config;
using EatMe.PingPong;
using EatMe.Popup;
using EatMe.UI.Loading;
using EatMe.Util;
using UnityEngine;

namespace EatMe.Host
{
	// The scenes Unity would load: the first one (build index 0) with the objects start-up finds in it, and the game
	// scene (build index 1) that GameLoader loads additively. Their serialized fields are filled as the engine fills them.
	public static class FirstScene
	{
		public static void Build()
		{
			PlayerLoop.RegisterScene(1, GameScene); // the game scene, loaded additively by GameLoader
			PlayerLoop.BeginScene();
			try
			{
				Add<UnityTaskManager>();
				Add<UnityEventBroadcaster>();
				Add<ConfigService>();
				Object.Instantiate(Resources.Load<GameObject>("Util/AudioService")).name = "AudioService"; // with its clip table
				Add<AdjustInitializer>();
				Add<PingPongService>();
				Add<AchievementService>();
				Add<ServiceUpdateReward>();
				Add<TagLineService>();
				Add<ControllerParticleCamera>();
				Add<EatMe.Ads.AdsService>(); // Unity Ads: the rewarded videos
				Add<EatMeServiceIAP>();
				Add<EatMeAuthService>();
				Add<GameLoader>();

				var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)) { tag = "Canvas" };
				((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height); // a root canvas spans the screen
				Panel("DefaultInterface", canvas).tag = "DefaultInterface";
				Panel("PopupManager", canvas).AddComponent<PopupManager>();
				Panel("Popup", canvas).tag = "Popup"; // the lobby tutorial's callouts, over the popups whose buttons they bring to the front
				Panel("LoadingView", canvas).AddComponent<LoadingView>();

				Add<EatMeGameLauncher>(); // last: its Awake starts the services, once the other objects have had theirs
			}
			finally
			{
				PlayerLoop.EndScene();
			}
		}

		// Scene 1: the match's world services and spawners, and its controls on the canvas.
		static void GameScene()
		{
			Object.Instantiate(Resources.Load<GameObject>("Util/GameScene")).name = "Game";
			Object.Instantiate(Resources.Load<GameObject>("Util/GameSceneUI"), GameObject.FindGameObjectWithTag("Canvas").transform, false).name = "GameUI";
		}

		static T Add<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

		// A panel spread over the whole canvas.
		static GameObject Panel(string name, GameObject parent)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			var rect = (RectTransform)go.transform;
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.sizeDelta = Vector2.zero;
			return go;
		}
	}
}
