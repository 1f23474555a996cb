// Stand-in for the Unity engine: UnityEngine.AsyncOperation and ResourceRequest (finish on a later frame of the player loop).
using System;

namespace UnityEngine
{
	public class AsyncOperation
	{
		readonly Action activate;

		internal AsyncOperation(Action activate)
		{
			this.activate = activate;
			PlayerLoop.operations.Add(this);
		}

		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public bool allowSceneActivation { get; set; } = true;

		// One step per frame: loaded (progress 0.9) on the first, then activated once allowed.
		internal void Tick()
		{
			if (isDone) return;
			if (progress < 0.9f) { progress = 0.9f; return; }
			if (!allowSceneActivation) return;
			progress = 1f;
			isDone = true;
			activate?.Invoke();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		readonly Object loaded;
		internal ResourceRequest(Object loaded) : base(null) { this.loaded = loaded; }
		public Object asset => loaded;
	}
}
