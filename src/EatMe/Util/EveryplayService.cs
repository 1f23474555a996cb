/*
 * Wraps the Everyplay SDK to record gameplay video, manage the face camera and keep a screenshot
 * for sharing. OnInitialized subscribes to SDK callbacks, sets up the recorder from device memory
 * and screen height, and hooks game-state and match-over events. Recording then starts at the
 * table, pauses offline, and stops in the lobby or when the match-over animation ends. A start
 * asked for before the SDK is ready is held in a flag and replayed from OnReadyForRecording.
 * End-of-frame screenshots and SDK thumbnails both land in lastScreenshot, which image sharing
 * uses when video sharing is unavailable.
 */
using System;
using UnityEngine;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using Calleza.Enums;
using EatMe.Config;
using EatMe.FishCollection;
using EatMe.GameOver;
using EatMe.GameState;
using EatMe.Scripts.Util;
using Debug = UnityEngine.Debug;
using BranoVex.Share;

namespace EatMe.Util
{
	public class EveryplayService : Singleton<EveryplayService>
	{
		/// <summary>
		/// Memory sizes are in megabytes, as reported by SystemInfo.systemMemorySize. Devices with
		/// 512 or less are unsupported, and those with up to 1024 are flagged to the SDK as
		/// low-memory.
		/// </summary>
		private const int SUPPORTED_MEMORY_DEVICE = 512;
		private const int LOW_MEMORY_DEVICE = 1024;
		private const float DEFAULT_CANVAS_HEIGHT = 768f;
		private const float DEFAULT_FACECAM_POS_Y = 150f;

		private const string SHARE_CONTENT = "Come play and eat me! https://app.adjust.com/YOUR_TRACKER_TOKEN";

		public event Action<Texture2D> OnThumbnailTextureReadyEvent;
		public event Action<bool> OnFaceCamRecordingPermissionEvent;

		private bool startRecordImmediate = false;
		private Texture2D lastScreenshot;
		private Texture2D ownScreenshot;
		private bool isRequestingFaceCamPermission;
		public bool HasVideoRecorded { get; private set; }
		public bool FaceCamPermissionGranted { get; private set; }

		private int FaceCamPosY
		{
			// Scales the 150-pixel offset from a 768-pixel reference height to the real screen;
			// for a 1536-pixel-high screen, 150 * 2 gives 300. Dividing Screen.height by a float
			// keeps the fraction until the floor.
			get { return Mathf.FloorToInt(DEFAULT_FACECAM_POS_Y * (Screen.height / DEFAULT_CANVAS_HEIGHT)); }
		}

		public bool IsSupported
		{
			get { return Everyplay.IsSupported() && SystemInfo.systemMemorySize > SUPPORTED_MEMORY_DEVICE; }
		}

		protected override void OnInitialized()
		{
			Debug.Log("EveryplayService OnInitialized");
			Everyplay.ReadyForRecording += OnReadyForRecording;
			Everyplay.RecordingStarted += OnRecordingStarted;
			Everyplay.RecordingStopped += OnRecordingStopped;
			Everyplay.UploadDidStart += OnUploadVidioStarted;
			Everyplay.UploadDidProgress += OnUploadVideoProgress;
			Everyplay.UploadDidComplete += OnUploadVideoCompleted;
			Everyplay.FaceCamRecordingPermission += OnFaceCamRecordingPermission;
			Everyplay.FaceCamSessionStarted += OnFaceCamSessionStarted;
			Everyplay.ThumbnailTextureReady += OnThumbnailTextureReady;

			Everyplay.Initialize();
			Everyplay.SetDisableSingleCoreDevices(Everyplay.IsSingleCoreDevice());
			Everyplay.SetLowMemoryDevice(SystemInfo.systemMemorySize <= LOW_MEMORY_DEVICE);
			Everyplay.SetTargetFPS(30);
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
			Everyplay.FaceCamSetPreviewScaleRetina(true);
			Everyplay.FaceCamSetPreviewPositionX(20);
			Everyplay.FaceCamSetPreviewPositionY(FaceCamPosY);

			Singleton<GameStateService>.Instance.OnGameStateUpdated += OnGameStateUpdated;
			Singleton<GameOverController>.Instance.OnMatchOverAnimationCompletedEvent += OnMatchOverAnimationCompleted;

			// If permission has not been granted yet, this call starts a permission request, and
			// the answer arrives in OnFaceCamRecordingPermission.
			FaceCamEnable(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE));
		}

		private void OnFaceCamSessionStarted()
		{
			// The preview is shown only while a recording is running; OnRecordingStarted and
			// OnRecordingStopped switch it afterwards.
			Everyplay.FaceCamSetPreviewVisible(Everyplay.IsRecording());
		}

