// Stand-in for the Mathfx easing helper script: the easing curves the game calls.
using System;

public static class Mathfx
{
	// Eases in: Lerp(start, end, 1 - cos(value * PI / 2)).
	public static float Coserp(float start, float end, float value) => Lerp(start, end, 1f - MathF.Cos(value * MathF.PI * 0.5f));

	// Eases out: Lerp(start, end, sin(value * PI / 2)).
	public static float Sinerp(float start, float end, float value) => Lerp(start, end, MathF.Sin(value * MathF.PI * 0.5f));

	// Unity's Mathf.Lerp, which clamps t to [0, 1].
	static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}
