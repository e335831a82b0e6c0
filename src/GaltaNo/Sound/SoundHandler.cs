/*
 * Base for components that own one sound. Awake loads an AudioClip from Resources under the id a
 * subclass supplies and registers it with SoundManager. Handle then plays it once without looping.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GaltaNo.Sound
{
    public abstract class SoundHandler : MonoBehaviour
    {
        protected abstract string soundID { get; }

        protected void Handle()
        {
            SoundManager.PlaySound(soundID, false);
        }

        private void Awake()
        {
            AudioClip audioClip = Resources.Load<AudioClip>(soundID);
            if (audioClip == null)
            {
                Debug.LogError("Sound(" + soundID + ") not found in Resources");
                return;
            }
            SoundManager.AddSound(soundID, audioClip);
        }
    }
}
