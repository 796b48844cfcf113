/*
 * Holds a character's chat history as plain data. Each chapter number maps to a list of parts, and
 * each part is a list of items such as messages or date separators. Callers must add a chapter,
 * then a part, before adding items, because AddNewDialogueItem always appends to the last part of
 * a chapter that already exists. CharacterModel translates a name key and passes the translated
 * name to the settings avatar lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class CharacterModel
{
    public Sprite avatarSprite
    {
        get { return SettingsManager.settings.GetCharacterAvatar(name); }
    }
    public string name;
    public CharacterModel(string nameKey)
    {
        // Prefixes the key with the CHARACTERS category name and a slash, so a key "X" becomes
        // "CHARACTERS/X" before translation.
        nameKey = typeof(ScriptLocalization.CHARACTERS).Name + '/' + nameKey;
        name = LocalizationManager.GetTermTranslation(nameKey);
    }
}

public class DialogueModel
{
    public string characterKey;
    public CharacterModel senderCharacterModel;
    public CharacterModel readerCharacterModel;
    public Dictionary<int, List<List<ADialogueItemModel>>> dialogue = new Dictionary<int, List<List<ADialogueItemModel>>>();

    public DialogueModel(string charName)
    {
        characterKey = charName;
    }

    public void AddNewDialogueItem (int chapterNumber, ADialogueItemModel dialogueItem)
    {
        // Appends to the chapter's last part. It throws KeyNotFoundException if the chapter was
        // never added, and ArgumentOutOfRangeException (index -1) if the chapter has no parts yet.
        dialogue[chapterNumber][dialogue[chapterNumber].Count - 1].Add(dialogueItem);
    }

    public void AddNewPart (int chapterNumber)
    {
        dialogue[chapterNumber].Add(new List<ADialogueItemModel>());
    }
    public void AddNewChapter(int chapterNumber)
    {
        // Dictionary.Add throws on a duplicate key, so each chapter number can be added only once.
        dialogue.Add(chapterNumber, new List<List<ADialogueItemModel>>());
    }
}

public abstract class ADialogueItemModel { }

public class BaseMessageModel : ADialogueItemModel
{
    public bool sender = false;
    public bool bot = false;
    public int chapterNum;
    public int partNum;
    public int messageNum;
    public string timestamp;
}

public class MessageModel : BaseMessageModel
{
    public string text;
}

public class MessageAudioModel : BaseMessageModel
{
    public string songName;
}

public class MessageDownloadModel : BaseMessageModel
{
    public string filename;
    public float downloadDuration;
}

public class MessageImageModel : BaseMessageModel
{
    public string imageName;
}

public class DialogueDateModel : ADialogueItemModel
{
    public string date;
}



public class LiveDialogueModel : DialogueModel
{
    /// <summary>
    /// Maps each chapter to completed-level thresholds. NotificationsManager reads index i as the
    /// threshold for part i, and a -1 entry fires at once and is marked read.
    /// </summary>
    public Dictionary<int, int[]> levelCountTriggers = new Dictionary<int, int[]>();

    public LiveDialogueModel(string charName) : base(charName) { }
}
