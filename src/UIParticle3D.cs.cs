using UnityEngine;

/// <summary>
/// Script that changes its renderQueue to match that of the parent.
/// It is assumed that the parent is using a Texture inside a Material
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class UIParticle3D : UIRQModifer<ParticleSystemRenderer>{

}
