using UnityEngine;

public static class TaskEffect
{
	/// <summary>
	/// Places a new "TaskEffect" item at the position and launches its particles for the duration.
	/// </summary>
	public static void ShowMapEffect(Vector3 position, int duration)
	{
		var effect = ContentAssistant.main.GetItem<Transform>("TaskEffect");
		if (effect)
		{
			effect.position = position;
			FlyParticleBase.CreateAndLaunch(effect.gameObject, duration);
		}
	}
}
