using System.Collections.Generic;
using EatMe.World;
using Xunit;

namespace EatMe.Tests.Jobs
{
	// The match's frame-queued packets: each packet joins its frame's update, whatever the
	// order they come in; the frames run in frame order, and a frame once run is gone.
	public class FrameQueueTests
	{
		[Fact]
		public void PacketsGroupByFrameAndFramesRunInFrameOrder()
		{
			var queue = new FrameUpdatesContainer();
			var evolved = queue.GetOrCreateWorldFrameUpdate(7);
			queue.GetOrCreateWorldFrameUpdate(5);
			queue.GetOrCreateWorldFrameUpdate(6);
			Assert.Same(evolved, queue.GetOrCreateWorldFrameUpdate(7));

			var order = new List<long>();
			queue.ForEach((frame, update) => order.Add(update.frame));
			Assert.Equal(new long[] { 5, 6, 7 }, order);

			queue.Remove(5);
			Assert.Null(queue.Get(5));
			Assert.Same(evolved, queue.GetHighest(9));
		}
	}
}
