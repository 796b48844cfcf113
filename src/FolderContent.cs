/*
 * Displays existing game objects in a folder window. Init titles the window, destroys the previous
 * children of content, moves the given objects under it, and resizes content to the layout's
 * preferred height.
 */
using UnityEngine;
using UnityEngine.UI;

public class FolderContent : AContent {
    public RectTransform content;
    public LayoutGroup layoutGroup;

    public override Vector2 windowSize { get { return SettingsManager.settings.folderWindowSize; } }

    public void Init(string title, GameObject[] objects){
        baseWindow.SetTitle(title);
        PasteObjects(objects);
        GetPrefferedHeight();
    }

    private void GetPrefferedHeight()
    {
        Canvas.ForceUpdateCanvases();
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        // The whole window's layout is rebuilt first so that preferredHeight includes the newly
        // parented objects; only the height of content changes.
        content.sizeDelta = new Vector2(content.sizeDelta.x, layoutGroup.preferredHeight);
    }

    public void PasteObjects(GameObject[] objects)
    {
        CleanContent();
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].transform.SetParent(content);
            objects[i].transform.localPosition = Vector3.zero;
            objects[i].transform.localScale = Vector3.one;
        }
    }

    private void CleanContent()
    {
        while (content.childCount > 0)
        {
            DestroyImmediate(content.GetChild(0).gameObject);
        }
    }
}
