using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Game settings: window sizes, colours, sprites and chapter codes.
/// </summary>
[CreateAssetMenu(fileName = "Settings", menuName = "SJ_Settings/Settings")]
public class SettingsScriptableObject : ScriptableObject
{
    [Header("Window sizes")]
    public Vector2 baseWindowSize = new Vector2(600, 400);
    public Vector2 logWindowSize = new Vector2(700, 450);
    public Vector2 folderWindowSize = new Vector2(500, 350);
    public Vector2 chapterCodeInputWindowSize = new Vector2(300, 160);
    public Vector2 chatReaderWindowSize = new Vector2(800, 600);
    public Vector2 liveChatWindowSize = new Vector2(900, 600);

    [Header("Colors")]
    public Color lightColor = new Color32(226, 226, 214, 255);
    public Color darkColor = new Color32(24, 24, 24, 255);
    public Color grayColor = new Color32(110, 110, 110, 255);
    public MessageColorScheme messageColorScheme = new MessageColorScheme();

    [Header("Buttons")]
    public Sprite chapterButtonLocked;
    public Sprite chapterButtonUnlocked;
    public Sprite levelButtonLocked;
    public Sprite levelButtonUnlocked;
    public Sprite levelButtonPerfect;
    public Sprite messageItemAudioPlayButton;
    public Sprite messageItemAudioPauseButton;

    [Header("Tiles")]
    public Sprite squareEmpty;
    public Sprite squareFull;
    public Sprite predefinedSquare;
    public Sprite chainIcon;

    [Header("Sticks")]
    public Sprite baseStick;
    public Sprite stickState1;
    public Sprite stickState2;

    [Header("Characters")]
    public CharacterAvatar[] characterAvatars = new CharacterAvatar[]
    {
        new CharacterAvatar { key = "BOB" },
        new CharacterAvatar { key = "ELISA" },
        new CharacterAvatar { key = "KEVIN" },
        new CharacterAvatar { key = "MARIIA" },
        new CharacterAvatar { key = "THOMAS" }
    };

    /// <summary>
    /// One code a chapter, chapter 1 first; each dashed part is two characters, one input box each.
    /// Chapter 1's code is told in the chat, chapter 2's joins the keys that chapter 1's levels log.
    /// </summary>
    [Header("Chapters")]
    public string[] chapterPasswords = new string[] { "EL-19-SA", "7F-3A-C9" };

    public string GetChapterFolderName(int chapter)
    {
        return "chapter_" + chapter;
    }

    /// <summary>
    /// name is the translated character name, as CharacterModel holds it; null when no avatar matches.
    /// </summary>
    public Sprite GetCharacterAvatar(string name)
    {
        for (int i = 0; i < characterAvatars.Length; i++)
        {
            if (ScriptLocalization.Get("CHARACTERS/" + characterAvatars[i].key) == name)
            {
                return characterAvatars[i].avatar;
            }
        }
        return null;
    }

    [Serializable]
    public class CharacterAvatar
    {
        public string key;
        public Sprite avatar;
    }

    /// <summary>
    /// Every array holds two colours: index 0 for live messages, 1 for past ones.
    /// </summary>
    [Serializable]
    public class MessageColorScheme
    {
        public Color[] userImageBGColor = new Color[] { new Color32(226, 226, 214, 255), new Color32(58, 58, 58, 255) };
        public Color[] userImageColor = new Color[] { new Color32(24, 24, 24, 255), new Color32(226, 226, 214, 255) };
        public Color[] bgLeftColor = new Color[] { new Color32(226, 226, 214, 255), new Color32(24, 24, 24, 255) };
        public Color[] bgRightColor = new Color[] { new Color32(58, 58, 58, 255), new Color32(40, 40, 40, 255) };
        public Color[] textColor = new Color[] { new Color32(24, 24, 24, 255), new Color32(226, 226, 214, 255) };
    }
}
