// Stand-in for the Everyplay gameplay-recording SDK (global namespace). Recording is not supported here: the queries
// answer false, the commands are logged or ignored, and the events (there for the game to subscribe) never fire.
using System;
using UnityEngine;

public static class Everyplay
{
	public enum FaceCamPreviewOrigin { TopLeft }

	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted;
	public static event Action RecordingStopped;
	public static event Action<int> UploadDidStart;
	public static event Action<int, float> UploadDidProgress;
	public static event Action<int> UploadDidComplete;
	public static event Action<bool> FaceCamRecordingPermission;
	public static event Action FaceCamSessionStarted;
	public static event Action<Texture2D, bool> ThumbnailTextureReady;

	public static void Initialize() { Debug.Log("Everyplay: recording is not supported here"); }

	public static bool IsSupported() => false;
	public static bool IsRecordingSupported() => false;
	public static bool IsReadyForRecording() => false;
	public static bool IsRecording() => false;
	public static bool IsPaused() => false;
	public static bool IsSingleCoreDevice() => false;
	public static bool FaceCamIsSessionRunning() => false;

	public static void SetDisableSingleCoreDevices(bool disable) { }
	public static void SetLowMemoryDevice(bool lowMemory) { }
	public static void SetTargetFPS(int fps) { }
	public static void SetMetadata(string key, object value) { }

	public static void StartRecording() { Debug.Log("Everyplay: StartRecording ignored"); }
	public static void StopRecording() { }
	public static void PauseRecording() { }
	public static void ResumeRecording() { }
	public static void PlayLastRecording() { Debug.Log("Everyplay: no recording to play"); }
	public static void Show() { Debug.Log("Everyplay: Show ignored"); }
	public static void ShowSharingModal() { Debug.Log("Everyplay: no recording to share"); }

	public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { }
	public static void FaceCamSetPreviewScaleRetina(bool autoScale) { }
	public static void FaceCamSetPreviewPositionX(int x) { }
	public static void FaceCamSetPreviewPositionY(int y) { }
	public static void FaceCamSetPreviewVisible(bool visible) { }
	public static void FaceCamRequestRecordingPermission() { }
	public static void FaceCamStartSession() { }
	public static void FaceCamStopSession() { }
}
