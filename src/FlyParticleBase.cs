/*
 * Plays a pooled particle effect at this object's position. A launch runs on enable when
 * AutoLaunch is set, or on request. It takes an object named PoolObjectName from PoolManager.main,
 * binds it to this transform, copies colours from a local ZXColorGetter when both colour scripts
 * exist, and starts it. The launched object is kept so Stop can reach it. Static helpers launch
 * every such component in an object tree, or one typed component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public abstract class FlyParticleBase : MonoBehaviour {
    
    public GameObject ParticlePrefab;
    public string PoolObjectName;
    public ParticleSystem Particle;
    public bool AutoLaunch;
    PoolParticleObject mParticleObject;


    private void OnEnable() {
        if (AutoLaunch) {
            Launch();
        }
    }

    /// <summary>
    /// The duration, -1 by default, is passed unchanged to the pooled object's Launch.
    /// </summary>
    public void Launch(float duration = -1f) {
        CreateParticle(duration);
    }

    protected void CreateParticle(float duration) {
        GameObject particleObj = PoolManager.main.GetObject(PoolObjectName);
        if (particleObj) {

            mParticleObject = particleObj.GetComponent<PoolParticleObject>();
            mParticleObject.ParentObject = transform;
            mParticleObject.transform.position = transform.position;
            ZXParticleColorSetter colorScr = particleObj.GetComponentInChildren<ZXParticleColorSetter>();
            ZXColorGetter colorScrLocal = GetComponent<ZXColorGetter>();
            if (colorScr && colorScrLocal) {
                colorScr.SetColor(colorScrLocal.StartColor, colorScrLocal.FinishColor);
            }

            mParticleObject.Launch(duration);
        }
    }

    /// <summary>
    /// Only the most recently launched effect is stopped, because each Launch overwrites the stored
    /// reference.
    /// </summary>
    public void Stop(float delay = -1) {
        if (mParticleObject)
            mParticleObject.Stop(delay);
    }

    private void Update() {
    }

    public static void CreateAndLaunch(GameObject obj, float time) {
        List<FlyParticleBase> list = obj.GetComponentsInChildren<FlyParticleBase>().ToList();
        list.ForEach(x => {
            x.Launch(time);
        });
    }

    /// <summary>
    /// Looks only on obj itself, not in its children, unlike the non-generic overload.
    /// </summary>
    public static void CreateAndLaunch<T>(GameObject obj, float time) where T : FlyParticleBase {
        T scr = obj.GetComponent<T>();
        if (scr) {
            scr.Launch(time);
        }
    }
}
