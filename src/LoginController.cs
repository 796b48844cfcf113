using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the login view once loading completes; logging in checks no credential.
/// </summary>
public class LoginController : MonoBehaviour
{
    public static Action onLoginSuccess = () => { };
    public static Action onLanguageViewShow = () => { };
    public static bool JamesLogedIn;

    public GameObject loginView;
    public GameObject languageView;

    void Awake()
    {
        LoadingView.onLoadingComplete += OnLoadingComplete;
    }

    void OnDestroy()
    {
        LoadingView.onLoadingComplete -= OnLoadingComplete;
        NotificationsManager.Deinit();
    }

    private void OnLoadingComplete()
    {
        loginView.SetActive(true);
    }

    public void OnLanguageButton()
    {
        languageView.SetActive(!languageView.activeSelf);
        if (languageView.activeSelf)
        {
            StartCoroutine(LanguageViewShowIE());
        }
    }

    /// <summary>
    /// The language toggles subscribe in Start, which runs on the frame after the view is first
    /// shown, so the event waits a frame.
    /// </summary>
    IEnumerator LanguageViewShowIE()
    {
        yield return null;
        onLanguageViewShow();
    }

    public void OnLoginButton()
    {
        JamesLogedIn = true;
        loginView.SetActive(false);
        languageView.SetActive(false);
        // Started before the event, so the desktop mode it raises brings the pending notification.
        NotificationsManager.Init();
        onLoginSuccess();
    }
}
