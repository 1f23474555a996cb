namespace BranoVex.Util
{
	public abstract class Singleton<T> : global::Singleton<T> where T : class, new()
	{
	}
}
