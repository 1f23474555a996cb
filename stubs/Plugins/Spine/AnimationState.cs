// Stand-in for the Spine runtime: AnimationState, the animation tracks of a skeleton. Skeleton data is not loaded, so
// an animation has no length: a track's non-looping entry completes (its Complete event fires) at the next update of
// its skeleton component, i.e. the next frame, then the entry queued after it with AddAnimation plays.
// Looping entries never complete; an entry replaced by SetAnimation is dropped without Complete.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
		readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry(loop);
			tracks[trackIndex] = entry;
			queued.Remove(trackIndex);
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			if (!tracks.ContainsKey(trackIndex))
				return SetAnimation(trackIndex, animationName, loop);
			var entry = new TrackEntry(loop);
			if (!queued.TryGetValue(trackIndex, out Queue<TrackEntry> queue))
				queued[trackIndex] = queue = new Queue<TrackEntry>();
			queue.Enqueue(entry);
			return entry;
		}

		public void Update(float delta)
		{
			foreach (int index in new List<int>(tracks.Keys))
			{
				TrackEntry entry = tracks[index];
				if (entry.Loop)
					continue;
				if (queued.TryGetValue(index, out Queue<TrackEntry> queue) && queue.Count > 0)
					tracks[index] = queue.Dequeue();
				else
					tracks.Remove(index);
				entry.OnComplete(this, index);
			}
		}
	}
}
