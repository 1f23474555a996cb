/*
 * Gives the Ready-Go animation object a Disable method that hides the countdown view through
 * GameStartController.
 */
using BranoVex.Util;
using UnityEngine;

public class ReadyGoAnimatorHandler : MonoBehaviour
{
	public void Disable()
	{
        Singleton<GameStartController>.Instance.Disable();
	}
}
