using UnityEngine;

/// <summary>
/// Adds no behaviour to the base reward logic.
/// </summary>
public class RewardLogicBuilding : RewardLogicBase {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
