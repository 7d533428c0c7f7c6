/*
 * The standard easing equations. Each takes the time so far, the start value, the total change and
 * the duration, and returns the eased value: b at t = 0 and b + c at t = d.
 */
using UnityEngine;

public static class Easing
{
	public static float Linear(float t, float b, float c, float d)
	{
		return c * t / d + b;
	}

	public static float QuadEaseIn(float t, float b, float c, float d)
	{
		t /= d;
		return c * t * t + b;
	}

	public static float QuadEaseOut(float t, float b, float c, float d)
	{
		t /= d;
		return -c * t * (t - 2) + b;
	}

	public static float QuadEaseInOut(float t, float b, float c, float d)
	{
		t /= d / 2;
		if(t < 1)
			return c / 2 * t * t + b;
		t--;
		return -c / 2 * (t * (t - 2) - 1) + b;
	}

	public static float ExpoEaseIn(float t, float b, float c, float d)
	{
		return (t == 0) ? b : c * Mathf.Pow(2, 10 * (t / d - 1)) + b;
	}

	public static float ExpoEaseOut(float t, float b, float c, float d)
	{
		return (t == d) ? b + c : c * (-Mathf.Pow(2, -10 * t / d) + 1) + b;
	}

	public static float ExpoEaseInOut(float t, float b, float c, float d)
	{
		if(t == 0)
			return b;
		if(t == d)
			return b + c;
		t /= d / 2;
		if(t < 1)
			return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b;
		t--;
		return c / 2 * (-Mathf.Pow(2, -10 * t) + 2) + b;
	}
}
