/*
 * Exposes this singleton's Camera component, fetched once in Awake after the base singleton setup
 * runs.
 */
using UnityEngine;
using EatMe.Character;
using EatMe.GameState;
using EatMe.Scripts.Util;

public class ControllerUICamera : MonoSingleton<ControllerUICamera> 
{
	[HideInInspector]
	public Camera Camera;

	protected override void Awake ()
	{
		base.Awake();
		Camera = GetComponent<Camera>();
	}
}
