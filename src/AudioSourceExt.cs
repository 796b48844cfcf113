/*
 * Wraps the sibling AudioSource, adding random pitch on each play, a pitch-adjusted duration, and
 * a callback that Update fires once after playback stops. Play(Action) also starts an
 * AudioFadeOutIn on the same object, if one is present, using the volume recorded in Awake. While
 * the app is paused, the callback check is skipped.
 */
using UnityEngine;
using System;

public class AudioSourceExt : MonoBehaviour {

    public float maxPositiveOffset = 0f;
    public float maxNegativeOffset = 0f;
    
    /// <summary>
    /// The pitch and volume read at Awake. Random offsets are always applied to this base, so they
    /// never accumulate.
    /// </summary>
    float _basePitch;
    float _baseVolume;
    [NonSerialized]
    public AudioSource _source;
    Action _onFinish;
    bool _onFinishTriggered = false;

    bool _disabled = false;

    void Awake()
    {
        _source = GetComponent <AudioSource>();
        _basePitch = _source.pitch;
        _baseVolume = _source.volume;
    }

    public void Play()
    {
        RandomPitch();
        _source.Play();
    }

    public void Play(Action onFinish)
    {
        _onFinishTriggered = false;
        _onFinish = onFinish;
        Play();
        AudioFadeOutIn fadeInOut = GetComponent<AudioFadeOutIn>();
        if(fadeInOut != null)
        {
            fadeInOut.Play(_baseVolume);
        }
    }

    public bool mute
    {
        get
        {
            return _source.mute;
        }
        set
        {
            _source.mute = value;
        }
    }

    public float volume
    {
        get
        {
            return _source.volume;
        }
        set
        {
            _source.volume = value;
        }
    }

    public AudioClip clip
    {
        get
        {
            return _source.clip;
        }
        set
        {
            _source.clip = value;
        }
    }


    public float duration
    {
        get
        {
            // This is the real playing time: a 2 s clip at pitch 1.25 lasts 1.6 s.
            return _source.clip.length / _source.pitch;
        }
    }

    void RandomPitch()
    {
        if(maxPositiveOffset != 0 || maxNegativeOffset != 0)
        {
            // Range picks from -maxNegativeOffset to maxPositiveOffset; with base 1 and offsets
            // 0.1 and 0.2, the pitch lands between 0.9 and 1.2.
            _source.pitch = _basePitch + UnityEngine.Random.Range(-maxNegativeOffset, maxPositiveOffset);
        }
    }

    void OnApplicationPause(bool pause)
    {
        _disabled = pause;
    }

    void Update()
    {
        if (!_disabled)
        {
            if (!_source.isPlaying && !_onFinishTriggered && _onFinish != null)
            {
                _onFinishTriggered = true;
                _onFinish();
            }
        }
    }
}
