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
				Add<EatMe.Ads.AdsService>(); // Unity Ads: the rewarded videos (J20)
				Add<EatMeServiceIAP>();
				Add<EatMeAuthService>();
				Add<GameLoader>();

				var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)) { tag = "Canvas" };
				Panel("DefaultInterface", canvas).tag = "DefaultInterface";
				Panel("Popup", canvas).tag = "Popup";
				Panel("PopupManager", canvas).AddComponent<PopupManager>();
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

		static GameObject Panel(string name, GameObject parent)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}
