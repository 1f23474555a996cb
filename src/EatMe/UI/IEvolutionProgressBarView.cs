namespace EatMe.UI
{
	public interface IEvolutionProgressBarView
	{
	}
}
