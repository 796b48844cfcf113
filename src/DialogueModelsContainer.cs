using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Builds the dialogue models from the text files in Resources/Dialogues. One item a line, fields
/// split by '|'; blank lines and lines starting with '#' are skipped:
///   live|KEY or archive|KEY          starts a dialogue: the live chat or the decrypted files
///   sender|KEY, reader|KEY           the two sides' character keys (sender is the contact)
///   part|CHAPTER|PART[|TRIGGER]      starts a part; a live part's trigger is the completed-levels
///                                    count of the chapter that shows it, -1 shows it at once
///   date|DATE
///   text|FROM|TIME|TEXT              FROM is sender, reader or bot (a bot line is on the sender's side);
///                                    a TEXT that is a term of I2Languages shows its translation
///   audio|FROM|TIME|SONG
///   image|FROM|TIME|IMAGE
///   download|FROM|TIME|FILE|SECONDS|CHAPTER   CHAPTER is the chapter that the download opens
/// Messages are numbered from 0 in each part, dates excepted.
/// </summary>
public static class DialogueModelsContainer
{
    private const string DIALOGUES_FOLDER = "Dialogues";

    private static Dictionary<string, LiveDialogueModel> liveDialogues;
    private static Dictionary<string, DialogueModel> dialogues;
    /// <summary>
    /// CharacterModels hold translated names, and texts may be terms, so the models are rebuilt when the
    /// language changes.
    /// </summary>
    private static string modelsLanguage;

    public static Dictionary<string, LiveDialogueModel> GetLiveDialogues()
    {
        Load();
        return liveDialogues;
    }

    public static LiveDialogueModel GetLiveDialogueModel(string characterKey)
    {
        Load();
        return liveDialogues[characterKey];
    }

    /// <summary>
    /// The archive of a character's decrypted files; null when the character has none.
    /// </summary>
    public static DialogueModel GetDialogueModel(string characterKey)
    {
        Load();
        DialogueModel dialogueModel;
        dialogues.TryGetValue(characterKey, out dialogueModel);
        return dialogueModel;
    }

    private static void Load()
    {
        if (liveDialogues != null && modelsLanguage == LocalizationManager.CurrentLanguage)
        {
            return;
        }
        modelsLanguage = LocalizationManager.CurrentLanguage;
        liveDialogues = new Dictionary<string, LiveDialogueModel>();
        dialogues = new Dictionary<string, DialogueModel>();

        foreach (TextAsset textAsset in Resources.LoadAll<TextAsset>(DIALOGUES_FOLDER))
        {
            ParseDialogue(textAsset.text);
        }
    }

    private static void ParseDialogue(string text)
    {
        DialogueModel dialogueModel = null;
        int chapter = 0;
        int part = 0;
        int messageNum = 0;

        foreach (string rawLine in text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }

            string[] fields = line.Split('|');
            switch (fields[0])
            {
                case "live":
                    LiveDialogueModel liveDialogueModel = new LiveDialogueModel(fields[1]);
                    liveDialogues.Add(fields[1], liveDialogueModel);
                    dialogueModel = liveDialogueModel;
                    break;
                case "archive":
                    dialogueModel = new DialogueModel(fields[1]);
                    dialogues.Add(fields[1], dialogueModel);
                    break;
                case "sender":
                    dialogueModel.senderCharacterModel = new CharacterModel(fields[1]);
                    break;
                case "reader":
                    dialogueModel.readerCharacterModel = new CharacterModel(fields[1]);
                    break;
                case "part":
                    chapter = int.Parse(fields[1]);
                    part = int.Parse(fields[2]);
                    messageNum = 0;
                    if (!dialogueModel.dialogue.ContainsKey(chapter))
                    {
                        dialogueModel.AddNewChapter(chapter);
                    }
                    dialogueModel.AddNewPart(chapter);
                    if (dialogueModel is LiveDialogueModel)
                    {
                        AddTrigger(dialogueModel as LiveDialogueModel, chapter, int.Parse(fields[3]));
                    }
                    break;
                case "date":
                    dialogueModel.AddNewDialogueItem(chapter, new DialogueDateModel { date = fields[1] });
                    break;
                case "text":
                    dialogueModel.AddNewDialogueItem(chapter, SetMessageFields(new MessageModel { text = LocalizationManager.GetTermTranslation(fields[3]) ?? fields[3] }, fields, chapter, part, messageNum++));
                    break;
                case "audio":
                    dialogueModel.AddNewDialogueItem(chapter, SetMessageFields(new MessageAudioModel { songName = fields[3] }, fields, chapter, part, messageNum++));
                    break;
                case "image":
                    dialogueModel.AddNewDialogueItem(chapter, SetMessageFields(new MessageImageModel { imageName = fields[3] }, fields, chapter, part, messageNum++));
                    break;
                case "download":
                    MessageDownloadModel downloadModel = new MessageDownloadModel
                    {
                        filename = fields[3],
                        downloadDuration = float.Parse(fields[4], CultureInfo.InvariantCulture)
                    };
                    SetMessageFields(downloadModel, fields, chapter, part, messageNum++);
                    // The download's chapter is the one it opens, which may be a later one.
                    downloadModel.chapterNum = int.Parse(fields[5]);
                    dialogueModel.AddNewDialogueItem(chapter, downloadModel);
                    break;
            }
        }
    }

    private static BaseMessageModel SetMessageFields(BaseMessageModel message, string[] fields, int chapter, int part, int messageNum)
    {
        message.sender = fields[1] != "reader";
        message.bot = fields[1] == "bot";
        message.timestamp = fields[2];
        message.chapterNum = chapter;
        message.partNum = part;
        message.messageNum = messageNum;
        return message;
    }

    /// <summary>
    /// Triggers are kept in part order, so the array index is the part number.
    /// </summary>
    private static void AddTrigger(LiveDialogueModel dialogueModel, int chapter, int trigger)
    {
        if (!dialogueModel.levelCountTriggers.ContainsKey(chapter))
        {
            dialogueModel.levelCountTriggers.Add(chapter, new int[0]);
        }
        dialogueModel.levelCountTriggers[chapter] = dialogueModel.levelCountTriggers[chapter].Concat(new int[] { trigger }).ToArray();
    }
}
