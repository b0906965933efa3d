using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps the real profile on the device, in PlayerPrefs.
/// </summary>
public static class UserProfileUtils
{
	const string ProfileKey = "UserProfile";
	static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

	public static void WriteLocalProfileOnDevice()
	{
		PlayerPrefs.SetString(ProfileKey, JsonSerializer.Serialize(ProfileAssistant.main.RealLocalProfile, Options));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The profile saved on the device, or a new one when none is saved.
	/// </summary>
	public static UserProfile ReadLocalProfileFromDevice()
	{
		var json = PlayerPrefs.GetString(ProfileKey, "");
		return json == "" ? new UserProfile() : JsonSerializer.Deserialize<UserProfile>(json, Options);
	}

	public static UserProfile Copy(UserProfile profile)
	{
		return JsonSerializer.Deserialize<UserProfile>(JsonSerializer.Serialize(profile, Options), Options);
	}
}
