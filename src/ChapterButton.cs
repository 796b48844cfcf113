/*
 * Shows a chapter button as locked or unlocked, and updates it when the progress manager reports
 * that its chapter was unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterButton : MonoBehaviour {

    public Image image;
    public int chapter;

    void Awake () {
        // The sprite shows the chapter's state from the start, then follows unlock events.
        UpdateSprite();
        ProgressManager.onNewChapterUnlocked += OnChapterUnlocked;
    }

    void UpdateSprite() {
        image.sprite = ProgressManager.IsChapterUnlocked(chapter) ? SettingsManager.settings.chapterButtonUnlocked : SettingsManager.settings.chapterButtonLocked;
    }

    void OnChapterUnlocked(int chapter) {
        if (this.chapter == chapter) {
            UpdateSprite();
        }
    }

    /// <summary>
    /// Unsubscribing keeps the static event from calling a destroyed button.
    /// </summary>
    void OnDestroy() {
        ProgressManager.onNewChapterUnlocked -= OnChapterUnlocked;
    }
}
