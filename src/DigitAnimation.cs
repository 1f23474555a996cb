/*
 * Animates a number shown in the sibling Text component. SetValue jumps straight to a value.
 * ValueTo and ValueFromTo register a per-frame ValueUpdate task with UnityTaskManager that moves
 * from the current value toward the target. ValueUpdate finishes by calling SetValue with the
 * target, which sets the final value and clears the running flag.
 */
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DigitAnimation : MonoBehaviour
{
	public float timeInSec;
    public Text text;
    public string format = "0";

    public float startValue;
    public float currentValue;
	public float targetValue;
    private float timer;
    private bool isProcessing;

    private void Awake()
    {
        this.text = GetComponent<Text>();
    }

    public void SetValue(float value)
    {
        startValue = value;
        currentValue = value;
        targetValue = value;

        timeInSec = 0;
        timer = 0;
        isProcessing = false;

        UpdateText();
    }

	public void ValueFromTo(float from, float value, float durationInSec = 0.25f) {
		this.currentValue = from;
		ValueTo (value, durationInSec);
	}

	public void ValueTo(float value, float durationInSec = 0.25f) {
		this.startValue = this.currentValue;
		this.targetValue = value;
		this.timeInSec = durationInSec;
		this.timer = 0f;
		// The flag stops a retarget during an animation from adding a second task; the running one
		// picks up the new start, target and reset timer.
		if (this.isProcessing == false) {
			this.isProcessing = true;
			UnityTaskManager.Instance.AddRepetableTask (this.ValueUpdate, 0L, false);
		}
	}

	private bool ValueUpdate() {
		// Mathf.Lerp clamps t. For example, going from 0 to 100 over 0.25 s, a timer of 0.125
		// gives 50.
		this.currentValue = Mathf.Lerp(this.startValue, this.targetValue , this.timer/this.timeInSec);

		UpdateText();

		this.timer += Time.deltaTime;
		bool result = this.timer < this.timeInSec && this.isProcessing == true;
		this.isProcessing = result;

		if (result == false)
		{
			SetValue(this.targetValue);
		}

		return result;
	}
	
	private void UpdateText() {
        if (this.text != null)
        {
            this.text.text = this.currentValue.ToString(format);
        }
	}
}
