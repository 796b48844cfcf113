/*
 * Chat bubble for one text message: Init sets text, colours, width and alignment, then FitToText
 * sizes the item to its text. Incoming live messages can show an animated typing placeholder
 * through SwitchTyping, which restores the real text when stopped. Non-live messages from others
 * change colour on hover, and one specific final message shows the credits once and, with Steam
 * running, sends a web request.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MessageItemText : AMessageItem, IPointerEnterHandler, IPointerExitHandler, IEventSystemHandler
{
	public Text messageText;

	public LayoutGroup textMessageContainerLayout;

	public LayoutGroup messageHLayoutGroup;

	public GameObject imageBlock;

	private const float paddingY = 30f;

	private bool isLive;

	private bool isSender;

	private string cachedText;

	private IEnumerator _typingIE;

	public void Init(string _text, string _time, CharacterModel charModel, AMessageItem.MessateItemAlignment itemAlignment, AMessageItem.MessageItemType itemType, bool live, bool sender, bool bot)
	{
		// Bot messages are attributed to a fixed character model instead of charModel.
		base.Init((!bot) ? charModel : new CharacterModel("BOB"), _time, itemAlignment, live);
		this.isLive = live;
		this.isSender = sender;
		this.messageText.text = _text;
		if (!this.isLive && !this.isSender)
		{
			this.messageText.color = new Color32(58, 58, 58, 255);
		}
		// Non-live bubbles get a fixed container width of 700.
		if (!live)
		{
			Vector2 sizeDelta = (this.textMessageContainerLayout.transform as RectTransform).sizeDelta;
			sizeDelta.x = 700f;
			(this.textMessageContainerLayout.transform as RectTransform).sizeDelta = sizeDelta;
		}
		switch (itemType)
		{
		case AMessageItem.MessageItemType.NoImage:
			this.imageBlock.SetActive(false);
			break;
		}
		// Moves the container's anchors and pivot to the top-right while keeping its anchored
		// offset, and hides the user name.
		if (itemAlignment == AMessageItem.MessateItemAlignment.Right)
		{
			RectTransform rectTransform = this.textMessageContainerLayout.transform as RectTransform;
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.anchorMin = Vector2.one;
			rectTransform.pivot = Vector2.one;
			rectTransform.anchoredPosition = anchoredPosition;
			this.textMessageContainerLayout.childAlignment = TextAnchor.UpperRight;
			this.messageHLayoutGroup.padding.right = 72;
			this.messageHLayoutGroup.childAlignment = TextAnchor.UpperRight;
			this.userName.enabled = false;
		}
		this.FitToText();
		this.messageTime.enabled = live;
		// Runs once: the PlayerPrefs key is set after the credits are shown.
		if (charModel.name.Contains(ScriptLocalization.CHARACTERS.MARIIA) && this.messageText.text.Contains(ScriptLocalization.FINAL_SJ_MSG) && !PlayerPrefsExt.HasKey("PP_CREDITS"))
		{
			if (SteamManager.Initialized)
			{
				// Started on WindowsManager, so the request keeps running if this item is
				// destroyed.
				WindowsManager.Instance.StartCoroutine(this.steamRequestIE());
			}
			WindowsManager.Instance.ShowCredits();
			PlayerPrefsExt.SetInt("PP_CREDITS", 1);
		}
	}

	/// <summary>
	/// Sends the Steam ID and a language number (0 by default, 1 to 3 for the three listed
	/// languages) and waits for the request; the response is not read.
	/// </summary>
	private IEnumerator steamRequestIE()
	{
		int lang = 0;
		if (LocalizationManager.CurrentLanguageCode == SystemLanguage.ChineseSimplified.ToString())
		{
			lang = 1;
		}
		else if (LocalizationManager.CurrentLanguageCode == SystemLanguage.Ukrainian.ToString())
		{
			lang = 2;
		}
		else if (LocalizationManager.CurrentLanguageCode == SystemLanguage.Russian.ToString())
		{
			lang = 3;
		}
		WWW steamRequest = new WWW("https://invitebot.example/sendinvite?user_id=" + SteamUser.GetSteamID() + "&lang=" + lang);
		yield return steamRequest;
	}

	/// <summary>
	/// Canvases are forced to update before and after, so preferredHeight reflects the new text.
	/// The item's height becomes the text parent's height plus 30, e.g. 120 becomes 150.
	/// </summary>
	public void FitToText()
	{
		Canvas.ForceUpdateCanvases();
		this.GetPreferredHeightForMessageLayout();
		Canvas.ForceUpdateCanvases();
		RectTransform rectTransform = base.transform as RectTransform;
		Vector2 sizeDelta = rectTransform.sizeDelta;
		sizeDelta.y = (this.messageText.transform.parent as RectTransform).sizeDelta.y + paddingY;
		rectTransform.sizeDelta = sizeDelta;
	}

	private void GetPreferredHeightForMessageLayout()
	{
		RectTransform rectTransform = this.textMessageContainerLayout.transform as RectTransform;
		Vector2 sizeDelta = rectTransform.sizeDelta;
		sizeDelta.y = this.textMessageContainerLayout.preferredHeight;
		rectTransform.sizeDelta = sizeDelta;
	}

	/// <summary>
	/// Stopping the coroutine restores the text TypingIE cached; the time is hidden while typing.
	/// </summary>
	public void SwitchTyping(bool value)
	{
		this.messageTime.enabled = !value;
		if (this._typingIE != null)
		{
			base.StopCoroutine(this._typingIE);
			this.messageText.text = this.cachedText;
		}
		if (value)
		{
			this._typingIE = this.TypingIE();
			base.StartCoroutine(this._typingIE);
		}
		this.FitToText();
	}

	/// <summary>
	/// Caches the real text first, then cycles three dot states every 0.25 s.
	/// </summary>
	private IEnumerator TypingIE()
	{
		this.cachedText = this.messageText.text;
		for (;;)
		{
			this.messageText.text = "Typing.  ";
			yield return new WaitForSeconds(0.25f);
			this.messageText.text = "Typing.. ";
			yield return new WaitForSeconds(0.25f);
			this.messageText.text = "Typing...";
			yield return new WaitForSeconds(0.25f);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (!this.isLive && !this.isSender)
		{
			// isLive is false in this branch, so index 1 is used.
			this.messageText.color = SettingsManager.settings.messageColorScheme.textColor[(!this.isLive) ? 1 : 0];
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (!this.isLive && !this.isSender)
		{
			// Back to the same grey that Init sets.
			this.messageText.color = new Color32(58, 58, 58, 255);
		}
	}
}
