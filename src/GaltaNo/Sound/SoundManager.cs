/*
 * Plays sound effects and one looping ambient track from clips registered under string keys. A
 * static constructor runs on first use and builds one ambient AudioSource and a pool of five
 * effect sources on an object kept across scene loads. It then restores the saved volumes. Each
 * effect takes the first idle pooled source, and volumes are written to storage only when
 * SaveVolumes is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GaltaNo.Sound
{
    public static class SoundManager
    {
        private const string KEY_VOLUME_AMBIENT = "SoundManager.volumeAmbient";
        private const string KEY_VOLUME_SOUNDS = "SoundManager.volumeSounds";
        /// <summary>
        /// Size of the effect pool, and so the most effects that can play at once.
        /// </summary>
        private const int MAX_SOUNDS = 5;
        private static float m_VolumeSounds = 1.0f;

        private static readonly Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();

        private static readonly AudioSource m_AudioSourceAmbient;

        private static readonly AudioSource[] m_AudioSources;

        private static readonly GameObject mainGameObject;

        static SoundManager()
        {
            // The sources go on the main camera when there is one, so the camera object is made
            // persistent as well; otherwise a dedicated object is created.
            if (Camera.main != null)
            {
                mainGameObject = Camera.main.gameObject;
                Object.DontDestroyOnLoad(mainGameObject);
            }
            else
            {
                mainGameObject = new GameObject("SoundManager");
                // Like the main camera above, the created object is kept across loads, so the
                // sources outlive every scene.
                Object.DontDestroyOnLoad(mainGameObject);
            }

            // An AudioSource already on the camera is reused for ambient sound instead of adding a
            // second one.
            m_AudioSourceAmbient = mainGameObject.GetComponent<AudioSource>();
            if (m_AudioSourceAmbient == null)
            {
                m_AudioSourceAmbient = mainGameObject.AddComponent<AudioSource>();
            }

            m_AudioSources = new AudioSource[MAX_SOUNDS];
            for (int i = 0; i < m_AudioSources.Length; i++)
            {
                AudioSource audioSource = mainGameObject.AddComponent<AudioSource>();
                audioSource.volume = m_VolumeSounds;
                m_AudioSources[i] = audioSource;
            }

            // Volumes are restored last because both setters write to sources that must already
            // exist; a missing key yields full volume, 1.0.
            volumeAmbient = DataStorage.GetFloat(KEY_VOLUME_AMBIENT, 1.0f);
            volumeSounds = DataStorage.GetFloat(KEY_VOLUME_SOUNDS, 1.0f);
        }

        public static float volumeAmbient
        {
            get { return m_AudioSourceAmbient.volume; }
            set { m_AudioSourceAmbient.volume = value; }
        }

        public static float volumeSounds
        {
            get { return m_VolumeSounds; }
            // Setting the effect volume pushes the value to every pooled source, including the
            // ones that are playing.
            set
            {
                m_VolumeSounds = value;
                for (int i = 0; i < m_AudioSources.Length; i++)
                {
                    m_AudioSources[i].volume = m_VolumeSounds;
                }
            }
        }

        public static void AddSound(string key, AudioClip audioClip, bool replace = false)
        {
            // The first clip registered under a key wins. Adding the same key again without
            // replace is silently ignored, so several SoundHandler instances with one id register
            // it only once.
            if (!m_Clips.ContainsKey(key))
            {
                m_Clips.Add(key, audioClip);
                return;
            }

            if (replace)
            {
                m_Clips[key] = audioClip;
                return;
            }
        }

        public static void PlayAmbient(string key)
        {
            AudioClip clip;

            // Unknown keys are ignored without a warning, unlike in PlaySound.
            if (!m_Clips.TryGetValue(key, out clip))
            {
                return;
            }

            // Asking for the track that is already playing leaves it running instead of restarting
            // it from the beginning.
            if (clip == m_AudioSourceAmbient.clip && m_AudioSourceAmbient.isPlaying)
            {
                return;
            }

            m_AudioSourceAmbient.Stop();
            m_AudioSourceAmbient.clip = clip;
            m_AudioSourceAmbient.loop = true;
            m_AudioSourceAmbient.Play();
        }

        public static void PlaySound(string key, bool loop)
        {
            AudioClip clip;

            if (!m_Clips.TryGetValue(key, out clip))
            {
                Debug.LogWarning("Sound(" + key + ") not found");
                return;
            }

            // Only an idle source is used. When all five are busy, for example with five
            // overlapping effects, a sixth request is dropped with no message.
            for (int i = 0; i < m_AudioSources.Length; i++)
            {
                AudioSource audioSource = m_AudioSources[i];
                if (audioSource.isPlaying)
                {
                    continue;
                }

                if (loop)
                {
                    // A looping sound keeps its source busy until StopSound, which leaves fewer
                    // sources for other effects.
                    audioSource.Stop();
                    audioSource.clip = clip;
                    audioSource.loop = true;
                    audioSource.Play();
                }
                else
                {
                    // The clip is also assigned for one-shots so that StopSound can find the
                    // source by its clip.
                    audioSource.clip = clip;
                    audioSource.PlayOneShot(clip);
                }

                break;
            }
        }

        public static void StopSound(string key)
        {
            AudioClip clip;

            if (!m_Clips.TryGetValue(key, out clip))
            {
                Debug.LogWarning("Sound(" + key + ") not found");
                return;
            }

            // Sources are matched by their assigned clip, which stays set after playback ends. So
            // the first source holding that clip is stopped even if it is idle, and only that one;
            // other copies keep playing.
            for (int i = 0; i < m_AudioSources.Length; i++)
            {
                AudioSource audioSource = m_AudioSources[i];

                if (audioSource.clip != clip)
                {
                    continue;
                }

                audioSource.Stop();
                return;
            }

            Debug.LogWarning("No sound(" + key + ") to stop");
        }

        public static void Pause()
        {
            m_AudioSourceAmbient.Pause();
            for (int i = 0; i < m_AudioSources.Length; i++)
            {
                m_AudioSources[i].Pause();
            }
        }

        public static void Resume()
        {
            // The null checks let Resume run after the sources' object has been destroyed, since
            // Unity's equality reports such objects as null.
            if (m_AudioSourceAmbient != null)
            {
                m_AudioSourceAmbient.UnPause();
            }

            for (int i = 0; i < m_AudioSources.Length; i++)
            {
                if (m_AudioSources[i] == null)
                {
                    continue;
                }

                m_AudioSources[i].UnPause();
            }
        }

        /// <summary>
        /// Writes both current volumes and saves, so the next static initialization restores them.
        /// </summary>
        public static void SaveVolumes()
        {
            DataStorage.SetFloat(KEY_VOLUME_AMBIENT, volumeAmbient);
            DataStorage.SetFloat(KEY_VOLUME_SOUNDS, volumeSounds);
            DataStorage.Save();
        }
    }
}
