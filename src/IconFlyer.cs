using UnityEngine;

/// <summary>
/// A flying item icon in screen space: it hangs at its target for HangTime, flies to the counter of its item for
/// FlyTime, refreshes the counters and is destroyed.
/// </summary>
public class IconFlyer : MonoBehaviour
{
	/// <summary>
	/// Flyers still in the air.
	/// </summary>
	public static int FlyerCount;

	public float HangTime = 0.5f;
	public float FlyTime = 1f;

	private Vector3 mHangPosition;
	private FlyerTarget mTarget;
	private Vector3 mDestination;
	private float mTime;

	void Awake()
	{
		FlyerCount++;
	}

	void OnDestroy()
	{
		FlyerCount--;
	}

	public void Launch(IconFlyerData data, FlyerTarget target)
	{
		mHangPosition = data.startPos;
		mTarget = target;
		var counter = ItemCounter.all.Find(c => c.ItemID == data.key);
		mDestination = counter ? counter.transform.position : data.startPos;
		transform.position = data.startPos;
	}

	void Update()
	{
		mTime += Time.deltaTime;
		if (mTime < HangTime)
		{
			if (mTarget)
				transform.position = LevelMap.main.mapCamera.WorldToScreenPoint(mTarget.transform.position);
			mHangPosition = transform.position;
			return;
		}
		transform.position = Vector3.Lerp(mHangPosition, mDestination, (mTime - HangTime) / FlyTime);
		if (mTime >= HangTime + FlyTime)
		{
			ItemCounter.RefreshAll();
			Destroy(gameObject);
		}
	}
}
