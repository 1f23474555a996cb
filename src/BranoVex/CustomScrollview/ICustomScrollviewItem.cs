namespace BranoVex.CustomScrollview
{
	public interface ICustomScrollviewItem
	{
	}
}
