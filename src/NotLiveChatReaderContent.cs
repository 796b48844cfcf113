using UnityEngine;

/// <summary>
/// Shows one archived part of a character's dialogue: the chat of a decrypted file.
/// </summary>
public class NotLiveChatReaderContent : AChatReaderContent
{
    public override Vector2 windowSize { get { return SettingsManager.settings.chatReaderWindowSize; } }

    /// <summary>
    /// Returns false and closes the window when the character's archive has no such part.
    /// </summary>
    public bool ShowMessages(string title, string characterKey, int chapter, int part)
    {
        DialogueModel dialogueModel = DialogueModelsContainer.GetDialogueModel(characterKey);
        if (dialogueModel == null || !dialogueModel.dialogue.ContainsKey(chapter) || part >= dialogueModel.dialogue[chapter].Count)
        {
            baseWindow.Close();
            return false;
        }

        baseWindow.SetTitle(title);
        LogManager.Instance.LoadFile(title);
        ClearMessagesHolder();
        InstantiateDialogueItems(dialogueModel.dialogue[chapter][part], dialogueModel);
        ScrollToTop();
        return true;
    }
}
