using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level map: at start it initialises its level buttons and buildings from the profile; it moves the map
/// camera to targets over game time and zooms it. The last Awake sets main.
/// </summary>
public class LevelMap : MonoBehaviour
{
	public static LevelMap main;

	public Camera mapCamera;
	public Camera fieldCamera;
	public float ZoomMiddle = 5f;
	public float MoveTime = 1f;
	public float ZoomTime = 0.5f;

	[HideInInspector]
	public List<LevelButton> levelButtons = new List<LevelButton>();
	[HideInInspector]
	public List<Building> mapBuildings = new List<Building>();

	private Transform mTarget;
	private Vector3 mMoveFrom;
	private float mMoveTime;
	private float mMoveElapsed;
	private bool mFollow;
	private Callback<Transform> mOnArrived;

	private float mZoomFrom;
	private float mZoomTo;
	private float mZoomElapsed = -1f;
	private Action mOnZoomed;

	void Awake()
	{
		main = this;
	}

	void Start()
	{
		levelButtons = GetComponentsInChildren<LevelButton>(true).ToList();
		foreach (var button in levelButtons)
			button.Initialize();

		mapBuildings = GetComponentsInChildren<Building>(true).ToList();
		foreach (var building in mapBuildings)
			building.Initialize();

		var profile = ProfileAssistant.main.local_profile;
		Building.CheckAllBuildingStates(profile.current_level, profile.last_open_level);
	}

	/// <summary>
	/// Moves the map camera to the target over time (-1 for MoveTime) and calls onFinished on arrival; with
	/// follow the camera keeps following the target until DisableMovingToTarget. A new target replaces the last.
	/// </summary>
	public void GoToTarget(Transform target, float time, Callback<Transform> onFinished = null, bool follow = false)
	{
		mTarget = target;
		mMoveFrom = mapCamera.transform.position;
		mMoveTime = time < 0 ? MoveTime : time;
		mMoveElapsed = 0f;
		mFollow = follow;
		mOnArrived = onFinished;
	}

	public void DisableMovingToTarget()
	{
		mTarget = null;
	}

	public void ZoomToValue(float zoom, Action onFinished = null)
	{
		mZoomFrom = mapCamera.orthographicSize;
		mZoomTo = zoom;
		mZoomElapsed = 0f;
		mOnZoomed = onFinished;
	}

	void Update()
	{
		if (mTarget)
		{
			mMoveElapsed += Time.deltaTime;
			var progress = mMoveTime > 0 ? mMoveElapsed / mMoveTime : 1f;
			var position = Vector3.Lerp(mMoveFrom, mTarget.position, progress);
			mapCamera.transform.position = new Vector3(position.x, position.y, mMoveFrom.z);
			if (progress >= 1f)
			{
				var target = mTarget;
				var onArrived = mOnArrived;
				mOnArrived = null;
				if (!mFollow)
					mTarget = null;
				if (onArrived != null)
					onArrived(target);
			}
		}

		if (mZoomElapsed >= 0f)
		{
			mZoomElapsed += Time.deltaTime;
			var progress = Mathf.Min(1f, mZoomElapsed / ZoomTime);
			mapCamera.orthographicSize = mZoomFrom + (mZoomTo - mZoomFrom) * progress;
			if (progress >= 1f)
			{
				mZoomElapsed = -1f;
				if (mOnZoomed != null)
					mOnZoomed();
			}
		}
	}
}
