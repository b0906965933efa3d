using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sorting orders for objects during and after a tutorial action, and the objects whose canvas the scenario
/// changed.
/// </summary>
[Serializable]
public class MapScenarioData {
    [Serializable]
    public class SortingLayerItem {
        public GameObject gameObj;
        public int sortingLayer;
    }

    public List<SortingLayerItem> sortingLayersDuringTutorSet = new List<SortingLayerItem>();
    public List<SortingLayerItem> sortingLayersAfterTutorSet = new List<SortingLayerItem>();
    public List<GameObject> ObjectsForReturnClickableZone = new List<GameObject>();
}
