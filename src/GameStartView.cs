/*
 * Shows the countdown screen: a "starts in" label that flies in and out, a scaling seconds number,
 * a Ready-Go animation and a time-bonus banner. GameStartController calls it each tick. One iTween
 * options table is reused; each animation only overwrites its "position" entry.
 */
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Scripts.Util;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameStartView : MonoBehaviour, IView
{
	private const float TextFlyDuration = 0.25f;
	public Animator BonusAnimator;
	public Animator ReadyGoAnimator;
	public TextMeshProUGUI TimerText;
	public TextMeshProUGUI BonusText;
	public Text GameStartsInText;
	public Transform GameStartInTextAnimStartPos;
	public Transform GameStartInTextAnimEndPos;

	private int TimeRemainingInSec;
	private float timeBonus;
	Vector3 startPosGameStartsinText;
	Hashtable textFlyInOptions;
	
	int totalTime = 2;

	void Awake()
	{
		ShowGameStart (false);

		textFlyInOptions = new Hashtable ();
		textFlyInOptions.Add ("isLocal", true);
		textFlyInOptions.Add ("time", TextFlyDuration);
		textFlyInOptions.Add ("position", GameStartsInText.transform.localPosition);
		textFlyInOptions.Add ("easetype", iTween.EaseType.easeInOutBack);

		// The label's resting position with z zeroed is the fly-in target and the fly-out start.
		startPosGameStartsinText = GameStartsInText.transform.localPosition;
		startPosGameStartsinText.z = 0;
	}

	public void ShowAnimationTimeLeftComingIn(bool _status)
	{
		ShowGameStart (true);
		// With no time left the label stays hidden and only the view itself is activated.
		GameStartsInText.gameObject.SetActive (_status);
		if (_status) {
			// Construcion de animacion

			GameStartsInText.transform.localPosition = GameStartInTextAnimStartPos.localPosition;

			textFlyInOptions ["position"] = startPosGameStartsinText;

			iTween.MoveTo (GameStartsInText.gameObject, textFlyInOptions);
		}
	}

	public void ShowAnimationTimeLeftGoingOut()
	{
		// The label snaps to its resting position before it leaves, so the exit starts from the
		// same place whether or not the fly-in finished.
		GameStartsInText.transform.localPosition = startPosGameStartsinText;
		textFlyInOptions ["position"] = GameStartInTextAnimEndPos.localPosition;

		iTween.MoveTo (GameStartsInText.gameObject, textFlyInOptions);
	}

	public void ShowTimer(int time)
	{
		// The view re-activates itself, since Disable may have hidden it between ticks.
		if(!gameObject.activeSelf)
		{
			ShowGameStart(true);
		}
		if(time >= 1)
		{
			//if it is time left (show)
			StatusTimerText(true);
			TimerText.text = string.Empty + time;
			TweenTimerText();
		}

		//animation GO!
		if(time < 1)
		{
			ShowAnimationTimeLeftGoingOut();

			// After a 500 delay the fly-out has started before Ready-Go plays and the timer texts
			// are hidden.
			MonoSingleton<UnityTaskManager>.Instance.AddTask(()=>
			                                                 {
				ShowReadyGoAnimation();
				StatusTimerText(false);
			}
				, 500);
		}

	}

	private void ShowReadyGoAnimation()
	{
		ReadyGoAnimator.speed = 1.5f;
		ReadyGoAnimator.SetTrigger("go");
	}

	public void ShowTimeBonusAnimation(float bonus)
	{
		ShowGameStart(true);
		// A bonus of 1.5 gives the text "1.5X time Bonus!".
		BonusText.text = string.Empty+bonus+"X time Bonus!";
		BonusAnimator.SetTrigger("bonus");
	}

	public void ShowGameStart(bool flag)
	{
		gameObject.SetActive (flag);
	}

	private void TweenTimerText()
	{
		// The number starts at 3x scale and shrinks to 1.4x in 0.15 s, a punch on every tick.
		TimerText.transform.localScale = new Vector3(3,3,1); // Initial scale
		iTween.ScaleTo(TimerText.gameObject, new Vector3(1.4f,1.4f,1), 0.15f); // Action
	}

	private void StatusTimerText(bool _enabled)
	{
		// The parent is toggled as well, so the timer's container hides along with both labels.
		TimerText.transform.parent.gameObject.SetActive(_enabled);
		TimerText.gameObject.SetActive (_enabled);
		GameStartsInText.gameObject.SetActive (_enabled);
	}

}
