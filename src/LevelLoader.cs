/*
 * Builds and tears down level instances from the prefabs listed in the level settings. Each level
 * is parented under this object at local identity. LoadLevel and CloseLevelApp raise the static
 * show and hide events that views listen to. Instance is set in Awake, so callers must run after
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{

    /// <summary>
    /// Starting with empty delegates lets the loader invoke them even when nothing has subscribed.
    /// </summary>
    public static Action onShowLevel = () => { };
    public static Action onHideLevel = () => { };
    public static LevelLoader Instance;
    GameObject lastLoadedLevelPrefab;

    private void Awake()
    {
        Instance = this;
        transform.position = Vector3.forward * -10;
    }

    public void LoadLevel(string levelToLoad)
    {
        // A null or empty id does nothing: no event is raised and no level is loaded.
        if (!string.IsNullOrEmpty(levelToLoad))
        {
            onShowLevel();
            GameObject levelPrefab = SettingsManager.levels.GetLevelPrefab(levelToLoad);
            CreateLevel(levelPrefab);
            CameraController.Instance.LevelLoad();
        }
    }
    public void DestroyLevel()
    {
        // DestroyImmediate removes the old level within this frame, before CreateLevel
        // instantiates the next one.
        if (LevelController.Instance != null && LevelController.Instance.gameObject != null) DestroyImmediate(LevelController.Instance.gameObject);
    }

    private GameObject CreateLevel(GameObject prefab)
    {
        DestroyLevel();
        lastLoadedLevelPrefab = prefab;
        GameObject goInstantiated = Instantiate(prefab);
        goInstantiated.transform.SetParent(transform);
        goInstantiated.transform.localScale = Vector3.one;
        goInstantiated.transform.localPosition = Vector3.zero;
        goInstantiated.transform.localRotation = Quaternion.identity;
        return goInstantiated;
    }

    public void Reload()
    {
        if (lastLoadedLevelPrefab != null)
        {
            LogManager.Instance.ReloadLevel(LevelController.Instance.LevelDisplayName);
            // Invoked by name after 0.6 seconds, so renaming ReloadAction breaks the reload. The
            // log call reads the current level's name before it is replaced.
            Invoke("ReloadAction", 0.6f);
            CameraController.Instance.LevelLoad();
        }
    }

    public void ReloadAction()
    {
        CreateLevel(lastLoadedLevelPrefab);
    }

    public void CloseLevelApp()
    {
        CameraController.Instance.Transition();
        // Runs before DestroyLevel, while LevelController.Instance still holds the level whose
        // name is logged.
        LogManager.Instance.QuitLevelClick(LevelController.Instance.LevelDisplayName);
        onHideLevel();
        DestroyLevel();
    }
}
