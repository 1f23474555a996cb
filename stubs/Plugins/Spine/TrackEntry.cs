// Stand-in for the Spine runtime: TrackEntry, one animation played on a track (see AnimationState for when it completes).
namespace Spine
{
	public class TrackEntry
	{
		public bool Loop { get; }
		public event AnimationState.CompleteDelegate Complete;

		internal TrackEntry(bool loop)
		{
			Loop = loop;
		}

		internal void OnComplete(AnimationState state, int trackIndex)
		{
			Complete?.Invoke(state, trackIndex, 1);
		}
	}
}
