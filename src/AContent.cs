/*
 * Base for components shown inside a BaseWindow; it supplies a default window size and title that
 * subclasses override.
 */
using UnityEngine;

public abstract class AContent : MonoBehaviour {
    [HideInInspector]
    public BaseWindow baseWindow;
    public virtual Vector2 windowSize { get { return SettingsManager.settings.baseWindowSize; } }
    public virtual string title { get { return "<empty>"; } }

    internal virtual void OnBaseWindowClose() {
    }
}
