/*
 * Drives a live chat window: it builds one contact button per character whose notification has
 * fired, works out from level progress which dialogue parts are already shown and which still wait
 * in a per-contact queue, and plays that queue out over time. ShowMessages(string) is the entry
 * point; it runs Init once (until a new notification resets it), renders the stored items, then
 * starts TypingMessageIE, which dequeues pending messages, fakes incoming typing, lets the player
 * type outgoing lines and runs file downloads that open chapters. Dictionaries keyed by character
 * key carry state between these steps, and closing the window flushes what is still queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LiveChatReaderContent : AChatReaderContent
{
	/// <summary>
	/// One queued message with the chapter and part it came from, so reading it can be reported
	/// back for that part.
	/// </summary>
	private class PendingMessageModel
	{
		public int chapter;

		public int part;

		public ADialogueItemModel messageModel;
	}

	/// <summary>
	/// UI state of one contact button; its two colours are swapped when it is selected.
	/// </summary>
	private class ContactUserModel
	{
		public Image image;

		public Text text;

		public Color whiteColor;

		public Color blackColor;

		private bool isSelected;

		public IEnumerator BlinkIE;

		/// <summary>
		/// Selected shows black text on a white image, unselected the reverse.
		/// </summary>
		public bool highlighted
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
				this.text.color = ((!value) ? this.whiteColor : this.blackColor);
				this.image.color = ((!value) ? this.blackColor : this.whiteColor);
			}
		}

		public string CharName
		{
			set
			{
				this.text.text = value;
			}
		}
	}

	/// <summary>
	/// Holds a chapter to open after a download message, so the chapter still opens if playback is
	/// cut short by switching contact or closing the window.
	/// </summary>
	private class PendingChapterOpen
	{
		public delegate void ChapterOpenDelegate(int chapter);

		public PendingChapterOpen.ChapterOpenDelegate chapterOpenDelegate;

		public int chapter;

		public MessageItemDownload messageItemDownload;

		/// <summary>
		/// Runs the delegate first, then finishes the download animation at once; with no delegate
		/// set it does nothing.
		/// </summary>
		public void Execute()
		{
			if (this.chapterOpenDelegate != null)
			{
				this.chapterOpenDelegate(this.chapter);
				if (this.messageItemDownload != null)
				{
					this.messageItemDownload.ForceDownloadComplete();
				}
			}
		}
	}

	public RectTransform contactsHolder;

	public Image inactiveImage;

	public Text outMessageText;

	public Color contactWhiteColor;

	public Color contactBlackColor;

	/// <summary>
	/// At most one pending open is held; creating a new one replaces it.
	/// </summary>
	private LiveChatReaderContent.PendingChapterOpen pendingChapterOpen;

	/// <summary>
	/// Messages per contact not yet played; entries exist only for contacts created in SetContacts.
	/// </summary>
	private Dictionary<string, Queue<LiveChatReaderContent.PendingMessageModel>> pendingMessages = new Dictionary<string, Queue<LiveChatReaderContent.PendingMessageModel>>();

	private Dictionary<string, LiveChatReaderContent.ContactUserModel> contactUsers = new Dictionary<string, LiveChatReaderContent.ContactUserModel>();

	/// <summary>
	/// Items already shown per contact; TypingMessageIE appends each message it plays, so a later
	/// ShowMessages renders it statically.
	/// </summary>
	private Dictionary<string, List<ADialogueItemModel>> dialogueItems = new Dictionary<string, List<ADialogueItemModel>>();

	private Dictionary<string, LiveDialogueModel> dialogueModels = new Dictionary<string, LiveDialogueModel>();

	/// <summary>
	/// False until Init runs; OnNotificationTrigger clears it so the next show rebuilds everything.
	/// </summary>
	private bool inited;

	private string lastShowMessagesCharName;

	private IEnumerator _typingMessageIE;

	private bool sendMessageButtonPressTrigger;

	public override Vector2 windowSize
	{
		get
		{
			return SettingsManager.settings.liveChatWindowSize;
		}
	}

	public override string title
	{
		get
		{
			return "chat.e";
		}
	}

	private void Awake()
	{
		NotificationsManager.onNotificationTrigger += new Action(this.OnNotificationTrigger);
		DesktopTopPanel.onModeUpdate += new Action<bool>(this.OnDesktopModeUpdate);
	}

	private void OnDestroy()
	{
		// Removing with a new delegate of the same method works because delegates compare by
		// target and method.
		NotificationsManager.onNotificationTrigger -= new Action(this.OnNotificationTrigger);
		DesktopTopPanel.onModeUpdate -= new Action<bool>(this.OnDesktopModeUpdate);
	}

	/// <summary>
	/// Leaving desktop mode closes the chat window.
	/// </summary>
	private void OnDesktopModeUpdate(bool desktop)
	{
		if (!desktop)
		{
			this.baseWindow.Close();
		}
	}

	private void OnNotificationTrigger()
	{
		// Forces a full rebuild so the new notification's contact and messages appear, then
		// re-shows the current contact.
		this.inited = false;
		this.ShowMessages(this.lastShowMessagesCharName);
	}

	/// <summary>
	/// SetContacts must run before CreateMessageItems: it creates the per-contact queues that
	/// CreateMessageItems fills and the blink check reads.
	/// </summary>
	private void Init()
	{
		if (this.inited)
		{
			return;
		}
		this.inited = true;
		LogManager.Instance.LoadChat();
		this.SetContacts();
		this.dialogueItems.Clear();
		this.dialogueModels.Clear();
		foreach (KeyValuePair<string, LiveChatReaderContent.ContactUserModel> contact in this.contactUsers)
		{
			this.CreateMessageItems(contact.Key);
			// Contacts left with queued messages blink until they are opened.
			this.UpdateContactTextBlink(contact.Key, this.pendingMessages[contact.Key].Count > 0);
		}
		this.outMessageText.color = SettingsManager.settings.lightColor;
	}

	public void ShowMessages(string characterName)
	{
		this.lastShowMessagesCharName = characterName;
		this.Init();
		NotificationsManager.SetNotificationSeenFromCharacter(characterName);
		LogManager.Instance.LoadChatContact(characterName);
		// Finishes any download left running from the previously shown contact before the holder
		// is cleared.
		this.ExecutePendingChapterOpen();
		this.ClearMessagesHolder();
		this.UpdateContactTextBlink(characterName, false);
		this.ClearContactsHighlights();
		this.contactUsers[characterName].highlighted = true;
		// Items stay in dialogueItems, so re-showing a contact redraws everything it has already
		// played.
		this.InstantiateDialogueItems(this.dialogueItems[characterName], this.dialogueModels[characterName]);
		this.ScrollToBottom();
		this.SwitchInactiveImage(true);
		// Stops any earlier playback and starts playing this contact's queue.
		this.StartTypingMessage(characterName);
	}

	/// <summary>
	/// Add throws on a key already present, which is why Init clears both dictionaries first. With
	/// no trigger list for the last completed chapter, the contact keeps an empty item list,
	/// earlier chapters included.
	/// </summary>
	private void CreateMessageItems(string chatacterKey)
	{
		this.dialogueModels.Add(chatacterKey, DialogueModelsContainer.GetLiveDialogueModel(chatacterKey));
		this.dialogueItems.Add(chatacterKey, new List<ADialogueItemModel>());
		int lastCompletedLevelChapter = ProgressManager.GetLastCompletedLevelChapter();
		if (!this.dialogueModels[chatacterKey].levelCountTriggers.Keys.Contains(lastCompletedLevelChapter))
		{
			return;
		}
		this.SetMessageItemsForLiveChat(chatacterKey, this.dialogueModels[chatacterKey], this.dialogueItems[chatacterKey], lastCompletedLevelChapter);
	}

	private void ClearContactsHighlights()
	{
		foreach (KeyValuePair<string, LiveChatReaderContent.ContactUserModel> contact in this.contactUsers)
		{
			contact.Value.highlighted = false;
		}
	}

	/// <summary>
	/// Opens a default contact: MARIIA when triggered and unseen, otherwise the first triggered
	/// dialogue; with none triggered it does nothing.
	/// </summary>
	public void ShowMessages()
	{
		IEnumerable<KeyValuePair<string, LiveDialogueModel>> triggeredDialogues = from x in DialogueModelsContainer.GetLiveDialogues()
		where NotificationsManager.NotificationTriggeredFromCharacter(x.Key)
		select x;
		foreach (KeyValuePair<string, LiveDialogueModel> dialogue in triggeredDialogues)
		{
			if (dialogue.Key == "MARIIA" && !NotificationsManager.NotificationSeenFromCharacter("MARIIA"))
			{
				this.ShowMessages("MARIIA");
				return;
			}
		}
		if (triggeredDialogues.Count<KeyValuePair<string, LiveDialogueModel>>() > 0)
		{
			this.ShowMessages(triggeredDialogues.First<KeyValuePair<string, LiveDialogueModel>>().Key);
		}
	}

	/// <summary>
	/// levelCountTriggers[chapter][part] is the completed-level count needed to unlock that part.
	/// Earlier chapters are shown whole, later ones not at all; in the current chapter parts are
	/// walked until one is locked or unread. Example: triggers [0,2,5] with 3 levels done: part 0
	/// is shown whole because 3 reaches part 1's trigger 2; part 1 is below 5, so unless read it
	/// goes to the notification path and the walk stops.
	/// </summary>
	private void SetMessageItemsForLiveChat(string characterName, LiveDialogueModel dialogueModel, List<ADialogueItemModel> items, int lastCompletedLevelChapter)
	{
		foreach (KeyValuePair<int, List<List<ADialogueItemModel>>> chapter in dialogueModel.dialogue)
		{
			int chapterCompletedLevelsCount = ProgressManager.GetChapterCompletedLevelsCount(lastCompletedLevelChapter);
			int partIndex = 0;
			foreach (List<ADialogueItemModel> part in chapter.Value)
			{
				if (chapter.Key < lastCompletedLevelChapter)
				{
					this.SetAllPartMessagesToItems(items, part);
				}
				else if (chapter.Key == lastCompletedLevelChapter)
				{
					// The last part has no next trigger, so only the read check decides whether it
					// is shown whole.
					if (chapter.Value.Count - 1 == partIndex)
					{
						if (chapterCompletedLevelsCount < dialogueModel.levelCountTriggers[lastCompletedLevelChapter][partIndex])
						{
							return;
						}
						if (NotificationsManager.WasMessageTrigerredAndRead(characterName, chapter.Key, partIndex))
						{
							this.SetAllPartMessagesToItems(items, part);
							return;
						}
						this.SetPartMessagesToItemsFromNotification(characterName, items, chapter, partIndex, part);
						return;
					}
					else
					{
						if (chapterCompletedLevelsCount < dialogueModel.levelCountTriggers[lastCompletedLevelChapter][partIndex])
						{
							return;
						}
						// A part whose next part is already unlocked counts as passed and is shown
						// whole.
						if (chapterCompletedLevelsCount >= dialogueModel.levelCountTriggers[lastCompletedLevelChapter][partIndex + 1])
						{
							this.SetAllPartMessagesToItems(items, part);
						}
						else if (NotificationsManager.WasMessageTrigerredAndRead(characterName, chapter.Key, partIndex))
						{
							this.SetAllPartMessagesToItems(items, part);
						}
						else
						{
							this.SetPartMessagesToItemsFromNotification(characterName, items, chapter, partIndex, part);
							return;
						}
					}
				}
				partIndex++;
			}
		}
	}

	/// <summary>
	/// Splits a newly unlocked part between shown items and the queue. With an empty queue, each
	/// BaseMessageModel item is queued and nothing is added to items; otherwise items already in
	/// the queue (compared with Equals) are skipped and the rest are shown.
	/// </summary>
	private void SetPartMessagesToItemsFromNotification(string characterName, List<ADialogueItemModel> items, KeyValuePair<int, List<List<ADialogueItemModel>>> chapter, int partIndex, List<ADialogueItemModel> part)
	{
		bool queueWasEmpty = this.pendingMessages[characterName].Count == 0;
		// For a contact not on screen, the part's first item is queued so the contact blinks as
		// unread; an empty queue gets the whole part below, first item included.
		if (!queueWasEmpty && !this.lastShowMessagesCharName.Equals(characterName))
		{
			this.pendingMessages[characterName].Enqueue(new LiveChatReaderContent.PendingMessageModel
			{
				chapter = chapter.Key,
				part = partIndex,
				messageModel = part[0]
			});
		}
		for (int i = 0; i < part.Count; i++)
		{
			bool alreadyPending = false;
			if (!queueWasEmpty)
			{
				using (Queue<LiveChatReaderContent.PendingMessageModel>.Enumerator enumerator = this.pendingMessages[characterName].GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						LiveChatReaderContent.PendingMessageModel pending = enumerator.Current;
						if (pending.messageModel.Equals(part[i]))
						{
							alreadyPending = true;
							break;
						}
					}
				}
			}
			if (alreadyPending || queueWasEmpty)
			{
				if (queueWasEmpty && part[i] is BaseMessageModel)
				{
					this.pendingMessages[characterName].Enqueue(new LiveChatReaderContent.PendingMessageModel
					{
						chapter = chapter.Key,
						part = partIndex,
						messageModel = part[i]
					});
				}
			}
			else
			{
				items.Add(part[i]);
			}
		}
	}

	/// <summary>
	/// Stops any running blink and resets the colour before optionally starting a new one, so a
	/// contact has at most one blink coroutine.
	/// </summary>
	private void UpdateContactTextBlink(string charName, bool blink)
	{
		if (this.contactUsers[charName].BlinkIE != null)
		{
			base.StopCoroutine(this.contactUsers[charName].BlinkIE);
			this.contactUsers[charName].BlinkIE = null;
			this.contactUsers[charName].text.color = this.contactWhiteColor;
		}
		if (blink)
		{
			this.contactUsers[charName].BlinkIE = this.ContactBlink(charName);
			base.StartCoroutine(this.contactUsers[charName].BlinkIE);
		}
	}

	private IEnumerator ContactBlink(string charName)
	{
		bool trigger = false;
		// A colour 30% of the way from black toward white; the text alternates between it and
		// white every 0.5 s.
		Color midColor = Color.Lerp(this.contactBlackColor, this.contactWhiteColor, 0.3f);
		for (;;)
		{
			trigger = !trigger;
			this.contactUsers[charName].text.color = ((!trigger) ? this.contactWhiteColor : midColor);
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void SetAllPartMessagesToItems(List<ADialogueItemModel> items, List<ADialogueItemModel> part)
	{
		foreach (ADialogueItemModel item in part)
		{
			items.Add(item);
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so with it childCount would not drop and this
	/// loop would never end.
	/// </summary>
	private void ClearContactsHolder()
	{
		while (this.contactsHolder.childCount > 0)
		{
			UnityEngine.Object.DestroyImmediate(this.contactsHolder.GetChild(0).gameObject);
		}
	}

	/// <summary>
	/// Creates a button and an empty queue only for characters whose notification has fired; other
	/// characters get no entries in contactUsers or pendingMessages.
	/// </summary>
	private void SetContacts()
	{
		this.contactUsers.Clear();
		this.pendingMessages.Clear();
		this.ClearContactsHolder();
		using (Dictionary<string, LiveDialogueModel>.Enumerator enumerator = DialogueModelsContainer.GetLiveDialogues().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				// dialogue is declared inside the loop, so each click handler captures its own
				// key.
				KeyValuePair<string, LiveDialogueModel> dialogue = enumerator.Current;
				if (NotificationsManager.NotificationTriggeredFromCharacter(dialogue.Key))
				{
					GameObject contactObject = UnityEngine.Object.Instantiate<GameObject>(this.contactsTextPrefab);
					Text contactText = contactObject.GetComponentInChildren<Text>();
					contactObject.transform.SetParent(this.contactsHolder);
					contactObject.transform.localScale = Vector3.one;
					contactObject.transform.localPosition = Vector3.zero;
					this.contactUsers.Add(dialogue.Key, new LiveChatReaderContent.ContactUserModel
					{
						image = contactObject.GetComponent<Image>(),
						text = contactText,
						CharName = dialogue.Value.senderCharacterModel.name,
						blackColor = this.contactBlackColor,
						whiteColor = this.contactWhiteColor
					});
					Button button = contactObject.GetComponent<Button>();
					button.onClick.RemoveAllListeners();
					// Clicking the already selected contact is ignored, so its playback is not
					// restarted.
					button.onClick.AddListener(delegate
					{
						if (this.contactUsers[dialogue.Key].highlighted)
						{
							return;
						}
						this.ShowMessages(dialogue.Key);
					});
					this.pendingMessages.Add(dialogue.Key, new Queue<LiveChatReaderContent.PendingMessageModel>());
				}
			}
		}
	}

	/// <summary>
	/// Only one typing coroutine runs; switching contact stops the previous one mid-message.
	/// </summary>
	private void StartTypingMessage(string charName)
	{
		this.outMessageText.text = string.Empty;
		if (this._typingMessageIE != null)
		{
			base.StopCoroutine(this._typingMessageIE);
		}
		this._typingMessageIE = this.TypingMessageIE(this.dialogueModels[charName]);
		base.StartCoroutine(this._typingMessageIE);
	}

	/// <summary>
	/// Plays the queue in order. Each message is added to the shown items and reported read as soon
	/// as it is dequeued, so it is not replayed after an interruption. Incoming text shows a typing
	/// indicator, outgoing text is typed into the input field, and downloads open a chapter when
	/// done.
	/// </summary>
	private IEnumerator TypingMessageIE(LiveDialogueModel dialogueModel)
	{
		while (this.pendingMessages[dialogueModel.characterKey].Count > 0)
		{
			LiveChatReaderContent.PendingMessageModel nextMessage = this.pendingMessages[dialogueModel.characterKey].Dequeue();
			this.dialogueItems[dialogueModel.characterKey].Add(nextMessage.messageModel);
			NotificationsManager.ReadMessageTrigger(dialogueModel.characterKey, nextMessage.chapter, nextMessage.part);
			if (nextMessage.messageModel is MessageModel)
			{
				MessageModel messageModel = nextMessage.messageModel as MessageModel;
				if (messageModel.sender)
				{
					MessageItemText messageItem = this.InstantiateDialogueItem(dialogueModel, messageModel) as MessageItemText;
					messageItem.SwitchTyping(true);
					this.ScrollToBottom();
					bool isDemo = false;
					if (!isDemo || !(dialogueModel.characterKey == "ELISA"))
					{
						// Typing lasts 0.03 s per character, e.g. 100 characters take 3 s.
						yield return new WaitForSeconds((float)messageModel.text.Length * 0.03f);
					}
					messageItem.SwitchTyping(false);
					LogManager.Instance.MessageReceived(dialogueModel.characterKey);
					this.ScrollToBottom();
				}
				else
				{
					this.SwitchInactiveImage(false);
					yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
					string messageToType = string.Empty;
					// Reset so a press from an earlier message does not skip this one.
					this.sendMessageButtonPressTrigger = false;
					string text = messageModel.text;
					int index = 0;
					while (index < text.Length)
					{
						char mChar = text[index];
						// Pressing send stops the typing early; the posted item is still built
						// from the whole model, not from the typed prefix.
						if (this.sendMessageButtonPressTrigger)
						{
							break;
						}
						messageToType += mChar;
						this.outMessageText.text = messageToType;
						if (mChar == '\n')
						{
							SoundController.Instance.KeyboardEnter();
							yield return new WaitForSeconds(0.2f);
						}
						else if (mChar == ' ')
						{
							SoundController.Instance.KeyboardSpace();
						}
						else
						{
							SoundController.Instance.KeyboardKey();
						}
						// Each character takes 0.1 to 0.2 s, plus 0.2 s extra after a newline.
						yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.2f));
						index++;
					}
					bool switchCarret = true;
					// Blinks a block caret every 0.5 s until send is pressed, checking the flag
					// every frame so the press is picked up at once.
					while (!this.sendMessageButtonPressTrigger)
					{
						switchCarret = !switchCarret;
						this.outMessageText.text = messageToType + ((!switchCarret) ? string.Empty : "█");
						float timer = 0f;
						while (!this.sendMessageButtonPressTrigger && timer < 0.5f)
						{
							timer += Time.deltaTime;
							yield return null;
						}
						yield return null;
					}
					LogManager.Instance.SendMessage(dialogueModel.characterKey);
					this.outMessageText.text = string.Empty;
					this.InstantiateDialogueItem(dialogueModel, messageModel);
					this.SwitchInactiveImage(true);
					this.ScrollToBottom();
					yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
				}
			}
			else if (nextMessage.messageModel is MessageDownloadModel)
			{
				MessageDownloadModel downloadModel = nextMessage.messageModel as MessageDownloadModel;
				MessageItemDownload downloadItem = this.InstantiateDialogueItem(dialogueModel, downloadModel) as MessageItemDownload;
				// Registered before waiting so a contact switch or window close can still open the
				// chapter.
				this.CreatePendingChapterOpen(downloadModel.chapterNum, downloadItem);
				this.ScrollToBottom();
				// The returned time matches the progress coroutine's total wait, so the chapter
				// opens when the bar fills.
				float downloadDuration = downloadItem.StartDownload(dialogueModel.characterKey);
				yield return new WaitForSeconds(downloadDuration);
				this.ExecutePendingChapterOpen();
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
			}
			yield return null;
		}
	}

	private void ExecutePendingChapterOpen()
	{
		if (this.pendingChapterOpen != null)
		{
			this.pendingChapterOpen.Execute();
			this.pendingChapterOpen = null;
		}
	}

	private void CreatePendingChapterOpen(int chapterNum, MessageItemDownload downloadItem)
	{
		this.pendingChapterOpen = new LiveChatReaderContent.PendingChapterOpen
		{
			chapterOpenDelegate = new LiveChatReaderContent.PendingChapterOpen.ChapterOpenDelegate(ProgressManager.DownloadChapter),
			chapter = chapterNum,
			messageItemDownload = downloadItem
		};
	}

	/// <summary>
	/// Hooked to the send button; TypingMessageIE polls this flag.
	/// </summary>
	public void OnSendMessageButtonPress()
	{
		this.sendMessageButtonPressTrigger = true;
	}

	/// <summary>
	/// Stops playback, then marks every still-queued message read and opens the chapter of any
	/// queued download, so closing skips ahead without losing progress.
	/// </summary>
	internal override void OnBaseWindowClose()
	{
		base.OnBaseWindowClose();
		base.StopAllCoroutines();
		foreach (KeyValuePair<string, Queue<LiveChatReaderContent.PendingMessageModel>> characterQueue in this.pendingMessages)
		{
			foreach (LiveChatReaderContent.PendingMessageModel pending in characterQueue.Value)
			{
				NotificationsManager.ReadMessageTrigger(characterQueue.Key, pending.chapter, pending.part);
				if (pending.messageModel is MessageDownloadModel)
				{
					ProgressManager.DownloadChapter((pending.messageModel as MessageDownloadModel).chapterNum);
				}
			}
		}
		this.ExecutePendingChapterOpen();
	}

	/// <summary>
	/// Enabled while no outgoing message is being typed.
	/// </summary>
	private void SwitchInactiveImage(bool value)
	{
		this.inactiveImage.enabled = value;
	}
}
