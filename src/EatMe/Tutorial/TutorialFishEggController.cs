/*
 * Moves an egg in a straight line toward its target at a fixed speed, snapping to the target once
 * within 0.1. After the egg has rested there for destroyTime seconds, it raises OnDestroy for a
 * listener to handle. The egg does not remove itself.
 */
using EatMe.Character;
using EatMe.Scripts.Util;
using Calleza.Packets;
using System;
using UnityEngine;

namespace EatMe.Tutorial
{
	public class TutorialFishEggController : MonoBehaviour
	{
		public int FishEggId
		{
			get
			{
				return GetInstanceID();
			}
		}

		public int OwnerId;

		public Vector3 TargetPosition;

		public float stopTimer;

		public float speed = 10f;

		public float destroyTime = 3f;

		public float moveDistance
		{
			get
			{
				return Vector3.Distance(TargetPosition, base.transform.position);
			}
		}

		public Vector3 moveDirection
		{
			get
			{
				return Vector3.Normalize(TargetPosition - base.transform.position);
			}
		}

		public event Action<TutorialFishEggController> OnDestroy;

		public void SetFishEggData(int ownerId, Vector3 startPosition, Vector3 targetPosition)
		{
			OwnerId = ownerId;
			base.transform.position = startPosition;
			TargetPosition = targetPosition;
			// Resetting the timer lets a reused egg wait the full destroyTime again.
			stopTimer = 0f;
			base.name = string.Format("FishEgg_{0}_{1}", GetInstanceID(), OwnerId);
		}

		private void Update()
		{
			if (moveDistance > 0.1f)
			{
				Vector3 step = moveDirection * speed * Time.deltaTime;
				// Unlike the fish, the egg moves along the direct line to the target and takes the
				// exact remaining distance if a step would overshoot.
				base.transform.position += ((!(moveDistance > step.magnitude)) ? (moveDirection * moveDistance) : step);
			}
			else
			{
				base.transform.position = TargetPosition;
				stopTimer += Time.deltaTime;
				if (stopTimer >= destroyTime)
				{
					// stopTimer keeps growing past destroyTime, so the event is raised every frame
					// until a listener disables or destroys the egg.
					DestroyPoo();
				}
			}
		}

		public void DestroyPoo()
		{
			if (this.OnDestroy != null)
			{
				this.OnDestroy(this);
			}
		}
	}
}
