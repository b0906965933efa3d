/*
 * Empty FlyParticleBase subtype; all its behaviour comes from the base class.
 */
using UnityEngine;

public class FlyToResourcesParticle : FlyParticleBase {
}
