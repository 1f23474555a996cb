/*
 * Spins the object around Axis at Speed degrees per second, independent of frame rate.
 */
using UnityEngine;

namespace EatMe.UI.Helper
{
	public class ObjectRotator : MonoBehaviour {

		public Vector3 Axis;
		public float Speed;

		void Update()
		{
			transform.Rotate(Axis, Speed * Time.deltaTime );
		}
	}
}
