using UnityEngine;
using System.Text;

public static class TNUtils
{
	public enum TimeStringFormat
	{
		Format_0_00_0,
		Format_0_0
	}

	// Linear map of value from [inMin, inMax] to [outMin, outMax], not clamped.
	public static float ScaleTo(float outMin, float outMax, float inMin, float inMax, float value)
	{
		return outMin + (value - inMin) / (inMax - inMin) * (outMax - outMin);
	}

	// As ScaleTo, with value first clamped to the input range.
	public static float ScaleToPreLimit(float outMin, float outMax, float inMin, float inMax, float value)
	{
		value = Mathf.Clamp(value, Mathf.Min(inMin, inMax), Mathf.Max(inMin, inMax));
		return ScaleTo(outMin, outMax, inMin, inMax, value);
	}

	public static string FloatToTimeString(float seconds, TimeStringFormat format)
	{
		StringBuilder sb = new StringBuilder();
		AppendFloatToTimeString(sb, seconds, format);
		return sb.ToString();
	}

	// Appends without allocating strings, as the HUD calls it every step. Tenths are truncated.
	public static void AppendFloatToTimeString(StringBuilder sb, float seconds, TimeStringFormat format)
	{
		int tenths = (int)(seconds * 10f);
		if(format == TimeStringFormat.Format_0_00_0)
		{
			int secs = (tenths / 10) % 60;
			sb.Append(tenths / 600).Append(':');
			if(secs < 10)
			{
				sb.Append('0');
			}
			sb.Append(secs);
		}
		else
		{
			sb.Append(tenths / 10);
		}
		sb.Append('.').Append(tenths % 10);
	}
}
