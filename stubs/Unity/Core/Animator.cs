// Stand-in for the Unity engine: UnityEngine.Animator with no animation: it records parameters and the state last played
// (every state lasts 1 s). State machine behaviours asked for with GetBehaviour get OnStateExit/OnStateEnter on Play/CrossFade.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Bool = 4, Trigger = 9 }

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float length => 1f;
		public bool IsName(string name) => state == name;
		public bool IsTag(string tag) => false;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, (AnimatorControllerParameterType type, float value)> values = new Dictionary<string, (AnimatorControllerParameterType, float)>();
		readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		string state = "";

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public float speed { get; set; } = 1f;
		public bool isInitialized => isActiveAndEnabled;

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				var list = new List<AnimatorControllerParameter>();
				foreach (var p in values) list.Add(new AnimatorControllerParameter { name = p.Key, type = p.Value.type });
				return list.ToArray();
			}
		}

		public void SetTrigger(string name) => values[name] = (AnimatorControllerParameterType.Trigger, 1f);
		public void ResetTrigger(string name) => values[name] = (AnimatorControllerParameterType.Trigger, 0f);
		public void SetBool(string name, bool value) => values[name] = (AnimatorControllerParameterType.Bool, value ? 1f : 0f);
		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v.value != 0f;
		public void SetFloat(string name, float value) => values[name] = (AnimatorControllerParameterType.Float, value);

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

		public void Play(string stateName) => Play(stateName, -1, 0f);
		public void Play(string stateName, int layer, float normalizedTime)
		{
			foreach (var b in behaviours.ToArray()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			state = stateName;
			foreach (var b in behaviours.ToArray()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}
		public void CrossFade(string stateName, float transitionDuration) => Play(stateName);

		public void Rebind() { values.Clear(); state = ""; }
		public void Stop() { }

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (var b in behaviours) if (b is T t) return t;
			var created = ScriptableObject.CreateInstance<T>();
			behaviours.Add(created);
			return created;
		}
	}
}
