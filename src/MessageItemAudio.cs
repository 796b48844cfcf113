/*
 * Chat item that plays a song through SoundController's shared AI track, with a play/pause button,
 * a position timer and background music switched off while it plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageItemAudio : AMessageItem
{
	public Text songNameText;

	public Text timerText;

	public Image playButtonImage;

	private AudioSource audioSource;

	private bool bgMusicWasActive;

	private bool paused;

	/// <summary>
	/// Starts paused on the shared AI track.
	/// </summary>
	public void Init(CharacterModel charModel, string _time, string songName)
	{
		base.Init(charModel, _time, AMessageItem.MessateItemAlignment.Left, false);
		this.songNameText.text = songName;
		this.audioSource = SoundController.Instance.AiTrack()._source;
		// paused is cleared first because PauseSound returns early when already paused.
		this.paused = false;
		this.PauseSound();
		this.UpdateAudioTimer();
	}

	private void Update()
	{
		if (this.audioSource.isPlaying)
		{
			this.UpdateAudioTimer();
		}
		else if (!this.paused)
		{
			this.audioSource.Play();
			this.audioSource.time = 0f;
			this.UpdateAudioTimer();
			this.PauseSound();
		}
	}

	private void UpdateAudioTimer()
	{
		// Minutes and whole seconds, e.g. 75 s shows as "1:15".
		this.timerText.text = System.TimeSpan.FromSeconds(this.audioSource.time).ToString("m\\:ss") + " / " + System.TimeSpan.FromSeconds(this.audioSource.clip.length).ToString("m\\:ss");
	}

	public void OnPlayPauseButton()
	{
		if (this.audioSource.isPlaying)
		{
			this.PauseSound();
		}
		else
		{
			this.PlaySound();
		}
	}

	private void PlaySound()
	{
		this.paused = false;
		// Whether background music was playing is read as playing starts, so it can be swapped back.
		this.bgMusicWasActive = SoundController.Instance.MusicActive();
		if (this.bgMusicWasActive)
		{
			SoundController.Instance.SwitchMusic();
		}
		this.audioSource.UnPause();
		this.playButtonImage.sprite = SettingsManager.settings.messageItemAudioPauseButton;
	}

	/// <summary>
	/// The guard ensures background music is switched back only once per pause.
	/// </summary>
	private void PauseSound()
	{
		if (this.paused)
		{
			return;
		}
		this.paused = true;
		if (this.bgMusicWasActive)
		{
			SoundController.Instance.SwitchMusic();
		}
		this.audioSource.Pause();
		this.playButtonImage.sprite = SettingsManager.settings.messageItemAudioPlayButton;
	}

	/// <summary>
	/// Hidden while playing: rewind and pause, which also switches background music back.
	/// </summary>
	private void OnDisable()
	{
		if (this.audioSource != null && this.audioSource.isPlaying)
		{
			this.audioSource.time = 0f;
			this.PauseSound();
		}
	}
}
