/*
 * A Graphic that requires a ParticleSystem and has no code of its own.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
public class UIParticles : Graphic 
{
    
}
