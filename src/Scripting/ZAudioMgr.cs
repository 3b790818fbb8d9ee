/*
 * Plays one-shot sound effects at a given volume, through an AudioSource it adds to its own object
 * on first use.
 */
using UnityEngine;

namespace Rto
{
    public class ZAudioMgr : MonoBehaviour
    {
        private AudioSource m_audioSource;

        public void PlaySFXVolume(AudioClip p_clip, float p_volume)
        {
            if (m_audioSource == null)
            {
                m_audioSource = gameObject.AddComponent<AudioSource>();
            }

            m_audioSource.PlayOneShot(p_clip, p_volume);
        }
    }
}
