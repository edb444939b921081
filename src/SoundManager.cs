/*
 * Plays one looping background track and short interface sound effects through a single lazily
 * created object that survives scene loads, and keeps the on/off switch for each in KeyValue
 * storage. The static members forward to Instance, whose first access builds the object, adds the
 * music AudioSource and loads both switches, which default to on. Switching music starts or stops
 * the track at once. The effect switch is mirrored into NGUITools.isSoundOn.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private const string SOUND_STATE = "st_sound";
    private const string MUSIC_STATE = "st_music";

    #region unity

    AudioSource musicSource;

    #endregion
    #region logic

    bool _is_music_on = false;
    bool _is_sound_on = false;
    /// <summary>
    /// Time of the last actual play for each clip name, in seconds since startup; different clips
    /// that share a name also share one window.
    /// </summary>
    Dictionary<string, float> LastPlayed = new Dictionary<string, float>();

    bool _isMusicOn
    {
        get { return _is_music_on; }
        set
        {
            // Only a real change writes to storage and starts or stops music, so setting the
            // current value again does nothing.
            if (_is_music_on != value)
            {
                _is_music_on = value;
                KeyValue.writeInt(MUSIC_STATE, _is_music_on ? 1 : 0);
                if (_is_music_on)
                    turnOnMusic();
                else
                    turnOffMusic();
            }
        }
    }

    bool _isSoundOn
    {
        get { return _is_sound_on; }
        set
        {
            if (_is_sound_on != value)
            {
                _is_sound_on = value;
                KeyValue.writeInt(SOUND_STATE, _is_sound_on ? 1 : 0);
                NGUITools.isSoundOn = value;
            }
        }
    }

    public static bool isMusicOn
    {
        get { return Instance._isMusicOn; }
        set
        {
            Instance._isMusicOn = value;
        }
    }

    public static bool isSoundOn
    {
        get { return Instance._isSoundOn; }
        set
        {
            Instance._isSoundOn = value;
        }
    }

    void _playBackgroundMusic(AudioClip clip)
    {
        // A clip whose name matches the current one is left alone, so calling this again with the
        // same track does not restart it.
        if (musicSource.clip == null || musicSource.clip.name != clip.name)
        {
            musicSource.clip = clip;
            if (_isMusicOn)
                turnOnMusic();
        }
    }

    void _playEffect(AudioClip clip)
    {
        if (_isSoundOn)
            NGUITools.PlaySound(clip);
    }

    void _playEffectOnce(AudioClip clip, int miliseconds)
    {
        if (!_isSoundOn || !shouldPlay(clip, miliseconds))
            return;

        NGUITools.PlaySound(clip);
    }

    public static void playBackgroundMusic(AudioClip clip)
    {
        Instance._playBackgroundMusic(clip);
    }

    public static void playEffect(AudioClip clip)
    {
        Instance._playEffect(clip);
    }

    public static void playEffectOnce(AudioClip clip, int miliseconds)
    {
        Instance._playEffectOnce(clip, miliseconds);
    }

    #endregion
    #region internal

    void turnOnMusic()
    {
        if (musicSource.isPlaying)
            return;
        if (musicSource.clip == null)
            return;
        musicSource.Play();
    }

    void turnOffMusic()
    {
        musicSource.Stop();
    }

    void init()
    {
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        // The fields are set directly rather than through the setters, so loading the saved state
        // writes nothing back; a missing key reads as 1, meaning on.
        _is_music_on = KeyValue.readInt(MUSIC_STATE, 1) > 0;
        _is_sound_on = KeyValue.readInt(SOUND_STATE, 1) > 0;
        NGUITools.isSoundOn = _is_sound_on;
    }

    bool shouldPlay(AudioClip clip, int miliseconds)
    {
        string name = clip.name;
        float seconds = miliseconds * 0.001f;
        float now = Time.realtimeSinceStartup;
        // A clip never played counts as last played at 0, so with a 500 ms window a first call 0.3
        // s after startup is dropped.
        float last = 0;
        if (LastPlayed.ContainsKey(name))
            last = LastPlayed[name];

        float delta = now - last;
        // The stamp moves only when the clip plays: with 200 ms, a play at 10.0 s blocks a call at
        // 10.1 s but allows one at 10.25 s.
        if (delta > seconds)
        {
            LastPlayed[name] = now;
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion
    #region static

    public void onLaunch()
    {

    }

    static SoundManager _instance = null;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("[SoundManager]");
                _instance = go.AddComponent<SoundManager>();
                _instance.init();
                GameObject.DontDestroyOnLoad(go);
            }

            return _instance;
        }
    }

    #endregion
}
