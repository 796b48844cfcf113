using Steamworks;
using UnityEngine;

public class SteamAchievmentsManager : MonoBehaviour
{
    /// <summary>
    /// Names must match the achievement ids set up in Steam.
    /// </summary>
    public enum ACHIEVMENTS
    {
        FIRST_OPEN_TEXT,
        FIRST_CHAPTER_CODE
    }

    public static SteamAchievmentsManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void SetAchievment(ACHIEVMENTS achievment)
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(achievment.ToString());
            SteamUserStats.StoreStats();
        }
    }
}
