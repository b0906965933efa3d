using System;
using System.Collections.Generic;

/// <summary>
/// The actions a map tutorial plays in turn, with the data they share.
/// </summary>
[Serializable]
public class MapScenario {
    public List<MapScenarioActionBase> actions = new List<MapScenarioActionBase>();
    public MapScenarioData data = new MapScenarioData();
}
