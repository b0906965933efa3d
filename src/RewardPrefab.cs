/*
 * Holds a UI prefab and a map prefab for showing a reward.
 */
using UnityEngine;

public class RewardPrefab : MonoBehaviour {
	public RectTransform UIPrefab;
	public Transform MapPrefab;
}
