/*
 * Answers progress questions from level states and chapter flags stored in PlayerPrefsExt,
 * counting over the level prefabs listed in settings. A level's state is stored as an int under
 * its id and parsed into LevelStates. Chapters have separate downloaded and unlocked flags, whose
 * setters save at once and raise their event only the first time.
 */
using System;
using System.Linq;
using UnityEngine;

public static class ProgressManager
{
    static string PP_CHAPTER_UNLOCKED = "PP_CHAPTER_UNLOCKED_";
    static string PP_CHAPTER_DOWNLOADED = "PP_CHAPTER_DOWNLOADED_";

    public static Action<int> onNewChapterDownloaded = (a) => { };
    public static Action<int> onNewChapterUnlocked = (a) => { };

    public static int levelsCount {
        get { return SettingsManager.levels.GetLevelPrefabs().Length; }
    }

    public static bool IsLevelDecryptedPerfect(string lvlId)
    {
        return getLevelState(lvlId) == LevelStates.perfect;
    }

    public static bool IsLevelDecrypted(string lvlId)
    {
        // Both completed and perfect count as decrypted.
        return getLevelState(lvlId) == LevelStates.completed || getLevelState(lvlId) == LevelStates.perfect;
    }

    public static int GetChapterCompletedLevelsCount (int chapter)
    {
        // Counts this chapter's prefabs whose state is stored under the prefab name and is
        // decrypted.
        return SettingsManager.levels.GetLevelPrefabs().Where(x => x.LevelChapter == chapter && IsLevelDecrypted(x.name)).Count();
    }

    public static bool IsChapterCompleted (int chapter)
    {
        var levelCount = SettingsManager.levels.GetLevelPrefabs().Where(x => x.LevelChapter == chapter).Count();
        // A chapter with no levels counts as completed, since both counts are 0.
        return levelCount == GetChapterCompletedLevelsCount(chapter);
    }

    public static int GetLastCompletedLevelChapter (){
        // Starts at 1, so with no decrypted level the result is 1, and chapters below 1 are never
        // returned.
        int lastChapter = 1;
        var levels = SettingsManager.levels.GetLevelPrefabs();

        for (int i = 0, len = levels.Length; i < len; i++)
        {
            if(IsLevelDecrypted(levels[i].name))
            {
                int chapter = levels[i].LevelChapter;
                if(chapter > lastChapter)
                {
                    lastChapter = chapter;
                }
            }
        }
        return lastChapter;
    }

    public static void DownloadChapter(int chapter)
    {
        // The guard makes repeat calls do nothing, so the event fires once per chapter.
        if (!IsChapterDownloaded(chapter))
        {
            PlayerPrefsExt.SetInt(PP_CHAPTER_DOWNLOADED + chapter, 1);
            PlayerPrefsExt.Save();
            onNewChapterDownloaded(chapter);
        }
    }

    public static bool IsChapterDownloaded(int chapter)
    {
        return PlayerPrefsExt.HasKey(PP_CHAPTER_DOWNLOADED + chapter);
    }

    public static void UnlockChapter (int chapter)
    {
        if (!IsChapterUnlocked(chapter))
        {
            PlayerPrefsExt.SetInt(PP_CHAPTER_UNLOCKED + chapter, 1);
            PlayerPrefsExt.Save();
            onNewChapterUnlocked(chapter);
        }
    }

    public static int GetPerfectLevelsCount ()
    {
        return SettingsManager.levels.GetLevelPrefabs().Where(x => IsLevelDecryptedPerfect(x.LevelId)).Count();
    }

    public static bool IsChapterUnlocked (int chapter)
    { 
        return PlayerPrefsExt.HasKey(PP_CHAPTER_UNLOCKED + chapter);
    }

    static LevelStates getLevelState (string lvlId)
    {
        // A level with no stored state reads as none.
        if (!PlayerPrefsExt.HasKey(lvlId))
        {
            return LevelStates.none;
        }

        // Converts the stored int through its string form; Enum.Parse accepts any numeric string,
        // so a value matching no named member parses instead of throwing.
        return (LevelStates)Enum.Parse(typeof(LevelStates), PlayerPrefsExt.GetInt(lvlId).ToString());
    }
}
