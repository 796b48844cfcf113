/*
 * Builds the scrolling message list of a chat reader window from dialogue item models. Each model
 * becomes a prefab instance chosen by its runtime type. The instance is parented under
 * messagesHolder and initialised with either the sender's or the reader's character data. When
 * this instance is a LiveChatReaderContent, message times come from a clock stamp saved in
 * PlayerPrefsExt the first time each message is shown. Subclasses fill the holder, then call
 * ScrollToTop or ScrollToBottom, which size the holder to its layout's preferred height before
 * moving the scroll position.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;


public abstract class AChatReaderContent : AContent {
    public RectTransform messagesHolder;
    public LayoutGroup messagesHolderLayout;

    public ScrollRect scrollRect;

    public override string title { get { return "ChatReader"; } }

    protected GameObject messageDownloadItemPrefab
    {
        get
        {
            return SettingsManager.prefabsHolder.messageItemPrefabsContainer.messageDownloadItemPrefab;
        }
    }

    protected GameObject messageAudioItemPrefab
    {
        get
        {
            return SettingsManager.prefabsHolder.messageItemPrefabsContainer.messageAudioItemPrefab;
        }
    }

    protected GameObject messageImageItemPrefab
    {
        get
        {
            return SettingsManager.prefabsHolder.messageItemPrefabsContainer.messageImageItemPrefab;
        }
    }

    protected GameObject messageItemTextPrefab
    {
        get
        {
            return SettingsManager.prefabsHolder.messageItemPrefabsContainer.messageItemTextPrefab;
        }
    }

    protected GameObject dateItemPrefab
    {
        get
        {
            return SettingsManager.prefabsHolder.messageItemPrefabsContainer.dateItemPrefab;
        }
    }

    protected GameObject contactsTextPrefab
    {
        get
        {
            return SettingsManager.prefabsHolder.messageItemPrefabsContainer.contactsTextPrefab;
        }
    }

    /// <summary>
    /// Items are created in list order, so the holder shows them in model order; the returned
    /// components are discarded.
    /// </summary>
    protected void InstantiateDialogueItems(List<ADialogueItemModel> items, DialogueModel dialogueModel)
    {
        foreach (var item in items)
        {
            InstantiateDialogueItem(dialogueModel, item);
        }
    }

    /// <summary>
    /// The item's type is tested in a fixed sequence and only the first matching branch runs. If
    /// nothing matches, nothing is created and null is returned. For date items the returned
    /// component is the Text inside the date prefab rather than a message item script.
    /// </summary>
    protected Component InstantiateDialogueItem(DialogueModel dialogueModel, ADialogueItemModel item)
    {
        Component component = null;
        bool live = this is LiveChatReaderContent; ;

        if (item is MessageModel)
        {
            MessageModel message = item as MessageModel;
            var messageItem = GameObject.Instantiate(messageItemTextPrefab).GetComponent<MessageItemText>();
            component = messageItem;
            PutInHolder(messageItem.transform);

            AMessageItem.MessageItemType type = AMessageItem.MessageItemType.Base;

            if (!message.sender)
            {
                type = AMessageItem.MessageItemType.NoImage;
            }

            // MessateItemAlignment has Left at 0 and Right at 1, so sender messages go to the left
            // and reader messages to the right.
            messageItem.Init(message.text,
                (live ? getLiveMessageTimeStamp(dialogueModel.characterKey, message) : message.timestamp),
                message.sender ? dialogueModel.senderCharacterModel : dialogueModel.readerCharacterModel,
                (AMessageItem.MessateItemAlignment)(message.sender ? 0 : 1),
                type,
                live,
                message.sender, message.bot);
        }
        else if (item is DialogueDateModel)
        {
            var dateItemGameObject = GameObject.Instantiate(dateItemPrefab);
            var dateText = dateItemGameObject.GetComponentInChildren<Text>();
            component = dateText;
            PutInHolder(dateItemGameObject.transform);
            // Trailing spaces and tabs are removed one character at a time, so "Monday \t" becomes
            // "Monday". An empty or all-blank date ends as an empty string.
            string d = (item as DialogueDateModel).date;
            while (d.Length > 0 && (d[d.Length-1] == ' ' || d[d.Length-1] == '\t')) d = d.Remove(d.Length - 1, 1);
            dateText.text = d;
        }
        else if (item is MessageDownloadModel)
        {
            MessageDownloadModel downloadMessage = item as MessageDownloadModel;
            var messageItem = GameObject.Instantiate(messageDownloadItemPrefab).GetComponent<MessageItemDownload>();
            component = messageItem;
            PutInHolder(messageItem.transform);
            messageItem.Init(downloadMessage.sender ? dialogueModel.senderCharacterModel : dialogueModel.readerCharacterModel,
                (live ? getLiveMessageTimeStamp(dialogueModel.characterKey, downloadMessage) : downloadMessage.timestamp),
                downloadMessage.filename,
                downloadMessage.downloadDuration);
        }
        else if (item is MessageAudioModel)
        {
            MessageAudioModel audioMessage = item as MessageAudioModel;
            var messageItem = GameObject.Instantiate(messageAudioItemPrefab).GetComponent<MessageItemAudio>();
            component = messageItem;
            PutInHolder(messageItem.transform);

            messageItem.Init(audioMessage.sender ? dialogueModel.senderCharacterModel : dialogueModel.readerCharacterModel,
                (live ? getLiveMessageTimeStamp(dialogueModel.characterKey, audioMessage) : audioMessage.timestamp),
                audioMessage.songName);
        }
        else if (item is MessageImageModel)
        {
            MessageImageModel imageMessage = item as MessageImageModel;
            var messageItem = GameObject.Instantiate(messageImageItemPrefab).GetComponent<MessageItemImage>();
            component = messageItem;
            PutInHolder(messageItem.transform);

            messageItem.Init(imageMessage.sender ? dialogueModel.senderCharacterModel : dialogueModel.readerCharacterModel,
                (live ? getLiveMessageTimeStamp(dialogueModel.characterKey, imageMessage) : imageMessage.timestamp),
                 imageMessage.imageName);
        }

        return component;
    }



    /// <summary>
    /// The first call for a key stores the current local time as HH:mm, for example "21:07". Every
    /// later call returns that stored string, so a live message keeps the time it was first shown.
    /// </summary>
    protected string getLiveMessageTimeStamp(string charName, BaseMessageModel message)
    {
        string timestamp = string.Empty;
        string ppKey = getTimestampPPKey(charName, message);
        if (PlayerPrefsExt.HasKey(ppKey)) return PlayerPrefsExt.GetString(ppKey);

        timestamp = DateTime.Now.ToString("HH:mm");
        PlayerPrefsExt.SetString(ppKey, timestamp);

        return timestamp;
    }

    private string getTimestampPPKey(string charName, BaseMessageModel message)
    {
        // For charName "x" with chapter 1, part 2 and message 5 the key is "TS_x_1_2_5". Messages
        // that share all four values share one stored time.
        return string.Format("TS_{0}_{1}_{2}_{3}", charName, message.chapterNum, message.partNum, message.messageNum);
    }

    /// <summary>
    /// SetParent keeps the world position by default, so local scale and position are reset to
    /// place the item in the holder's own space before layout arranges it.
    /// </summary>
    private void PutInHolder(Transform _transform)
    {
        _transform.SetParent(messagesHolder);
        _transform.localScale = Vector3.one;
        _transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// DestroyImmediate removes the child at once, so childCount shrinks on each pass. A deferred
    /// Destroy would leave the count unchanged, and the loop would not end.
    /// </summary>
    protected void ClearMessagesHolder()
    {
        while (messagesHolder.childCount > 0)
        {
            DestroyImmediate(messagesHolder.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// The layout is rebuilt first so that preferredHeight counts the new children. Then the holder
    /// is resized, the scroll is set to 1 (the top), and the layout is rebuilt again after the
    /// scroll rect rebuild.
    /// </summary>
    protected void ScrollToTop()
    {
        ForceRebuildMessageHolderLayout();
        SetMessageHolderPreferredHeight();
        scrollRect.verticalNormalizedPosition = 1f;
        scrollRect.Rebuild(CanvasUpdate.PreRender);
        ForceRebuildMessageHolderLayout();
    }

    /// <summary>
    /// Same sequence as ScrollToTop, but with normalized position 0, which is the bottom.
    /// </summary>
    protected void ScrollToBottom()
    {
        ForceRebuildMessageHolderLayout();
        SetMessageHolderPreferredHeight();
        scrollRect.verticalNormalizedPosition = 0f;
        scrollRect.Rebuild(CanvasUpdate.PreRender);
        ForceRebuildMessageHolderLayout();
    }

    protected void ForceRebuildMessageHolderLayout()
    {
        Canvas.ForceUpdateCanvases();
        LayoutRebuilder.ForceRebuildLayoutImmediate(messagesHolder.transform as RectTransform);
    }

    protected void SetMessageHolderPreferredHeight()
    {
        RectTransform rt = messagesHolder.transform as RectTransform;
        Vector2 newSize = rt.sizeDelta;
        newSize.y = messagesHolderLayout.preferredHeight;
        rt.sizeDelta = newSize;
    }
}
