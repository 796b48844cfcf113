using System;
using UnityEngine;

/// <summary>
/// Sits on each level prefab. The prefab's name "x_C_P" is the level id, with chapter C and part P.
/// </summary>
public class LevelController : MonoBehaviour
{
    public static LevelController Instance;
    public static Action<string, int> OnLevelFinishedEvent = (levelId, chapter) => { };

    public string displayName;
    public string decryptionKey;

    [HideInInspector]
    public bool finished;

    /// <summary>
    /// Set by the blocks on an overshoot or a second click; the level then ends completed, not
    /// perfect.
    /// </summary>
    public bool ErrorTriggered { get; set; }

    /// <summary>
    /// The name without "(Clone)", so a loaded level and its prefab give the same id.
    /// </summary>
    public string LevelId
    {
        get
        {
            return name.Replace("(Clone)", string.Empty);
        }
    }

    public int LevelChapter
    {
        get
        {
            return int.Parse(LevelId.Split('_')[1]);
        }
    }

    public string LevelDisplayName
    {
        get
        {
            return displayName;
        }
    }

    void Awake()
    {
        Instance = this;
        LogManager.Instance.LoadLevel(LevelDisplayName);
    }

    /// <summary>
    /// The level is won when every numbered block counts exactly its number.
    /// </summary>
    public void CheckWin()
    {
        if (finished)
        {
            return;
        }

        foreach (var block in Block.levelBlocks)
        {
            if (block.withNumber && block.CurrentNumber != block.Number)
            {
                return;
            }
        }

        finished = true;
        foreach (var block in Block.levelBlocks)
        {
            block.Close();
        }

        // A stored state is only ever raised, so replaying a perfect level with an error keeps it
        // perfect.
        LevelStates state = ErrorTriggered ? LevelStates.completed : LevelStates.perfect;
        if (!PlayerPrefsExt.HasKey(LevelId) || PlayerPrefsExt.GetInt(LevelId) < (int)state)
        {
            PlayerPrefsExt.SetInt(LevelId, (int)state);
            PlayerPrefsExt.Save();
        }

        LogManager.Instance.LevelCompleted(LevelDisplayName, decryptionKey);
        OnLevelFinishedEvent(LevelId, LevelChapter);
    }
}
