/*
 * Shows the saved log text in a window, refreshing it whenever LogManager reports an update and
 * passing the window title to LogManager's file load and close calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LogContent : AContent
{
	public Text logText;

	public ScrollRect scrollRect;

	private string[] cachedLog;

	public override Vector2 windowSize
	{
		get
		{
			return SettingsManager.settings.logWindowSize;
		}
	}

	public override string title
	{
		get
		{
			return "log";
		}
	}

	private void Awake()
	{
		this.SetLogText();
		LogManager.onSavedLogUpdate += new Action(this.SetLogText);
	}

	private void OnDestroy()
	{
		LogManager.onSavedLogUpdate -= new Action(this.SetLogText);
		LogManager.Instance.CloseFile(this.title);
	}

	/// <summary>
	/// Runs at Awake and again on every saved-log update.
	/// </summary>
	private void SetLogText()
	{
		this.logText.text = LogManager.Instance.GetLogText();
		LogManager.Instance.LoadFile(this.title);
	}
}
