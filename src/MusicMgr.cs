/*
 * Plays looped background music on one AudioSource on its own BKMusic object, made on first use
 * and reused, so a later call only swaps the clip. Each sound gets a new AudioSource added to the
 * manager's object and kept in soundList. Volumes are stored, applied to the sources now present,
 * and given to sources made later. StopAllSounds stops and removes every sound source and empties
 * the list; the music source is only ever stopped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the background music looped on the "BKMusic" object, and each sound on a source of its own.
/// </summary>
public class MusicMgr : SingletonMono<MusicMgr>
{
    private AudioSource bkMusic;
    private float bkMusicValue = 1;

    private List<AudioSource> soundList = new List<AudioSource>();
    private float soundValue = 1;

    public void PlayBKMusic(string name)
    {
        if (bkMusic == null)
        {
            bkMusic = new GameObject("BKMusic").AddComponent<AudioSource>();
        }
        bkMusic.clip = Resources.Load<AudioClip>(name);
        bkMusic.loop = true;
        bkMusic.volume = bkMusicValue;
        bkMusic.Play();
    }

    public void StopBKMusic()
    {
        if (bkMusic != null)
            bkMusic.Stop();
    }

    public void ChangeBKMusicVolume(float v)
    {
        bkMusicValue = v;
        if (bkMusic != null)
            bkMusic.volume = v;
    }

    public void PlaySound(string name)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(name);
        source.volume = soundValue;
        source.Play();
        // Sources pile up with each call until StopAllSounds.
        soundList.Add(source);
    }

    public void ChangeSoundVolume(float v)
    {
        soundValue = v;
        foreach (AudioSource source in soundList)
            source.volume = v;
    }

    public void StopAllSounds()
    {
        foreach (AudioSource source in soundList)
        {
            source.Stop();
            Destroy(source);
        }
        soundList.Clear();
    }
}
