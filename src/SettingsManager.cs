using UnityEngine;

/// <summary>
/// Makes the scene's settings, levels and prefabs assets reachable from everywhere through statics.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    public static SettingsManager Instance;
    public static SettingsScriptableObject settings;
    public static LevelsScriptableObject levels;
    public static PrefabsHolderScriptableObject prefabsHolder;

    public SettingsScriptableObject settingsAsset;
    public LevelsScriptableObject levelsAsset;
    public PrefabsHolderScriptableObject prefabsHolderAsset;

    void Awake()
    {
        Instance = this;
        settings = settingsAsset;
        levels = levelsAsset;
        prefabsHolder = prefabsHolderAsset;
    }
}
