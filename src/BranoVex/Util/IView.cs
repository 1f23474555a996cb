namespace BranoVex.Util
{
	public interface IView
	{
	}
}
