/*
 * Holds clips and settings for menu sounds, music tracks and general sounds, and plays each one on
 * an AudioSource it is given. AudioManager's Awake adds one AudioSource to its GameObject for
 * every menu sound and music entry, so each clip keeps its own source. PlaySound and PlayMusic
 * look entries up by index and play them only when the DataManager settings allow. One music track
 * is tracked as current, and PlayMusic stops it before starting another.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// SetSource must be called before SetSoundData or any playback method, since each of them uses the
/// source.
/// </summary>
public class Sound
{
    public SoundData soundData;

    AudioSource source;

    public Sound(SoundData _data)
    {
        this.soundData = _data;
    }

    public void SetSoundData(SoundData _data)
    {
        this.soundData = _data;

        this.source.clip = soundData.clip;
        this.source.loop = soundData.isLoop;
    }

    public void SetSource(AudioSource _source)
    {
        this.source = _source;
        this.source.clip = soundData.clip;
        this.source.loop = soundData.isLoop;
    }


    public void Play()
    {
        // Kills any fade left from StopSmooth so it can't mute or stop this playback, then
        // restores the volume from the data.
        source.DOKill();
        source.volume = soundData.volume;
        source.pitch = soundData.pitch;
        source.Play();
    }

    public void Stop()
    {
        this.source.Stop();
    }
    
    public void StopSmooth()
    {
        // Fades to 0 over 0.4 s and stops only then. The volume stays at 0 until the next Play
        // resets it.
        source.DOFade(0f, 0.4f).OnComplete(() =>
        {
            source.Stop();
        });
    }

    public void Pause()
    {
        this.source.Pause();
    }

    public void Resume()
    {
        this.source.UnPause();
    }

}

[System.Serializable]
public class MenuSound
{

    public MenuSoundIndex soundIndex;

    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume = 0.7f;
    [Range(0.5f, 1.5f)]
    public float pitch = 1f;


    AudioSource source;

    public void SetSource(AudioSource _source)
    {
        this.source = _source;
        this.source.clip = clip;
    }

    public void Play()
    {
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }
}

[System.Serializable]
public class Music
{

    public MusicIndex musicIndex;

    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(0.5f, 1.5f)]
    public float pitch = 1f;


    AudioSource source;

    public void SetSource(AudioSource _source)
    {
        this.source = _source;
        this.source.clip = clip;
        // Music always loops, whatever the clip.
        _source.loop = true;
    }

    public void Play()
    {
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }
}

public enum MenuSoundIndex
{
    CLICK,
    BACK,
    CHOOSE
}

public enum MusicIndex
{
    MAIN,
    PREPARE,
    VERUS,
    ARCADE
}

[System.Serializable]
public class SoundData
{
    public AudioClip clip;
    public bool isLoop;
    public float volume = 1f;
    public float pitch = 1f;
}

/// <summary>
/// Plays the menu sounds and the music, each from its own AudioSource, as the settings allow.
/// </summary>
public class AudioManager : SingletonMono<AudioManager>
{
    public MenuSound[] menuSounds;
    public Music[] musics;

    Music currentMusic;

    /// <summary>
    /// One AudioSource per entry lets sounds overlap instead of cutting each other off.
    /// </summary>
    void Awake()
    {
        foreach (MenuSound sound in menuSounds)
        {
            sound.SetSource(gameObject.AddComponent<AudioSource>());
        }
        foreach (Music music in musics)
        {
            music.SetSource(gameObject.AddComponent<AudioSource>());
        }
    }

    public void PlaySound(MenuSoundIndex index)
    {
        if (SingletonMono<DataManager>.I.isSoundOn)
        {
            // Every index played needs an entry in menuSounds. Array.Find returns null otherwise,
            // and calling Play on null throws a NullReferenceException.
            System.Array.Find(menuSounds, s => s.soundIndex == index).Play();
        }
    }

    /// <summary>
    /// Stops the music playing, then plays this one if music is on.
    /// </summary>
    public void PlayMusic(MusicIndex index)
    {
        // With music off, the old track still stops and currentMusic stays null.
        StopMusic();
        if (SingletonMono<DataManager>.I.isMusicOn)
        {
            currentMusic = System.Array.Find(musics, m => m.musicIndex == index);
            currentMusic.Play();
        }
    }

    public void StopMusic()
    {
        if (currentMusic != null)
        {
            currentMusic.Stop();
            currentMusic = null;
        }
    }
}
