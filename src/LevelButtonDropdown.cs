using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One dropdown shared by every level button; the clicked button moves it onto itself and shows it.
/// </summary>
public class LevelButtonDropdown : MonoBehaviour
{
    public Button openButton;
    public Button decryptButton;

    private Action onOpen;
    private Action onDecrypt;

    /// <summary>
    /// Open can be pressed only for a decrypted level; Decrypt always.
    /// </summary>
    public void Show(bool decrypted, PointerEventData eventData, Action onOpen, Action onDecrypt)
    {
        this.onOpen = onOpen;
        this.onDecrypt = onDecrypt;
        openButton.interactable = decrypted;
        gameObject.SetActive(true);
    }

    public void OnOpenButton()
    {
        Hide();
        onOpen();
    }

    public void OnDecryptButton()
    {
        Hide();
        onDecrypt();
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
