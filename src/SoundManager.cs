/*
 * Finds the first non-null clip in m_Clips whose name matches exactly and plays it once on this
 * object's AudioSource; no match only logs a warning.
 */
using UnityEngine;

/// <summary>
/// Plays named sound effects on its AudioSource.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioClip[] m_Clips = new AudioClip[0];

    public void PlayMainSFX(string name)
    {
        foreach (var clip in m_Clips)
        {
            if (clip != null && clip.name == name)
            {
                GetComponent<AudioSource>().PlayOneShot(clip);
                return;
            }
        }
        Debug.LogWarning($"No sound effect named {name}", this);
    }
}
