using UnityEngine;
using UnityEngine.UI;

public class ChapterButton : MonoBehaviour {

    public Image image;
    public int chapter;

    void Awake () {
        // Sprite updates only on unlock events, so the start state relies on how the scene is set
        // up.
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

    void OnDestroy() {
        ProgressManager.onNewChapterUnlocked -= OnChapterUnlocked;
    }
}
