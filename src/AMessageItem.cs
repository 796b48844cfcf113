/*
 * Common setup for chat message views: fills the avatar, name and time from a character model,
 * then recolours the view. Colours come from SettingsManager's message colour scheme, using index
 * 0 in live mode and 1 otherwise. The background takes the left or right colour according to
 * alignment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class AMessageItem : MonoBehaviour
{
    public enum MessateItemAlignment { Left, Right }

    public enum MessageItemType { Base, NoImage, Download }

    public Text userName;
    public Text messageTime;
    public Image userImage;

    [SerializeField]
    private MessageColorItems messageColorItems;

    /// <summary>
    /// Called by concrete message items from their own setup. userImage and userName may be left
    /// unassigned, but messageTime and messageColorItems must be assigned.
    /// </summary>
    protected void Init(CharacterModel charModel, string _time, MessateItemAlignment itemAlignment, bool live)
    {
        
        if (userImage != null)
        {
            userImage.sprite = charModel.avatarSprite;
        }

        if (userName != null)
        {
            userName.text = charModel.name;
        }
        messageTime.text = _time;

        messageColorItems.UpdateScheme(live, itemAlignment);
    }

    [Serializable]
    private class MessageColorItems
    {
        public Image userImageBg;
        public Image userImage;
        public Image bgImage;
        public Text[] texts;

        public void UpdateScheme(bool live, MessateItemAlignment alignment)
        {
            if (userImageBg != null)
            {
                userImageBg.color = SettingsManager.settings.messageColorScheme.userImageBGColor[live ? 0 : 1];
            }
            if (userImage != null)
            {
                userImage.color = SettingsManager.settings.messageColorScheme.userImageColor[live ? 0 : 1];
            }
            if (bgImage != null)
            {
                bgImage.color = (alignment == MessateItemAlignment.Left) ? SettingsManager.settings.messageColorScheme.bgLeftColor[live ? 0 : 1] : SettingsManager.settings.messageColorScheme.bgRightColor[live ? 0 : 1];
            }

            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].color = SettingsManager.settings.messageColorScheme.textColor[live ? 0 : 1];
            }
        }
    }
}
