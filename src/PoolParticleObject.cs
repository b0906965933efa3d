using System.Collections;
using UnityEngine;

/// <summary>
/// A pooled particle that follows its ParentObject while it plays and goes back to the pool when done.
/// </summary>
public class PoolParticleObject : MonoBehaviour {
    public Transform ParentObject;

    /// <summary>
    /// Plays the particles for the duration; -1 plays the particle system's own duration.
    /// </summary>
    public void Launch(float duration) {
        float ownDuration = 0;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
            ps.Play();
            ownDuration = Mathf.Max(ownDuration, ps.main.duration);
        }
        Stop(duration >= 0 ? duration : ownDuration);
    }

    /// <summary>
    /// Stops emitting after the delay (-1 for now); once the last particles have lived their lifetime, the
    /// object goes back to the pool.
    /// </summary>
    public void Stop(float delay) {
        StopAllCoroutines();
        StartCoroutine(StopRoutine(delay));
    }

    IEnumerator StopRoutine(float delay) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        float lifetime = 0;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
            ps.Stop();
            lifetime = Mathf.Max(lifetime, ps.startLifetime);
        }
        yield return new WaitForSeconds(lifetime);
        ParentObject = null;
        gameObject.SetActive(false);
    }

    void Update() {
        if (ParentObject) {
            transform.position = ParentObject.position;
        }
    }
}
