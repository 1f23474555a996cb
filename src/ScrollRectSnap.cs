/*
 * Snaps a horizontal ScrollRect to evenly spaced pages, one per content child. Start records the
 * container position for each page by setting the normalized position to i/(Screens-1), so three
 * pages give 0, 0.5 and 1. OnDrag stops any glide and picks the nearest page. DragEnd starts a
 * glide to the nearest page, and Update moves toward it each frame until it is within 0.001. While
 * dragging or gliding, every ResultContentView gets its rounded distance from the current
 * position. OnCurrentPositionChanged is raised when the nearest page index changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using EatMe.Scripts.Util;
using EatMe.GameOver;
using Calleza.Enums;
using SmartLocalization;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectSnap : MonoSingleton<ScrollRectSnap>
{
	public Transform ScreensContainer;
	public int Screens;
	public int StartingScreen = 1;
	public List<Vector3> _positions;
	public List<ResultContentView> ContentControllerList = new List<ResultContentView>();

	public event Action<int> OnCurrentPositionChanged;

	ScrollRect _scroll_rect;
	Vector3 _lerp_target;
	bool _lerp;
	int currentPos;
	int prevPos;
	float xPos;

	void Start()
	{
		_scroll_rect = gameObject.GetComponent<ScrollRect>();
		_scroll_rect.inertia = false;

		_lerp = false;
		Screens = _scroll_rect.content.transform.childCount;
		// Content width is 160 per gap between pages, so four pages make it 480 wide.
		ScreensContainer.GetComponent<RectTransform>().sizeDelta = new Vector2((Screens - 1) * 160f, 0f);

		_positions = new List<Vector3>();
		if (Screens > 0)
		{
			for (int i = 0; i < Screens; i++)
			{
				_scroll_rect.horizontalNormalizedPosition = (float)i / (float)(Screens - 1);
				_positions.Add(ScreensContainer.localPosition);
				ContentControllerList.Add(ScreensContainer.GetChild(i).GetComponent<ResultContentView>());
				ContentControllerList[i].SetParameters(i, null);
			}
		}

		// StartingScreen is 1-based, so the default of 1 opens page index 0.
		_scroll_rect.horizontalNormalizedPosition = (float)(StartingScreen - 1) / (float)(Screens - 1);
		currentPos = StartingScreen - 1;
		prevPos = 0;
		// The event is invoked without a null check, so a subscriber must be attached before Start
		// runs.
		OnCurrentPositionChanged.Invoke(currentPos);
	}

	void Update()
	{
		if (_lerp)
		{
			// Lerping by 10*deltaTime covers a fixed fraction of the remaining gap each frame.
			ScreensContainer.localPosition = Vector3.Lerp(ScreensContainer.localPosition, _lerp_target, 10f * Time.deltaTime);
			if (Vector3.Distance(ScreensContainer.localPosition, _lerp_target) < 0.001f)
			{
				_lerp = false;
			}

			CalculateDistanceAndUpdatePosition();
		}
	}

	public void DragEnd()
	{
		if (_scroll_rect.horizontal)
		{
			_lerp = true;
			_lerp_target = FindClosestFrom(ScreensContainer.localPosition, _positions);
			BranoVex.Util.Debug.Log("Target : " + _lerp_target);
		}
	}


	public void OnDrag()
	{
		_lerp = false;
		_lerp_target = FindClosestFrom(ScreensContainer.localPosition, _positions);

		CalculateDistanceAndUpdatePosition();
	}

	Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
	{
		Vector3 closest = Vector3.zero;
		float distance = Mathf.Infinity;
		// prevPos is saved before the search so a change of nearest page can be detected
		// afterwards.
		prevPos = currentPos;

		for (int i = 0; i < positions.Count; i++)
		{
			// The strict comparison keeps the lower index when two pages are equally close.
			if (Vector3.Distance(start, positions[i]) < distance)
			{
				distance = Vector3.Distance(start, positions[i]);
				closest = positions[i];
				currentPos = i;

			}
		}

		if (currentPos != prevPos)
		{
			OnCurrentPositionChanged.Invoke(currentPos);
		}

		return closest;
	}

	void CalculateDistanceAndUpdatePosition()
	{
		for (int i = 0; i < _positions.Count; i++)
		{
			ContentControllerList[i].OnDistanceUpdated(Mathf.RoundToInt(Vector3.Distance(ScreensContainer.localPosition, _positions[i])));
		}
	}

}
