// Stand-in helper for the plug-ins whose real SDKs answer later (Prime31 billing, Tapjoy): runs posted actions at the
// next frame's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	static NextFrame runner;
	readonly List<Action> pending = new List<Action>();

	public static void Post(Action action)
	{
		if (runner == null)
		{
			var host = new GameObject("Plug-in answers");
			DontDestroyOnLoad(host);
			runner = host.AddComponent<NextFrame>();
		}
		runner.pending.Add(action);
	}

	void Update()
	{
		Action[] due = pending.ToArray();
		pending.Clear();
		foreach (Action action in due)
			action();
	}
}
