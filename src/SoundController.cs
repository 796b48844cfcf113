using UnityEngine;

/// <summary>
/// One AudioSourceExt per sound of the game; each method plays its own.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public AudioSourceExt clockClick;
    public AudioSourceExt turnOn;
    public AudioSourceExt turnOff;
    public AudioSourceExt transition;
    public AudioSourceExt error;
    public AudioSourceExt crash;
    public AudioSourceExt smallTileClick;
    public AudioSourceExt bigTileClick;
    public AudioSourceExt keyboardEnter;
    public AudioSourceExt keyboardSpace;
    public AudioSourceExt keyboardKey;
    /// <summary>
    /// Shared by every audio message; they play and pause it themselves.
    /// </summary>
    public AudioSourceExt aiTrack;
    public AudioSourceExt music;

    void Awake()
    {
        Instance = this;
    }

    public void ClockClick()
    {
        clockClick.Play();
    }

    public void TurnOn()
    {
        turnOn.Play();
    }

    public void TurnOff()
    {
        turnOff.Play();
    }

    public void Transition()
    {
        transition.Play();
    }

    public void Error()
    {
        error.Play();
    }

    public void Crash()
    {
        crash.Play();
    }

    public void SmallTileClick()
    {
        smallTileClick.Play();
    }

    public void BigTileClick()
    {
        bigTileClick.Play();
    }

    public void KeyboardEnter()
    {
        keyboardEnter.Play();
    }

    public void KeyboardSpace()
    {
        keyboardSpace.Play();
    }

    public void KeyboardKey()
    {
        keyboardKey.Play();
    }

    public AudioSourceExt AiTrack()
    {
        return aiTrack;
    }

    /// <summary>
    /// The music counts as on while it is not muted.
    /// </summary>
    public bool MusicActive()
    {
        return !music.mute;
    }

    /// <summary>
    /// Mutes or unmutes the music, so it goes on from where it was.
    /// </summary>
    public void SwitchMusic()
    {
        music.mute = !music.mute;
    }
}
