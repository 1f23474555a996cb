/*
 * Shows escalating kill-streak banners. AddFishCount counts kills and, when no streak is running,
 * starts one at the first tier from AnnouncmentService and registers KillTimerUpdate as a
 * repeating task. Each tick it announces the current tier once its fish count is reached and moves
 * on, ending the streak when a tier's time lapses. The enable, disable and back-animation hooks
 * slide the two bone heads between the local origin and the positions captured in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

public class KillAnnouncmentController : AnnouncmentController
{
	public enum KillType
	{
		NOM_NOM,
		DOUBLE_KILL,
		PENTA_KILL,
		UNSTOPPABLE,
		GOD_LIKE,
		SCHOOL_KILLA
	}

	[Serializable]
	public struct KillAnnouncment
	{
		public KillAnnouncmentController.KillType type;
		public int fishCount;
		public float time;
	}

	public UnityEngine.UI.Image KillImage;
	/// <summary>
	/// Indexed by the KillType ordinal, so the sprites must follow the enum's order.
	/// </summary>
	public Sprite[] TextImages;
	public Animator boneHeadLeft;
	public Animator boneHeadRight;
	public Animator misc;

	////////////////////////////////////////////////////////////////////////////
	///
	/// Private vars
	///
	////////////////////////////////////////////////////////////////////////////

	private Vector3 boneHeadLeftDefaultPos;
	private Vector3 boneHeadRightDefaultPos;
	private CanvasGroup[] groups;

	private int killCount;
	private float killCountTimer;
	private bool killCountProcessing;
	private int killAnnouncmentIdx;

	private KillAnnouncment currentKillAnnouncment;

	////////////////////////////////////////////////////////////////////////////
	///
	/// Auto Set Props
	///
	////////////////////////////////////////////////////////////////////////////

	private List<KillAnnouncment> killAnnouncments
	{
		get { return MonoSingleton<AnnouncmentService>.Instance.killAnnouncments; }
	}

	public override AnnouncmentType announcementType
	{
		get
		{
			return AnnouncmentType.KILL_COUNT;
		}
	}

	////////////////////////////////////////////////////////////////////////
	/// Override Props
	////////////////////////////////////////////////////////////////////////

	protected override float duration
	{
		get { return 2f; }
	}

	public override void SetAnnouncmentValue(object value)
	{
		SetKillAnnouncment((KillType)((int)value));
	}

	protected void SetKillAnnouncment(KillType type)
	{
		Debug.Log("SetKillAnnouncment : " + type);

		KillImage.sprite = TextImages[(int)type];
		KillImage.SetNativeSize();
	}

	protected override void Awake()
	{
		base.Awake();

		// Captured here because OnEnable and OnDisable both move the heads to the local origin.
		boneHeadLeftDefaultPos = boneHeadLeft.transform.localPosition;
		boneHeadRightDefaultPos = boneHeadRight.transform.localPosition;

		iTween.Init(boneHeadLeft.gameObject);
		iTween.Init(boneHeadRight.gameObject);
		groups = GetComponentsInChildren<CanvasGroup>();

		this.gameObject.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		// Hides every child CanvasGroup found in Awake and snaps the heads back to the origin that
		// OnEnable animates from.
		foreach(CanvasGroup group in groups)
		{
			group.alpha = 0f;
		}

		misc.Stop();
		boneHeadLeft.Stop();
		boneHeadRight.Stop();
		boneHeadLeft.transform.localPosition = Vector3.zero;
		boneHeadRight.transform.localPosition = Vector3.zero;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		boneHeadLeft.transform.localPosition = Vector3.zero;
		boneHeadRight.transform.localPosition = Vector3.zero;
		// Each head slides from the origin to its captured position over 0.75 seconds with an
		// overshooting ease, and OnStartBackAnimation reverses this with easeInBack.
		PlayBoneHeadAnimation(boneHeadLeft, boneHeadLeftDefaultPos, false);
		PlayBoneHeadAnimation(boneHeadRight, boneHeadRightDefaultPos, false);
	}

	protected override void OnStartBackAnimation()
	{
		PlayBoneHeadAnimation(boneHeadLeft, Vector3.zero, true);
		PlayBoneHeadAnimation(boneHeadRight, Vector3.zero, true);
	}

	private void PlayBoneHeadAnimation(Animator bone, Vector3 pos, bool back)
	{
		if(back)
		{
			bone.Play("back");
			AddTween(iTween.MoveTo(bone.gameObject,
				iTween.Hash("position", pos, "islocal", true,
					"time", 0.75f, "easetype", iTween.EaseType.easeInBack)));
		}
		else
		{
			bone.Play("start");
			AddTween(iTween.MoveTo(bone.gameObject,
				iTween.Hash("position", pos, "islocal", true,
					"time", 0.75f, "easetype", iTween.EaseType.easeOutBack)));
		}
	}

	private bool KillTimerUpdate()
	{
		if (killCountProcessing)
		{
			killCountTimer += Time.deltaTime;

			// Example: for a tier with fishCount 2, the second kill within that tier's time
			// triggers its banner, and NextKillAnnouncment resets the count and timer for the next
			// tier.
			if (killCount >= currentKillAnnouncment.fishCount)
			{
				CreateAnnouncment(currentKillAnnouncment.type);
				NextKillAnnouncment();
			}

			// The streak lasts only while the current tier's time has not elapsed since the last
			// reset; once it lapses the index goes back to the first tier and false is returned.
			killCountProcessing =
				killCountTimer < currentKillAnnouncment.time;

			if (!killCountProcessing)
			{
				killAnnouncmentIdx = 0;
			}
		}

		return killCountProcessing;
	}

	private void NextKillAnnouncment()
	{
		// Clamped to the last entry, so with N tiers a long streak keeps announcing tier N - 1.
		killAnnouncmentIdx = Mathf.Clamp(killAnnouncmentIdx + 1, 0, killAnnouncments.Count - 1);

		currentKillAnnouncment = killAnnouncments[killAnnouncmentIdx];

		killCountTimer = 0f;
		killCount = 0;
	}

	public void AddFishCount()
	{
		killCount++;

		// A kill during a running streak only raises the count; otherwise the streak restarts at
		// tier 0 and the update is registered again.
		if (!killCountProcessing)
		{
			killAnnouncmentIdx = 0;
			killCountTimer = 0f;
			currentKillAnnouncment = killAnnouncments[killAnnouncmentIdx];
			killCountProcessing = true;

			MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(KillTimerUpdate);
		}
	}

	public override void ForceStopAnnouncment()
	{
		base.ForceStopAnnouncment();
		// Clearing the flag makes the next KillTimerUpdate return false and lets the next kill
		// start a fresh streak.
		killCountProcessing = false;
	}
}
