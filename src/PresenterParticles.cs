using System;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PresenterParticles : PresenterBehaviour
{
    [SerializeField]
    private int amountMin;

    [SerializeField]
    private int amountMax;

    [SerializeField]
    private float delay;

    private ParticleSystem m_ParticleSystem;

    public override bool inProgress
    {
        // Progress is read from the particle system playing, and the component is looked up once.
        get { return (m_ParticleSystem = m_ParticleSystem ?? GetComponent<ParticleSystem>()).isPlaying; }
    }

    public override void Show(Action onShown)
    {
        gameObject.SetActive(true);
        // Random.Range with ints excludes the upper bound: amountMin 3 and amountMax 6 emit 3 to 5
        // particles.
        this.Wait(delay, () => (m_ParticleSystem = m_ParticleSystem ?? GetComponent<ParticleSystem>()).Emit(UnityEngine.Random.Range(amountMin, amountMax)));
    }

    /// <summary>
    /// Deactivates the object right away and never invokes the callback, for both Show and Hide.
    /// </summary>
    public override void Hide(Action onHidden)
    {
        gameObject.SetActive(false);
    }
}