		private void OnFaceCamRecordingPermission(bool permission)
		{
			FaceCamPermissionGranted = permission;
			Debug.LogFormat("Everyplay OnFaceCamRecordingPermission:{0}", permission);
			// Applies the configured face-cam setting again so that a fresh grant starts the
			// session. The requesting flag is cleared only after this call, so a denial does not
			// start another request from inside it.
			FaceCamEnable(MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.EVERYPLAY_FACE_CAM_ENABLE));
			isRequestingFaceCamPermission = false;
			if(OnFaceCamRecordingPermissionEvent != null)
			{
				OnFaceCamRecordingPermissionEvent.Invoke(permission);
			}
		}

		private void OnReadyForRecording(bool isReady)
		{
			Debug.LogFormat("Everyplay OnReadyForRecording:{0} | IsSupport:{1}", isReady, IsSupported);
			if(startRecordImmediate)
			{
				StartRecord();
				startRecordImmediate = false;
			}
		}

		private void OnRecordingStarted()
		{
			Debug.Log("Everyplay OnRecordingStarted");
			if(Everyplay.FaceCamIsSessionRunning())
			{
				Everyplay.FaceCamSetPreviewVisible(true);
			}
			TakeThumbnail();
		}

		private void OnRecordingStopped()
		{
			Debug.Log("Everyplay OnRecordingStopped");
			if(Everyplay.FaceCamIsSessionRunning())
			{
				Everyplay.FaceCamSetPreviewVisible(false);
			}
		}

		private void OnUploadVidioStarted(int videoId)
		{
			Debug.LogFormat("Everyplay OnUploadVidioStarted:{0}", videoId);
		}

		private void OnUploadVideoProgress(int videoId, float progress)
		{
			Debug.LogFormat("Everyplay OnUploadVideoProgress:{0} progess:{1}", videoId, progress);
		}

		private void OnUploadVideoCompleted(int videoId)
		{
			Debug.LogFormat("Everyplay OnUploadVideoCompleted:{0}", videoId);
		}

		private void OnThumbnailTextureReady(Texture2D tex, bool portrait)
		{
			lastScreenshot = tex;
			if(OnThumbnailTextureReadyEvent != null)
			{
				OnThumbnailTextureReadyEvent.Invoke(tex);
			}
		}

		private void OnGameStateUpdated(Calleza.Enums.GameState state)
		{
			switch(state)
			{
				case Calleza.Enums.GameState.OFFLINE:
					PauseRecord();
					break;
				case Calleza.Enums.GameState.LOBBY:
					StopRecord();
					break;
				case Calleza.Enums.GameState.TABLE:
					StartRecord();
					break;
			}
		}

		private void OnMatchOverAnimationCompleted()
		{
			StopRecord();
		}

		public void StartRecord()
		{
			// Unsupported devices still get the screenshot below, which ShareImage later relies
			// on. When the SDK is not ready yet, the start is deferred to OnReadyForRecording, and
			// a paused recording is resumed rather than started again.
			if(IsSupported && Everyplay.IsRecordingSupported())
			{
				if(Everyplay.IsReadyForRecording())
				{
					if(Everyplay.IsPaused())
					{
						Everyplay.ResumeRecording();
					}
					else if(!Everyplay.IsRecording())
					{
						Everyplay.StartRecording();
					}
				}
				else
				{
					startRecordImmediate = true;
				}
			}
			TakeThumbnail();
		}

		public void PauseRecord()
		{
			if(Everyplay.IsRecording() && !Everyplay.IsPaused())
			{
				Everyplay.PauseRecording();
			}
		}

		public void StopRecord()
		{
			if(Everyplay.IsRecording())
			{
				Everyplay.StopRecording();
				// Set only when a recording was actually stopped, and never cleared in this class.
				HasVideoRecorded = true;
			}
		}

		public void WatchReplay()
		{
			Everyplay.PlayLastRecording();
		}

		public void ShareImage()
		{
			// lastScreenshot holds whichever texture arrived last, from the SDK thumbnail callback
			// or from TakeScreenshot. Nothing is shared before either has run.
			if(lastScreenshot != null)
			BranoVex.Share.Share.ShareImage(lastScreenshot.EncodeToPNG(), SHARE_CONTENT);
		}

		public void ShareVideo()
		{
			if(IsSupported)
			{
				Everyplay.SetMetadata("Fish Name", Singleton<FishCollectionService>.Instance.SelectedFishSet.Name);
				Everyplay.SetMetadata("Fish Level", Singleton<FishCollectionService>.Instance.SelectedFishSet.Level);
				Everyplay.ShowSharingModal();
			}
			else
			{
				ShareImage();
			}
		}

		public void ShowEveryplay()
		{
			Everyplay.Show();
		}

		public void FaceCamEnable(bool enable)
		{
			if(IsSupported)
			{
				if(FaceCamPermissionGranted)
				{
					// With permission, the session is started or stopped only when its state
					// differs from the one requested. Without permission, enabling asks once, and
					// further calls are ignored until the answer clears
					// isRequestingFaceCamPermission.
					if(Everyplay.FaceCamIsSessionRunning() && !enable)
					{
						Everyplay.FaceCamStopSession();
					}
					else if(!Everyplay.FaceCamIsSessionRunning() && enable)
					{
						Everyplay.FaceCamSetPreviewVisible(true);
						Everyplay.FaceCamStartSession();
					}
				}
				else if(enable && !isRequestingFaceCamPermission)
				{
					Debug.Log("Everyplay FaceCamPermission is NOT Granted yet, Request Face Cam Recording Permission Now.");
					isRequestingFaceCamPermission = true;
					Everyplay.FaceCamRequestRecordingPermission();
				}
			}
		}

		public void FaceCamToggle()
		{
			FaceCamEnable(!Everyplay.FaceCamIsSessionRunning());
		}

		public void TakeThumbnail()
		{
			// Waiting for the end of the frame lets ReadPixels read a fully rendered frame.
			MonoSingleton<UnityTaskManager>.Instance.StartWaitForEndOfFrame(TakeScreenshot);
		}

		private void TakeScreenshot()
		{
			// The previous screenshot is destroyed only after the new one has been published,
			// since Texture2D memory is released through Destroy. Thumbnails that come from the
			// SDK are never destroyed here.
			Texture2D previous = ownScreenshot;
			Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			image.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			image.Apply();
			ownScreenshot = image;
			OnThumbnailTextureReady(image, portrait: false);
			if(previous != null)
			{
				UnityEngine.Object.Destroy(previous);
			}
		}
	}
}
