/*
 * Describes one popup button: its colour choice, its label and the action run when it is clicked.
 */
using UnityEngine;
using System;

public class GenericButtonData
{
	public ButtonColor color;
	public string text;
	public Action callback;
}
