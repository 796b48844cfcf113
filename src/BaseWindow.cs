/*
 * A window frame for desktop-style UI: SetContent parents a content object into the frame,
 * stretches it to fill, and links it back. A static focus event lets focusing one window dim all
 * others to 0.8 alpha. The focused window moves to the top and registers its Close first with the
 * top panel. Close notifies the content, reports folder, chat or file closing to the log manager,
 * destroys the object and informs the windows manager.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseWindow : MonoBehaviour, IPointerDownHandler
{
    //container for content
    public RectTransform contentRectTransform;
    public Text titleText;
    public CanvasGroup canvasGroup;
    public bool wasDestroyed = false;

    private AContent m_content;

    protected void Awake()
    {
        // Each instance subscribes to the static event, so every open window hears each focus;
        // OnDestroy must unsubscribe, or destroyed windows would stay in the delegate.
        onWindowFocus += OnWindowFocus;
    }

    private void OnWindowFocus(BaseWindow window)
    {
        if (!window.Equals(this))
            canvasGroup.alpha = 0.8f;
        else
            canvasGroup.alpha = 1f;
    }

    protected void OnDestroy()
    {
        onWindowFocus -= OnWindowFocus;
    }

    public AContent SetContent(AContent content)
    {
        RectTransform contentRectTransform = (RectTransform) content.transform;
        contentRectTransform.SetParent(this.contentRectTransform);
        contentRectTransform.localPosition = Vector3.zero;
        contentRectTransform.localScale = Vector3.one;
        // Zero offsets on both corners make the content fill the container's anchors.
        contentRectTransform.offsetMax = Vector2.zero;
        contentRectTransform.offsetMin = Vector2.zero;

        content.baseWindow = this;
        m_content = content;
        SetTitle(content.title);
        FocusWindow();
        return content;
    }

    public void SetTitle(string title)
    {
        titleText.text = title;
    }

    public void Close()
    {
        if (m_content != null)
        {
            m_content.OnBaseWindowClose();
            if (m_content is FolderContent)
            {
                LogManager.Instance.CloseFolder(titleText.text);
            }
            else if (m_content is LiveChatReaderContent)
            {
                LogManager.Instance.CloseChat();
            }
            else if (m_content is NotLiveChatReaderContent)
            {
                LogManager.Instance.CloseFile(titleText.text);
            }
        }

        DesktopTopPanel.RemoveOnExitListener(Close);
        if (this != null && gameObject != null)
        {
            Destroy(gameObject);
            wasDestroyed = true;
        }

        if (WindowsManager.Instance != null)
        {
            WindowsManager.Instance.OnWindowClosed();
        }
    }

    /// <summary>
    /// It starts as an empty lambda, so invoking it never hits a null delegate, even when no window
    /// has subscribed.
    /// </summary>
    private static Action<BaseWindow> onWindowFocus = window => { };

    public void OnPointerDown(PointerEventData eventData)
    {
        FocusWindow();
    }
    
    public void FocusWindow()
    {
        onWindowFocus(this);
        // As the last sibling, the window draws on top within its parent.
        transform.SetAsLastSibling();
        DesktopTopPanel.SetOnExitAsFirst(Close);
    }
}
