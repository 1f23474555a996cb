/*
 * Angle helpers: GetAngle360 wraps into 0 to 360 (-30 becomes 330), GetAngle180 maps that into
 * -180 to 180 (270 becomes -90), plus an exponential ease-in.
 */
using UnityEngine;

public static class FloatUtil 
{
	public static float GetAngle180(float angle)
	{
		angle = GetAngle360(angle);
		return (angle > 180) ? angle - 360 : angle;
	}

	public static float GetAngle360( float angle )
	{
		angle %= 360;
		return (angle < 0) ? 360 - Mathf.Abs(angle) : angle;
	}

	public static float easeInExpo(float start, float end, float value)
	{
		// A value of 1 gives end exactly; a value of 0 gives start plus (end - start) / 1024.
		end -= start;
		return end * Mathf.Pow( 2, 10 * ( value - 1 ) ) + start;
	}
}
