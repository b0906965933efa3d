/*
 * Destroys its own GameObject once the particle system's duration plus start lifetime has passed;
 * for example, 1 + 0.5 gives 1.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour {
    private ParticleSystem ps;
    // Use this for initialization
    void Start () {
        ps = GetComponent<ParticleSystem>();
        StartCoroutine("Kill");
    }

    IEnumerator Kill()
    {
        yield return new WaitForSeconds(ps.main.duration + ps.startLifetime);
        Destroy(gameObject);
    }
}
