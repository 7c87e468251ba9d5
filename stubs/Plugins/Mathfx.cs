// Stands in for the Mathfx interpolation library (a Unity community script): eased interpolation between two values.
using System;

public static class Mathfx
{
	/// <summary>
	/// Eases in and out (smoothstep).
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		return ClampedLerp(start, end, value * value * (3.0f - 2.0f * value));
	}

	/// <summary>
	/// Eases out.
	/// </summary>
	public static float Sinerp(float start, float end, float value)
	{
		return ClampedLerp(start, end, MathF.Sin(value * MathF.PI * 0.5f));
	}

	/// <summary>
	/// Eases in.
	/// </summary>
	public static float Coserp(float start, float end, float value)
	{
		return ClampedLerp(start, end, 1.0f - MathF.Cos(value * MathF.PI * 0.5f));
	}

	/// <summary>
	/// Straight interpolation. Unlike the eased ones, value is not clamped, so past 1 it runs on beyond end.
	/// </summary>
	public static float Lerp(float start, float end, float value)
	{
		return ((1.0f - value) * start) + (value * end);
	}

	/// <summary>
	/// Interpolates with the eased factor held to 0..1, as Unity's Mathf.Lerp does.
	/// </summary>
	static float ClampedLerp(float start, float end, float factor)
	{
		return start + (end - start) * Math.Clamp(factor, 0.0f, 1.0f);
	}
}
