/*
 * Platform checks on Application; editors count as PC but never as touchscreen.
 */
using UnityEngine;

public static class SKUHelper
{
	public static bool IsEditor()
	{
		return Application.isEditor;
	}

	public static bool IsTouchscreen()
	{
		// Only Android and iOS players count; any other platform gives false.
		return (Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer);
	}

	public static bool IsPC()
	{
		switch(Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.LinuxPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxEditor:
				return true;
		}
		return false;
	}
}
