using System;
using System.Collections;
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
        this.Wait(delay, () =>
        {
            (m_ParticleSystem = m_ParticleSystem ?? GetComponent<ParticleSystem>()).Emit(UnityEngine.Random.Range(amountMin, amountMax));
            StartCoroutine(WaitStopped(onShown));
        });
    }

    // Calls back once the particles stop playing, so a group that waits on inProgress completes.
    private IEnumerator WaitStopped(Action onShown)
    {
        while (inProgress)
            yield return null;
        onShown.InvokeSafe();
    }

    /// <summary>
    /// Deactivates the object right away and never invokes the callback; in a PresenterParallel the
    /// other presenters' callbacks complete the hide.
    /// </summary>
    public override void Hide(Action onHidden)
    {
        gameObject.SetActive(false);
    }
}
