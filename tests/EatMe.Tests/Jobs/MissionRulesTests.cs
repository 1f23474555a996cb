using Calleza.Enums;
using Calleza.Packets;
using Xunit;

namespace EatMe.Tests.Jobs
{
	public class MissionRulesTests
	{
		static EatMe.Mission.Mission Task(int progress, int maxProgress, bool isNew = true)
		{
			return new EatMe.Mission.Mission(new SM_DAILY_TASK_INFO { taskId = 5, fishId = -1, period = DailyTaskPeriod.DAILY, progress = progress, maxProgress = maxProgress }, "name", "description", "tooltip", isNew);
		}

		// A task is completed at its maximum progress, claimed at progress -1 (then no longer completed); it shows as new
		// only while not completed; a progress update carries the new progress over.
		[Fact]
		public void ATasksProgressDecidesItsCompletedClaimedAndNewState()
		{
			var running = Task(2, 3);
			Assert.False(running.Completed);
			Assert.False(running.HasClaimed);
			Assert.True(running.IsNew);

			var done = Task(3, 3);
			Assert.True(done.Completed);
			Assert.False(done.IsNew);
			Assert.False(done.HasClaimed);

			running.UpdateMission(done);
			Assert.True(running.Completed);
			Assert.Equal(3, running.Progress);

			var claimed = Task(-1, 3);
			Assert.True(claimed.HasClaimed);
			Assert.False(claimed.Completed);
		}
	}
}
