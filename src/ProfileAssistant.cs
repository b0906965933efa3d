using UnityEngine;

/// <summary>
/// Holds the real profile, read from the device when the game starts, and the temporary copy the map animates
/// from while TempProfileUsed; the last Awake sets main.
/// </summary>
public class ProfileAssistant : MonoBehaviour
{
	public static ProfileAssistant main;

	public UserProfile RealLocalProfile;
	public bool TempProfileUsed;

	private UserProfile mTempProfile;

	/// <summary>
	/// What the map shows: the temporary copy while it is used, else the real profile.
	/// </summary>
	public UserProfile local_profile
	{
		get { return TempProfileUsed && mTempProfile != null ? mTempProfile : RealLocalProfile; }
	}

	void Awake()
	{
		main = this;
		RealLocalProfile = UserProfileUtils.ReadLocalProfileFromDevice();
	}

	public void CopyProfileToTemp()
	{
		mTempProfile = UserProfileUtils.Copy(RealLocalProfile);
	}

	public void ClearTempProfile()
	{
		mTempProfile = null;
	}

	public void SaveUserInventory()
	{
		UserProfileUtils.WriteLocalProfileOnDevice();
	}
}
