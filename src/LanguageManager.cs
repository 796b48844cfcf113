using I2.Loc;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// A SystemLanguage name, such as "English", like LocalizationManager's languages.
    /// </summary>
    public static string currentLanguage = LocalizationManager.CurrentLanguage;

    /// <summary>
    /// Wired to each LanguageToggle's onLanguageSelect.
    /// </summary>
    public void OnLanguageSelect(SystemLanguage language)
    {
        currentLanguage = language.ToString();
        LocalizationManager.CurrentLanguage = currentLanguage;
    }
}
