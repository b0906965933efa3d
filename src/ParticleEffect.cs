/*
 * On Start, applies the inspector sorting layer and order to a particle renderer. It can destroy
 * the object after duration plus start lifetime, and it parents effects that have no parent under
 * the object named Slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class ParticleEffect : MonoBehaviour {
	private ParticleSystem ps;
    public string sortingLayer;
    public int sortingOrder;


    public bool killAfterLifetime = true;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
        ps.GetComponent<Renderer>().sortingLayerName = sortingLayer;
        ps.GetComponent<Renderer>().sortingOrder = sortingOrder;
        // MEC stops the kill coroutine once the condition turns false, that is, once this
        // component has been destroyed.
        if (killAfterLifetime)
            Timing.RunCoroutine(Kill().CancelWith(() => this != null));
        if (transform.parent == null)
            transform.parent = GameObject.Find("Slots").transform;

    }

	IEnumerator<float> Kill()
	{
		yield return Timing.WaitForSeconds(ps.main.duration + ps.startLifetime);
        if (gameObject) Destroy(gameObject);
    }
}
