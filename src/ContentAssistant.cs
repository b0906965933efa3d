using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes new instances of the named prefabs; the last Awake sets main.
/// </summary>
public class ContentAssistant : MonoBehaviour
{
	public static ContentAssistant main;

	public List<GameObject> prefabs = new List<GameObject>();

	void Awake()
	{
		main = this;
	}

	/// <summary>
	/// A new active instance of the named prefab, or null when there is none.
	/// </summary>
	public T GetItem<T>(string name) where T : Component
	{
		var prefab = prefabs.Find(p => p.name == name);
		if (!prefab)
			return null;
		var item = Instantiate(prefab);
		item.SetActive(true);
		return item.GetComponent<T>();
	}
}
