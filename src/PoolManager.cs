using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of objects by prefab name; an inactive pooled object is free again. The last Awake sets main.
/// </summary>
public class PoolManager : MonoBehaviour {
    public static PoolManager main;

    public List<GameObject> prefabs = new List<GameObject>();

    private readonly List<GameObject> mPooled = new List<GameObject>();

    void Awake() {
        main = this;
    }

    /// <summary>
    /// A free pooled object of that name, made active, or null for an unknown name.
    /// </summary>
    public GameObject GetObject(string name) {
        GameObject obj = mPooled.Find(o => o && !o.activeSelf && o.name == name);
        if (!obj) {
            GameObject prefab = prefabs.Find(p => p.name == name);
            if (!prefab) {
                return null;
            }
            obj = Instantiate(prefab, transform);
            obj.name = name;
            mPooled.Add(obj);
        }
        obj.SetActive(true);
        return obj;
    }
}
