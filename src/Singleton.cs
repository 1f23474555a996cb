public abstract class Singleton<T> where T : class, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
				(instance as Singleton<T>).OnInitialized();
			}
			return instance;
		}
	}

	protected virtual void OnInitialized()
	{
	}
}
