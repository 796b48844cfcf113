/*
 * Gives each level button a three-state sprite (locked, unlocked, perfect) and, on click, opens
 * one dropdown shared by every button. The sprite is read from ProgressManager at Start and again
 * whenever LevelController reports a finished level. A click moves the dropdown under this button
 * and passes it the decrypted flag plus the open and decrypt callbacks. Opening a decrypted level
 * tries the chat reader first and falls back to loading the level when that call returns false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelButton : Selectable, IPointerClickHandler
{
    public Text buttonText;
    public Image buttonImage;
    private string levelId;
    /// <summary>
    /// Static, so every button reuses one dropdown instance, which is reparented on each click.
    /// </summary>
    private static LevelButtonDropdown _dropdown;
    public static LevelButtonDropdown dropdown
    {
        get
        {
            // Created lazily from the prefab on first use, and recreated if the old one was
            // destroyed, because Unity's null check treats a destroyed object as null.
            if (_dropdown == null) _dropdown = Instantiate(SettingsManager.prefabsHolder.dropdownPrefab).GetComponent<LevelButtonDropdown>();
            return _dropdown;
        }
        set
        {
            _dropdown = value;
        }
    }

    public string LevelId
    {
        get
        {
            return levelId;
        }

        set
        {
            levelId = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The subscription is removed in OnDestroy so the static event never calls back into a
        // destroyed button.
        LevelController.OnLevelFinishedEvent += OnLevelFinished;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        LevelController.OnLevelFinishedEvent -= OnLevelFinished;
    }

    protected override void Start()
    {
        base.Start();
        UpdateButtonImage();
    }

    private void UpdateButtonImage()
    {
        // The locked check comes first, so the perfect sprite is only chosen for a level that is
        // already decrypted.
        if (!ProgressManager.IsLevelDecrypted(LevelId)) buttonImage.sprite = SettingsManager.settings.levelButtonLocked;
        else if (ProgressManager.IsLevelDecryptedPerfect(LevelId)) buttonImage.sprite = SettingsManager.settings.levelButtonPerfect;
        else buttonImage.sprite = SettingsManager.settings.levelButtonUnlocked;
    }

    void OnLevelFinished(string levelId, int chapter)
    {
        UpdateButtonImage();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // open dropdown
        dropdown.gameObject.SetActive(true);
        dropdown.transform.SetParent(transform);
        dropdown.transform.localPosition = Vector3.zero*1;
        dropdown.Show(ProgressManager.IsLevelDecrypted(LevelId), eventData, OnOpenButtonClick, OnDecryptButtonClick);

        // Switching the main canvas off and back on leaves it enabled after this call and makes
        // Unity refresh it with the moved dropdown.
        Canvas canvas = WindowsManager.Instance.mainCanvas;
        canvas.enabled = false;
        canvas.enabled = true;
    }

    public void OnOpenButtonClick()
    {
        if (ProgressManager.IsLevelDecrypted(LevelId))
        {
            // A false return from the reader sends the player into the level itself. The
            // achievement is set only when the reader opened.
            if (!WindowsManager.Instance.OpenChatReader(buttonText.text, LevelId, "ELISA"))
            {
                OnDecryptButtonClick();  
            }else
            {
                SteamAchievmentsManager.Instance.SetAchievment(SteamAchievmentsManager.ACHIEVMENTS.FIRST_OPEN_TEXT);
            }
        }
    }

    public void OnDecryptButtonClick()
    {
        LevelLoader.Instance.LoadLevel(LevelId);
    }
}
