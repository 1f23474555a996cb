using System;

namespace EatMe.Pool
{
	public interface IPoolItem<T>
	{
		long Id { get; }
		event Action OnDestroyed;
		void SetData(T data);
	}
}
