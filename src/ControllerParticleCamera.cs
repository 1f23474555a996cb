/*
 * Shows this singleton particle camera only in the lobby and table game states, following the game
 * state service's change events from Start until OnDestroy.
 */
using UnityEngine;
using EatMe.Character;
using EatMe.GameState;
using Calleza.Enums;

using BranoVex.Util;

using EatMe.Scripts.Util;

public class ControllerParticleCamera :  MonoSingleton<ControllerParticleCamera>
{
	public Transform CameraTransform;

	protected override void Awake ()
	{
		base.Awake();
		CameraTransform = transform;
	}
	void Start()
	{
		GameStateService.Instance.OnGameStateUpdated += OnGameStateUpdated;
	}
	void OnDestroy()
	{
		GameStateService.Instance.OnGameStateUpdated -= OnGameStateUpdated;
	}

	void OnGameStateUpdated(GameState state)
	{
		// Any other state deactivates the whole object, not just the camera.
		gameObject.SetActive((state == GameState.LOBBY) || (state == GameState.TABLE));
	}
}
