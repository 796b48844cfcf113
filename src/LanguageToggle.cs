/*
 * Unity toggle for one language: each time the login controller shows its language view, the
 * toggle switches on if its language is the current one, swaps the light and dark settings colors
 * between background and text, and raises onLanguageSelect when on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
public class LanguageToggle : Toggle
{
    public UnityEngine.UI.Graphic background;
    public UnityEngine.UI.Graphic text;
    public SystemLanguage language;
    public LanguageToggleEvent onLanguageSelect = new LanguageToggleEvent();
    protected override void Start()
    {
        base.Start();
        onValueChanged.AddListener(UpdateColors);
        LoginController.onLanguageViewShow += OnLanguageView;
    }
    protected override void OnDestroy()
    {
        onValueChanged.RemoveListener(UpdateColors);
        // The event is static, so without this unsubscribe it would keep calling this destroyed
        // toggle.
        LoginController.onLanguageViewShow -= OnLanguageView;
    }
    private void OnLanguageView() {
        // Compares enum names, e.g. SystemLanguage.English matches "English".
        isOn = LanguageManager.currentLanguage.Equals(language.ToString());
        // Called directly because assigning an unchanged isOn would not refresh the colors.
        UpdateColors(isOn);
    }
    void UpdateColors(bool isOn)
    {
        // Before a settings instance exists, colors stay as they are and no selection is raised.
        if (SettingsManager.Instance == null) { return; }
        background.color = isOn ? SettingsManager.settings.lightColor : SettingsManager.settings.darkColor;
        text.color = isOn ? SettingsManager.settings.darkColor : SettingsManager.settings.lightColor;
        if (isOn)
        {
            onLanguageSelect.Invoke(language);
        }
    }
    [Serializable]
    public class LanguageToggleEvent : UnityEvent<SystemLanguage>
    {
    }
}
