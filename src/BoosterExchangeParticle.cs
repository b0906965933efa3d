/*
 * Empty FlyParticleBase subtype; it adds nothing to the base behaviour.
 */
using UnityEngine;

public class BoosterExchangeParticle : FlyParticleBase {

}
