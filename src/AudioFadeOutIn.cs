/*
 * Ramps an AudioSourceExt's volume up from silence when Play is called, then back down to zero
 * near the end of the pitched clip, with Update interpolating each frame.
 */
using UnityEngine;

public class AudioFadeOutIn : MonoBehaviour {
    public float fadeOutDuration;
    public float fadeInDuration;

    AudioSourceExt _source;
    float _baseVolume;
    float _timer = 0;
    bool _fading;
    float _t = 0;
    float _fromVolume;
    float _toVolume;
    float _currentDuration;

    /// <summary>
    /// AudioSourceExt.Play(Action) calls this. It restarts the clip timer and begins the
    /// 0-to-baseVolume ramp, which lasts fadeOutDuration.
    /// </summary>
    public void Play(float baseVolume)
    {
        _baseVolume = baseVolume;
        _timer = 0f;
        StartFadeOut();
    }

    void StartFadeIn()
    {
        _t = 0;
        _fading = true;
        _fromVolume = _baseVolume;
        _toVolume = 0;
        _currentDuration = fadeInDuration;
    }

    void StartFadeOut()
    {
        _t = 0;
        _fading = true;
        _fromVolume = 0;
        _toVolume = _baseVolume;
        _currentDuration = fadeOutDuration;
    }

    void Awake () {
        _source = GetComponent <AudioSourceExt>();
	}
	
	void Update () {
        _timer += Time.deltaTime;
        // The ramp down to 0 starts fadeOutDuration seconds before the pitched clip ends, but it
        // lasts fadeInDuration; once it is done the source stays silent until the next Play.
        if (!_fading && !(_t == 1 && _toVolume == 0) && _timer > _source.duration - fadeOutDuration)
        {
            StartFadeIn();
        }

        if (_fading)
        {
            // _t is normalized progress: with a 0.5 s duration at 60 fps, each frame adds about
            // 0.033, so the ramp takes 30 frames.
            _t += Time.deltaTime / _currentDuration;
            if(_t > 1)
            {
                _t = 1;
            }
            _source.volume = Mathf.Lerp(_fromVolume, _toVolume, _t);
            // Clamping to exactly 1 lets this equality end the fade and lets the guard above
            // recognize a finished ramp down.
            if(_t == 1)
            {
                _fading = false;
            }
        }
	}
}
