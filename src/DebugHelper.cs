/*
 * Writes debug lines to the Unity log with a bracketed channel tag, e.g. "[LevelMap] message"; the
 * format variants fill in their arguments with string.Format before tagging.
 */
using UnityEngine;

/// <summary>
/// Debug channels; each line is tagged with its channel.
/// </summary>
public enum DebugName
{
	ChipDestroying,
	MapTutorials,
	LevelMap
}

public static class DebugHelper
{
	public static void Log(DebugName channel, string message)
	{
		Debug.Log("[" + channel + "] " + message);
	}

	public static void LogFormat(DebugName channel, string format, params object[] args)
	{
		Log(channel, string.Format(format, args));
	}

	/// <summary>
	/// Errors carry the same tag but go to the error log.
	/// </summary>
	public static void LogErrorFormat(DebugName channel, string format, params object[] args)
	{
		Debug.LogError("[" + channel + "] " + string.Format(format, args));
	}
}
