using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public enum MapEventNames
{
	OpenTrevelPopup,
	ShowQuestBuilding,
	PurchaseQuestBuilding,
	OpenLevels,
	QuestBuildingTutorial,
	ShowCurrentLevel,
	GoToBuilding,
	FlyVauchers
}

/// <summary>
/// Runs map events one at a time, the highest priority first and in order of adding among equals. A running
/// event holds the queue until it is removed. The last Awake sets main.
/// </summary>
public class MapEventAssistant : MonoBehaviour
{
	private class MapEvent
	{
		public MapEventNames name;
		public int priority;
		public Delegate action;
		public Action run;
		public bool needCheckingPresenceOnScene;
	}

	public static MapEventAssistant main;

	private readonly List<MapEvent> mQueue = new List<MapEvent>();
	private MapEvent mRunning;

	void Awake()
	{
		main = this;
	}

	public void AddEvent(MapEventNames name, Action action, int priority, bool needCheckingPresenceOnScene = false, bool uniqueEvent = false, bool removeEventAfterFinish = false)
	{
		Add(name, action, action, priority, needCheckingPresenceOnScene, uniqueEvent);
	}

	/// <summary>
	/// needCheckingPresenceOnScene: at its turn the event is dropped if the object of its action has left the
	/// scene. uniqueEvent: not queued while an event of that name waits. removeEventAfterFinish is taken as the
	/// callers pass it: every event holds the queue until RemoveEvent.
	/// </summary>
	public void AddEvent(MapEventNames name, Action<object> action, int priority, object param, bool needCheckingPresenceOnScene = false, bool uniqueEvent = false, bool removeEventAfterFinish = false)
	{
		Add(name, action, () => action(param), priority, needCheckingPresenceOnScene, uniqueEvent);
	}

	private void Add(MapEventNames name, Delegate action, Action run, int priority, bool needCheckingPresenceOnScene, bool uniqueEvent)
	{
		if (uniqueEvent && mQueue.Exists(e => e.name == name))
			return;
		mQueue.Add(new MapEvent { name = name, action = action, run = run, priority = priority, needCheckingPresenceOnScene = needCheckingPresenceOnScene });
	}

	/// <summary>
	/// Removes the running event of that name, else the first waiting one; with removeAll every one of them.
	/// </summary>
	public void RemoveEvent(MapEventNames name, bool removeAll)
	{
		if (mRunning != null && mRunning.name == name)
		{
			mRunning = null;
			if (!removeAll)
				return;
		}
		if (removeAll)
			mQueue.RemoveAll(e => e.name == name);
		else
			mQueue.Remove(mQueue.Find(e => e.name == name));
	}

	public bool EventExists(MapEventNames name)
	{
		return (mRunning != null && mRunning.name == name) || mQueue.Exists(e => e.name == name);
	}

	void Update()
	{
		if (mRunning != null || mQueue.Count == 0)
			return;

		var next = mQueue.OrderByDescending(e => e.priority).First();
		mQueue.Remove(next);

		var owner = next.action.Target as Component;
		if (next.needCheckingPresenceOnScene && !(owner && owner.gameObject.activeInHierarchy))
			return;

		mRunning = next;
		next.run();
	}
}
