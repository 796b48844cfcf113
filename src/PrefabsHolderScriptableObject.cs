using UnityEngine;

/// <summary>
/// Prefabs holder scriptable object.
/// Used to init prefabs for content.
/// </summary>
[CreateAssetMenu(fileName = "PrefabsHolder", menuName = "SJ_Settings/PrefabsHolder", order = 0)]
public class PrefabsHolderScriptableObject : ScriptableObject
{
    /// <summary>
    /// The window prefab.
    /// </summary>
    public GameObject baseWindowPrefab;

    [Header("Content prefabs")]
    /// <summary>
    /// The log content prefab.
    /// </summary>
    public GameObject logContentPrefab;
    /// <summary>
    /// The chat reader content prefab.
    /// </summary>
    public GameObject notLiveChatReaderContentPrefab;
    /// <summary>
    /// The live chat reader content prefab.
    /// </summary>
    public GameObject liveChatReaderContentPrefab;
    public GameObject folderContentPrefab;
    public GameObject chapterCodeInputContentPrefab;

    [Header("Button prefabs")]
    /// <summary>
    /// The level button prefab.
    /// </summary>
    public GameObject levelButtonPrefab;
    public GameObject dropdownPrefab;
    public GameObject chapterButtonPrefab;
    public GameObject dialogueButtonPrefab;

    [Header("Message item prefabs")]
    public MessageItemPrefabsContainer messageItemPrefabsContainer;

    [System.Serializable]
    public class MessageItemPrefabsContainer
    {
        public GameObject dateItemPrefab;
        public GameObject contactsTextPrefab;
        public GameObject messageItemTextPrefab;
        public GameObject messageDownloadItemPrefab;
        public GameObject messageAudioItemPrefab;
        public GameObject messageImageItemPrefab;
    }


}
