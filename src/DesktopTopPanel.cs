using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The desktop's top panel: chat, VFX and exit buttons, and the desktop/level mode that others
/// follow.
/// </summary>
public class DesktopTopPanel : MonoBehaviour
{
    public static Action<bool> OnVFXAction = (state) => { };
    public static Action OnChatAction = () => { };
    /// <summary>
    /// True when the desktop shows (after login and when a level is hidden), false while a level
    /// shows.
    /// </summary>
    public static Action<bool> onModeUpdate = (desktop) => { };
    public static bool VFXActive = true;

    /// <summary>
    /// The exit button calls only the first listener; the focused window puts its Close first.
    /// Delegates for the same method and target are equal, so each window has one entry.
    /// </summary>
    private static List<Action> onExitListeners = new List<Action>();

    public static void AddOnExitListener(Action listener)
    {
        if (!onExitListeners.Contains(listener))
        {
            onExitListeners.Add(listener);
        }
    }

    public static void RemoveOnExitListener(Action listener)
    {
        onExitListeners.Remove(listener);
    }

    public static void SetOnExitAsFirst(Action listener)
    {
        onExitListeners.Remove(listener);
        onExitListeners.Insert(0, listener);
    }

    void Awake()
    {
        LoginController.onLoginSuccess += OnLoginSuccess;
        LevelLoader.onShowLevel += OnShowLevel;
        LevelLoader.onHideLevel += OnHideLevel;
    }

    void OnDestroy()
    {
        LoginController.onLoginSuccess -= OnLoginSuccess;
        LevelLoader.onShowLevel -= OnShowLevel;
        LevelLoader.onHideLevel -= OnHideLevel;
    }

    private void OnLoginSuccess()
    {
        onModeUpdate(true);
    }

    private void OnShowLevel()
    {
        onModeUpdate(false);
    }

    private void OnHideLevel()
    {
        onModeUpdate(true);
    }

    public void OnChatButton()
    {
        OnChatAction();
    }

    public void OnVFXButton()
    {
        VFXActive = !VFXActive;
        LogManager.Instance.EffectsClick();
        OnVFXAction(VFXActive);
    }

    public void OnExitButton()
    {
        if (onExitListeners.Count > 0)
        {
            onExitListeners[0]();
        }
    }
}
