/*
 * Shows a code entry window with one input for each dash-separated part of the expected code, and
 * runs a callback when the joined inputs match. Show must be called before any input is accepted.
 * It destroys earlier clone fields, clones the main field for each extra part and widens the
 * window. Typing two characters or pressing Tab moves focus around the fields in a loop, Enter
 * checks the code, and releasing Escape closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChapterCodeInputContent : AContent {
    public override Vector2 windowSize { get { return SettingsManager.settings.chapterCodeInputWindowSize; } }

    public InputField mainInputField;
    public RectTransform inputsHolder;

    private InputField[] additionalInputs;
    private Action onCorrectCode;
    private string correctCode;

    public void Awake()
    {
        mainInputField.onValueChanged.AddListener(OnInputValueChaned);
    }

    private void OnDestroy()
    {
        mainInputField.onValueChanged.RemoveAllListeners();
    }

    public void Show(string title, string correctCode, Action onCorrectCode)
    {
        ClearInputs();
        baseWindow.SetTitle(title);
        // For "AB-CD-EF" there are three parts, so two clones are made and correctCode becomes
        // "ABCDEF".
        string[] parts = correctCode.Split('-');
        int partsCount = parts.Length;
        this.correctCode = correctCode.Replace("-", string.Empty);

        this.onCorrectCode = onCorrectCode;
        additionalInputs = new InputField[partsCount-1];

        for (int i=0; i<partsCount-1; i++)
        {
            additionalInputs[i] = GameObject.Instantiate(mainInputField.gameObject).GetComponent<InputField>();
            // Listeners added with AddListener at runtime are not copied by Instantiate, so each
            // clone is subscribed here.
            additionalInputs[i].onValueChanged.AddListener(OnInputValueChaned);
            additionalInputs[i].transform.SetParent(inputsHolder);
            additionalInputs[i].transform.localScale = Vector3.one;
        }

        ResizeWindow();

        mainInputField.ActivateInputField();
    }

    private void ResizeWindow()
    {
        RectTransform rTransform = baseWindow.transform as RectTransform;
        var newDelta = rTransform.sizeDelta;
        // Width is 100 per field, so three fields give 300; the height is left unchanged.
        newDelta.x = ((additionalInputs.Length + 1) * 100);
        rTransform.sizeDelta = newDelta;
    }

    private void OnInputValueChaned(string newValue)
    {
        // Focus advances only when a field reaches exactly two characters.
        if (newValue.Length == 2)
        {
            MoveToNextInputField();
        }
    }

    private void ClearInputs()
    {
        if (additionalInputs != null)
        {
            for (int i = 0; i < additionalInputs.Length; i++)
            {
                DestroyImmediate(additionalInputs[i].gameObject);
            }
        }
        mainInputField.text = string.Empty;
    }

    public void Hide()
    {
        baseWindow.Close();
    }

    private void OnError()
    {
        mainInputField.ActivateInputField();
        CameraController.Instance.Error();
    }

    /// <summary>
    /// Joins the main field and then the clones in order, and compares the result with the dashless
    /// code. It does nothing before Show has set a callback.
    /// </summary>
    public void OnUnlockButton()
    {
        if (onCorrectCode != null)
        {
            string result = mainInputField.text;
            for (int i=0; i<additionalInputs.Length; i++)
            {
                result += additionalInputs[i].text;
            }
            if (correctCode.Equals(result))
            {
                SteamAchievmentsManager.Instance.SetAchievment(SteamAchievmentsManager.ACHIEVMENTS.FIRST_CHAPTER_CODE);
                onCorrectCode();
                Hide();
            } else
            {
                OnError();
            }
        }
    }

    private void MoveToNextInputField()
    {
        // Focus cycles from the main field to clone 0, clone 1 and so on, then from the last clone
        // back to the main field. With no clones, focus does not move.
        if (mainInputField.isFocused && additionalInputs.Length > 0)
        {
            additionalInputs[0].ActivateInputField();
        } else
        {
            for (int i=0; i<additionalInputs.Length; i++)
            {
                if (additionalInputs[i].isFocused)
                {
                    if (i + 1 == additionalInputs.Length)
                    {
                        mainInputField.ActivateInputField();
                        break;
                    }
                    else
                    {
                        additionalInputs[i + 1].ActivateInputField();
                        break;
                    }
                }
            }
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            MoveToNextInputField();
        }

        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            OnUnlockButton();
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Hide();
        }
    }
}
