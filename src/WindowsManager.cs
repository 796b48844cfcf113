/*
 * A singleton MonoBehaviour that opens at most one window per content type inside a container,
 * focusing and returning the existing window when that type is already open. It keeps a list of
 * open window contents, drops entries whose window was destroyed, and after a close focuses the
 * window highest in sibling order. Awake subscribes to login, level show/hide and chat events,
 * moving the log/logo panel between desktop and level view, and OnDestroy unsubscribes. A chapter
 * folder opens only for a downloaded chapter, and a locked chapter first shows a password window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowsManager : MonoBehaviour
{
    public static WindowsManager Instance;

    public Canvas mainCanvas;
    public CreditsScreen creditsScreen;
    public RectTransform windowsContainer;

    public RectTransform desktopTransform;
    public RectTransform levelViewTransform;
    public RectTransform logLogoTransform;

    // <remark>Needed to predict windows overlapping </remark>
    private RectTransform lastCreatedWindowRectTransform;
    /// <summary>
    /// Content components of opened windows; entries can go stale until GetWindowContentIfExists or
    /// RemoveDestroyedWindows prunes them.
    /// </summary>
    private List<AContent> windowsContentPool = new List<AContent>();
    /// <summary>
    /// Added to the last window's bottom-right corner in ClampNewWindowPosition, i.e. 50 right and
    /// 50 down.
    /// </summary>
    private Vector2 windowOffset = new Vector2(50, -50);

    private void Awake()
    {
        Instance = this;

        DesktopTopPanel.OnChatAction += OpenLiveChatReader;
        LevelLoader.onShowLevel += OnShowLevel;
        LevelLoader.onHideLevel += OnHideLevel;
        LoginController.onLoginSuccess += OnLoginSuccess;
    }

    private void OnLoginSuccess() => SetLogAndLogoToDesktopView();
    private void OnHideLevel() => SetLogAndLogoToDesktopView();
    private void OnShowLevel() => SetLogAndLogoToLevelView();

    private void SetLogAndLogoToDesktopView()
    {
        logLogoTransform.SetParent(desktopTransform);
        // First sibling is drawn first, so on the desktop the panel sits behind other children; in
        // level view it is made last and drawn on top.
        logLogoTransform.SetAsFirstSibling();
    }

    private void SetLogAndLogoToLevelView()
    {
        logLogoTransform.SetParent(levelViewTransform);
        logLogoTransform.SetAsLastSibling();
    }

    private void OnDestroy()
    {
        LevelLoader.onShowLevel -= OnShowLevel;
        LevelLoader.onHideLevel -= OnHideLevel;
        DesktopTopPanel.OnChatAction -= OpenLiveChatReader;
        LoginController.onLoginSuccess -= OnLoginSuccess;
    }

    public bool IsWindowOpened<T>() where T : AContent => GetWindowContentIfExists<T>() != null;

    /// <summary>
    /// When a window of type T is already open it is focused and returned, and contentPrefab is not
    /// instantiated. Otherwise a base window is built, its content is attached, and the content is
    /// registered, sized and hooked to the desktop exit event.
    /// </summary>
    private AContent CreateWindow<T>(GameObject contentPrefab) where T : AContent
    {
        AContent windowContent = GetWindowContentIfExists<T>();
        if (windowContent != null)
        {
            windowContent.baseWindow.FocusWindow();
            return windowContent;
        }

        //create window
        Transform windowTransform = Instantiate(SettingsManager.prefabsHolder.baseWindowPrefab).transform;
        windowTransform.transform.SetParent(windowsContainer.transform);
        // SetParent keeps the world transform by default, so scale is reset to one after
        // parenting.
        windowTransform.transform.localScale = Vector3.one;
        windowTransform.transform.localPosition = getNewWindowPosition();
        lastCreatedWindowRectTransform = windowTransform as RectTransform;

        GameObject contentGO = Instantiate(contentPrefab);
        //to create content, must use Generics like: windowContent = CreateWindow<ReadMailContent>(); 
        windowContent = (AContent)contentGO.GetComponent<T>();
        // The component returned by SetContent replaces the instantiated one as the value stored
        // and returned.
        windowContent = windowTransform.GetComponent<BaseWindow>().SetContent(windowContent);


        windowsContentPool.Add(windowContent);
        (windowTransform as RectTransform).sizeDelta = windowContent.windowSize;

        // Exiting from the desktop panel closes this window.
        DesktopTopPanel.AddOnExitListener(windowContent.baseWindow.Close);

        return windowContent;
    }

    /// <summary>
    /// Linear scan for the first content of type T; an entry whose window is gone is removed from
    /// the pool, and null is returned when nothing live matches.
    /// </summary>
    private AContent GetWindowContentIfExists<T>() where T : AContent
    {
        for (int i = 0; i < windowsContentPool.Count; i++)
            if (windowsContentPool[i] is T)
            {
                if (windowsContentPool[i].baseWindow == null)
                {
                    // window content exists, but it destroyed => create new window
                    windowsContentPool.RemoveAt(i);
                    continue;
                }
                return windowsContentPool[i];
            }
        return null;
    }

    private Vector2 getNewWindowPosition()
    {
        // Every new window is placed at the container's local origin.
        return Vector2.zero;
    }

    /// <summary>
    /// Uses world corner 3 (bottom-right) of the last created window, shifted by windowOffset, and
    /// needs a window to have been created first. If that corner reaches the container's right
    /// edge, the position moves left; otherwise, if it is at or below the bottom edge, it moves up.
    /// </summary>
    private Vector2 ClampNewWindowPosition(Vector2 newPos)
    {
        Vector3[] lastCreatedWindowCorners = new Vector3[4];
        lastCreatedWindowRectTransform.GetWorldCorners(lastCreatedWindowCorners);
        lastCreatedWindowCorners[3] += new Vector3(windowOffset.x, windowOffset.y);

        Vector3[] containerCorners = new Vector3[4];
        windowsContainer.GetWorldCorners(containerCorners);

        if (lastCreatedWindowCorners[3].x >= containerCorners[3].x)
        {
            // Dividing by 1.25 gives 0.8 of the size; e.g. a last window 500 wide moves newPos.x
            // left by 400.
            newPos.x -= lastCreatedWindowRectTransform.sizeDelta.x / 1.25f;
        }
        else if (lastCreatedWindowCorners[3].y <= containerCorners[3].y)
        {
            newPos.y += lastCreatedWindowRectTransform.sizeDelta.y / 1.25f;
        }

        return newPos;
    }

    public void ShowLog()
    {
        CreateWindow<LogContent>(SettingsManager.prefabsHolder.logContentPrefab);
    }

    public bool OpenChatReader(string title, string dialogueID, string characterKey)
    {
        // Elements 1 and 2 become chapter and part, e.g. "a_2_3" gives chapter 2, part 3;
        // int.Parse throws if fewer than three parts exist or they are not numeric.
        string[] splitted = dialogueID.Split('_');
        int chapter = int.Parse(splitted[1]), part = int.Parse(splitted[2]);

        return OpenChatReader(title, chapter, part, characterKey);
    }

    public bool OpenChatReader(string title, int chapter, int part, string characterKey)
    {
        // Reuses an open chat reader if any; the bool result comes from ShowMessages.
        var chatReader = CreateWindow<NotLiveChatReaderContent>(SettingsManager.prefabsHolder.notLiveChatReaderContentPrefab) as NotLiveChatReaderContent;
        return chatReader.ShowMessages(title, characterKey, chapter, part);
    }

    /// <summary>
    /// Also the handler subscribed to DesktopTopPanel.OnChatAction in Awake.
    /// </summary>
    public void OpenLiveChatReader() => (CreateWindow<LiveChatReaderContent>(SettingsManager.prefabsHolder.liveChatReaderContentPrefab) as LiveChatReaderContent).ShowMessages();
    public void OpenLiveChatReader(string characterName) => (CreateWindow<LiveChatReaderContent>(SettingsManager.prefabsHolder.liveChatReaderContentPrefab) as LiveChatReaderContent).ShowMessages(characterName);

    public void TryOpenChapterFolder(int chapterNum)
    {
        // An undownloaded chapter opens nothing.
        if (!ProgressManager.IsChapterDownloaded(chapterNum))
            return;
        string title = SettingsManager.settings.GetChapterFolderName(chapterNum);

        // Passwords are indexed from zero while chapters start at 1, so chapter 1 uses element 0;
        // a correct code unlocks the chapter, then opens its folder.
        if (ProgressManager.IsChapterUnlocked(chapterNum) == false)
        {
            (CreateWindow<ChapterCodeInputContent>(SettingsManager.prefabsHolder.chapterCodeInputContentPrefab) as ChapterCodeInputContent).Show(title, SettingsManager.settings.chapterPasswords[chapterNum - 1], () =>
            {
                ProgressManager.UnlockChapter(chapterNum);
                OpenChapterFolder(title, chapterNum);
            });
            return;
        }

        OpenChapterFolder(title, chapterNum);
    }

    private void OpenChapterFolder(string title, int chapterNum)
    {
        // The log manager loads the folder before its window is created.
        LogManager.Instance.LoadFolder(title);
        (CreateWindow<FolderContent>(SettingsManager.prefabsHolder.folderContentPrefab) as FolderContent).Init(title, GetChapterLevelButtons(chapterNum));
    }

    /// <summary>
    /// One button per level of the chapter, carrying its id and display name; the buttons are left
    /// unparented for FolderContent.Init.
    /// </summary>
    private GameObject[] GetChapterLevelButtons(int chapterNum)
    {
        var levels = SettingsManager.levels.GetChapterLevels(chapterNum);
        var buttons = new GameObject[levels.Count];
        for (int i = 0; i < levels.Count; i++)
        {
            buttons[i] = Instantiate(SettingsManager.prefabsHolder.levelButtonPrefab);
            var button = buttons[i].GetComponent<LevelButton>();
            button.LevelId = levels[i].LevelId;
            button.buttonText.text = levels[i].LevelDisplayName;
        }

        return buttons;
    }

    public void ShowCredits()
    {
        CreditsScreen.active = true;
        // Invoke finds the method by name string after 5 seconds, so renaming ShowCreditsInvoke
        // breaks it; CreditsScreen.active is set immediately.
        Invoke("ShowCreditsInvoke", 5);
    }
    private void ShowCreditsInvoke() => creditsScreen.Show();

    //func to force remove destroyed windows after closing, changing windows order, etc
    private void RemoveDestroyedWindows() => windowsContentPool = windowsContentPool.Where(x => x != null && x.baseWindow != null && !x.baseWindow.wasDestroyed && x.baseWindow.gameObject != null).ToList();
    //func to focus opened window when other window is closed
    public void OnWindowClosed()
    {
        // Pruning first keeps Aggregate and FocusWindow from touching destroyed windows.
        RemoveDestroyedWindows();

        // Picks the window with the highest sibling index, drawn topmost; e.g. indices 2, 5, 3
        // pick 5, and on a tie the later entry wins.
        if (windowsContentPool.Count > 1)
            windowsContentPool.Aggregate((x1, x2) => ((x1.baseWindow.transform.GetSiblingIndex() > x2.baseWindow.transform.GetSiblingIndex()) ? x1 : x2)).baseWindow.FocusWindow();
        else if (windowsContentPool.Count == 1)
            windowsContentPool[0].baseWindow.FocusWindow();
    }
}
