/*
 * Shows or hides viewObject as the level loader raises its show and hide events. It unsubscribes
 * on destroy.
 */
using UnityEngine;

public class LevelView : MonoBehaviour
{
    public GameObject viewObject;
    void Awake()
    {
        LevelLoader.onShowLevel += Show;
        LevelLoader.onHideLevel += Hide;
    }

    void OnDestroy()
    {
        LevelLoader.onShowLevel -= Show;
        LevelLoader.onHideLevel -= Hide;
    }

    void Show()
    {
        viewObject.SetActive(true);
    }
    void Hide()
    {
        viewObject.SetActive(false);
    }
}
