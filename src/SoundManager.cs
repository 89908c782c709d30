/*
 * Scene-wide sound player, found lazily with FindObjectOfType and cached. Its own AudioSource
 * plays the one-shot effects: each effect method stops the current clip and swaps in its own, so
 * only the latest effect is heard. The Run and knockout sources carry looping sounds that start
 * and stop independently. On Start it plays a countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {
    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }

            return _instance;
        }
    }


    AudioSource SoundSource;
    public AudioClip tik;
    public AudioClip StartClip;
    public AudioClip jump;
    public AudioClip[] attack;
    public AudioClip[] heavyAttack;
    public AudioClip take;
    public AudioClip throwLight;
    public AudioClip throwHeavy;
    public AudioClip hitThrowLight;
    public AudioClip hitThrowHeavy;
    public AudioClip startKnockout;
    public AudioClip stopKnockout;
    public AudioClip death;
    public AudioClip[] laughClips;

    public AudioSource Run;
    public AudioSource knockout;

    void Start () {
        SoundSource = GetComponent<AudioSource>();
        StartCoroutine(CountdownSound());
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Three ticks play one second apart, at 0, 1 and 2 s, and the start clip plays at 3 s.
    /// </summary>
    IEnumerator CountdownSound()
    {
        SoundSource.clip = tik;
        for (int i = 0; i < 3; i++)
        {
            SoundSource.Play();
            yield return new WaitForSeconds(1);
        }

        SoundSource.clip = StartClip;
        SoundSource.Play();
    }

    public void StartRun()
    {
        // Safe to call every frame: the loop starts only when it is not already playing, so it
        // never restarts.
        if (!Run.isPlaying)
            Run.Play();
    }

    public void StopRun()
    {
        if (Run.isPlaying)
            Run.Stop();
    }

    public void Jump()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = jump;
        SoundSource.Play();
    }

    public void Attack()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        // Random.Range with ints excludes the upper bound, so any element of attack can be picked.
        SoundSource.clip = attack[UnityEngine.Random.Range(0, attack.Length)];
        SoundSource.Play();
    }

    public void HeavyAttack()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = heavyAttack[UnityEngine.Random.Range(0, heavyAttack.Length)];
        SoundSource.Play();
    }

    public void Take()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = take;
        SoundSource.Play();
    }

    public void ThrowLight()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = throwLight;
        SoundSource.Play();
    }

    public void ThrowHeavy()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = throwHeavy;
        SoundSource.Play();
    }

    public void HitThrowLight()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = hitThrowLight;
        SoundSource.Play();
    }

    public void HitThrowHeavy()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = hitThrowHeavy;
        SoundSource.Play();
    }

    public void StartKnockout()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = startKnockout;
        SoundSource.Play();

        knockout.Play();
    }

    public void StopKnockout()
    {
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = stopKnockout;
        SoundSource.Play();

        knockout.Stop();
    }

    /// <summary>
    /// Death stops both loops as well as the current effect.
    /// </summary>
    public void Death()
    {
        Run.Stop();
        knockout.Stop();
        if (SoundSource.isPlaying)
            SoundSource.Stop();

        SoundSource.clip = death;
        SoundSource.Play();
    }

    /// <summary>
    /// Plays a random laugh on the caller's AudioSource rather than the shared one, replacing any
    /// clip already playing there.
    /// </summary>
    public void Laugh(AudioSource source)
    {
        if (source.isPlaying)
            source.Stop();

        source.clip = laughClips[UnityEngine.Random.Range(0, laughClips.Length)];
        source.Play();
    }
}
