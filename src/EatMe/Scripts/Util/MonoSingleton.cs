using UnityEngine;

namespace EatMe.Scripts.Util
{
	public abstract class MonoSingleton<T> : global::MonoSingleton<T> where T : MonoBehaviour
	{
	}
}
