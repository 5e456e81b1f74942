/*
 * Plays its clip at start and then again and again, each replay 1 or 2 seconds after the last with
 * the defaults, since integer Random.Range excludes its maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class RandomSFX : MonoBehaviour {

    AudioSource audioSource;

    [SerializeField]
    AudioClip audioClip;

    [SerializeField]
    int minRange = 1;

    [SerializeField]
    int maxRange = 3;

    IEnumerator DelaySFX()
    {
        yield return new WaitForSeconds(Random.Range(minRange, maxRange));

        PlaySFXRandomly();
    }

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = audioClip;
        PlaySFXRandomly();
    }

	public void PlaySFXRandomly () {
        audioSource.Play();
        // The wait runs from this start, not from the clip's end.
        StartCoroutine(DelaySFX());
	}

}
