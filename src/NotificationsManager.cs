/*
 * Decides when a live chat character gets a new message, based on how many levels of a chapter are
 * done, and stores each trigger in PlayerPrefsExt. Init checks chapters 1 to 5 and subscribes to
 * level completion and desktop mode changes. A check may set a pending flag, but the notification
 * itself (log lines and onNotificationTrigger) fires only when desktop mode is entered, and checks
 * return early while one is pending. Each character has an "MT_" key meaning unseen (1) or seen
 * (0); each chapter part has a trigger key and a read key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NotificationsManager
{
    public static Action onNotificationTrigger = () => { };

    private static bool notificationPending = false;

    public static void Init()
    {
        InitTriggersCheck();

        DesktopTopPanel.onModeUpdate += OnDesktopModeUpdate;
        LevelController.OnLevelFinishedEvent += OnLevelFinished;
    }

    public static void Deinit()
    {
        DesktopTopPanel.onModeUpdate -= OnDesktopModeUpdate;
        LevelController.OnLevelFinishedEvent -= OnLevelFinished;
    }

    private static void OnDesktopModeUpdate(bool desktop)
    {
        if (desktop && notificationPending)
        {
            notificationPending = false;
            LogManager.Instance.ChatNotificationAppeared();
            onNotificationTrigger();
        }
    }

    public static void InitTriggersCheck()
    {
        for (int i = 1; i <= 5; i++)
        {
            CheckForTriggers(i);
        }
    }

    private static void OnLevelFinished(string lvlId, int chapter)
    {
        CheckForTriggers(chapter);
    }

    private static void CheckForTriggers(int chapter)
    {
        // Only one notification is pending at a time; new triggers wait until the desktop shows
        // the current one.
        if(notificationPending)
        {
            return;
        }

        int completedLevels = ProgressManager.GetChapterCompletedLevelsCount(chapter);

        foreach (KeyValuePair<string, LiveDialogueModel> dialogue in DialogueModelsContainer.GetLiveDialogues())
        {
            if (dialogue.Value.levelCountTriggers.ContainsKey(chapter))
            {
                int[] triggers = dialogue.Value.levelCountTriggers[chapter];
                // Walks parts from last to first and triggers every part whose threshold is met
                // and that is not both triggered and read. For example, thresholds {0, 3, 6} with
                // 4 levels done trigger parts 1 and 0 in the same pass.
                for (int i = triggers.Length - 1; i >= 0; i--)
                {
                    if (completedLevels >= triggers[i] && !WasMessageTrigerredAndRead(dialogue.Key, chapter, i))
                    {
                        TriggerMessage(dialogue.Key, chapter, i);

                        // A threshold of -1 is always met; marking it read at once stops it from
                        // firing again on later checks.
                        if (triggers[i] == -1) 
                        {
                            ReadMessageTrigger(dialogue.Key, chapter, i);
                        }
                    }
                }
            }
        }
    }

    private static void TriggerMessage (string characterName, int chapter, int part)
    {
        // Sets the character flag to 1 (unseen), overriding any earlier 0 from
        // SetNotificationSeenFromCharacter.
        PlayerPrefsExt.SetInt("MT_" + characterName, 1);
        notificationPending = true;
        PlayerPrefsExt.SetInt(getTriggerKey(characterName, chapter, part), 1);
    }

    public static bool WasMessageTrigerredAndRead (string characterName, int chapter, int part)
    {
        // Needs both keys, so a part that was triggered but not read is triggered again on the
        // next check.
        return PlayerPrefsExt.HasKey(getTriggerKey(characterName, chapter, part)) && PlayerPrefsExt.HasKey(getTriggerReadKey(characterName, chapter, part));
    }

    public static void ReadMessageTrigger(string characterName, int chapter, int part)
    {
        PlayerPrefsExt.SetInt(getTriggerReadKey(characterName, chapter, part), 1);
    }

    static string getTriggerKey(string characterName, int chapter, int part)
    {
        // For example, character "A", chapter 2, part 1 gives "MT_A_2_1".
        return string.Format("MT_{0}_{1}_{2}", characterName, chapter, part);
    }

    static string getTriggerReadKey(string characterName, int chapter, int part)
    {
        return getTriggerKey(characterName, chapter, part) + "_Read";
    }

    public static bool NotificationTriggeredFromCharacter (string characterName)
    {
        return PlayerPrefsExt.HasKey("MT_" + characterName);
    }

    public static bool NotificationSeenFromCharacter (string characterName)
    {
        // 0 means seen; 1, written by TriggerMessage, means not yet seen.
        return PlayerPrefsExt.HasKey("MT_" + characterName) && PlayerPrefsExt.GetInt("MT_" + characterName) == 0;
    }

    public static void SetNotificationSeenFromCharacter (string characterName)
    {
        PlayerPrefsExt.SetInt("MT_" + characterName, 0);
    }

}
