using Xunit;

namespace EatMe.Tests.Jobs
{
	// Start-up rests on Singleton<T> publishing its instance before OnInitialized runs: services that reach each other
	// while initialising (EveryplayService <-> GameOverController, LobbyService <-> the lobby views) get the same object.
	public class SingletonTests
	{
		class First : Singleton<First>
		{
			public Second Other;
			public int Initialized;

			protected override void OnInitialized()
			{
				Initialized++;
				Other = Second.Instance;
			}
		}

		class Second : Singleton<Second>
		{
			public First Other;

			protected override void OnInitialized()
			{
				Other = First.Instance;
			}
		}

		[Fact]
		public void ReentryDuringOnInitializedGetsTheInstanceBeingInitialized()
		{
			First first = First.Instance;
			Assert.Same(first, first.Other.Other);
			Assert.Same(first.Other, Second.Instance);
			Assert.Same(first, First.Instance);
			Assert.Equal(1, first.Initialized);
		}
	}
}
