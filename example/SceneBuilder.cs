// The start: plays the Unity editor's part. It builds the settings, the prefabs, the levels and the scene,
// wires the buttons as the scene would, and gives the art blank placeholders named after their fields.
using System;
using System.Reflection;
using Assets.Pixelation.Scripts;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds the whole game as plain objects, then keeps the pieces Commands reads: scene, prefabs
/// (which Show leaves out), settings (for colour names) and notes.
/// </summary>
public class SceneBuilder
{
    /// <summary>A little under 60 frames a second: a step that divides half a second exactly would leave the clock's
    /// half-second ticks to float rounding.</summary>
    public const float FrameStep = 0.017f;

    public GameObject scene;
    public GameObject prefabs;
    public SettingsScriptableObject settings;
    public MaskableText notes;

    /// <summary>
    /// Created in BuildSettings and handed to the SettingsManager while still empty; BuildPrefabs
    /// then fills this same instance, so the manager sees the prefabs too.
    /// </summary>
    PrefabsHolderScriptableObject holder;
    /// <summary>
    /// Created empty alongside the settings; BuildLevels fills it through SetNewLevels.
    /// </summary>
    LevelsScriptableObject levels;

    /// <summary>Builds everything under an inactive root, activates it and runs the first frame.</summary>
    public static SceneBuilder Build(string saveFolder)
    {
        // Set before anything is built, so every PlayerPrefs read during the first frame uses this
        // folder. Program passes its first argument, or "save".
        PlayerPrefs.Folder = saveFolder;
        var builder = new SceneBuilder();
        // The order matters. Settings come first: the manager's statics are needed by the level
        // edits, and the settings sprites and colours are copied into prefabs. Prefabs come before
        // levels, which hang under the prefabs root, and before the scene, which copies
        // chapterButtonPrefab.
        builder.BuildSettings();
        builder.BuildPrefabs();
        builder.BuildLevels();
        builder.BuildScene();
        // Everything under scene was built while its root was inactive, so activating the root
        // wakes all of its components with their references already in place.
        builder.scene.SetActive(true);
        Engine.Step(FrameStep);
        builder.notes.SetText(NotesLines);
        return builder;
    }

    /// <summary>
    /// Help text for the on-screen notes. The lines after "From boot to a solved level:" form a
    /// script of Run commands, and their # lines are the ones Program skips.
    /// </summary>
    static readonly string[] NotesLines =
    {
        "readme.txt", "", "click NAME      left click on an object, by name or by the text it shows",
        "rclick NAME     right click", "press NAME      the left button goes down over it and stays down",
        "rpress NAME     the right button goes down and stays down", "release         the held button comes up over the same object",
        "hover NAME      move the mouse over it", "scroll NAME POS a scroll view's position, 1 the top, 0 the bottom",
        "type TEXT       into the focused input field", "key KEYCODE     press and release a key",
        "wait SECONDS    let the game run", "show            what is on screen", "", "From boot to a solved level:",
        "# boot, log in, read Elisa's messages and answer her",
        "wait 5", "click LoginButton", "wait 1", "click ChatButton", "wait 25", "click Send", "wait 12", "show",
        "# the chat downloaded chapter 1 and told its code: unlock the folder",
        "click Close", "click Chapter1", "type EL19SA", "key Return", "wait 1",
        "# decrypt the first file: left-click both dots beside the numbered tile",
        "click file_1_0.txt", "click Decrypt", "wait 1", "click tile_1_0", "click tile_2_0", "wait 3", "show",
        "# the key is in the log", "click CloseLevelButton", "click LogLogo", "show"
    };

    void BuildSettings()
    {
        settings = ScriptableObject.CreateInstance<SettingsScriptableObject>();
        // Every public Sprite field gets a blank sprite named after the field, so Show prints, for
        // example, "sprite=chapterButtonLocked".
        foreach (FieldInfo field in typeof(SettingsScriptableObject).GetFields())
        {
            if (field.FieldType == typeof(Sprite)) field.SetValue(settings, new Sprite { name = field.Name });
        }
        // Each character avatar gets a blank sprite named by its key.
        foreach (SettingsScriptableObject.CharacterAvatar avatar in settings.characterAvatars) avatar.avatar = new Sprite { name = avatar.key };
        levels = ScriptableObject.CreateInstance<LevelsScriptableObject>();
        holder = ScriptableObject.CreateInstance<PrefabsHolderScriptableObject>();
        // BuildMessageItems later writes its prefabs into this container.
        holder.messageItemPrefabsContainer = new PrefabsHolderScriptableObject.MessageItemPrefabsContainer();

        // Awake: its statics are there for the level editing below.
        var go = new GameObject("Settings");
        // Kept inactive while the three assets are assigned, so that when the object is activated,
        // the manager's Awake finds all three already set.
        go.SetActive(false);
        var manager = go.AddComponent<SettingsManager>();
        manager.settingsAsset = settings;
        manager.levelsAsset = levels;
        manager.prefabsHolderAsset = holder;
        go.SetActive(true);
    }

    /// <summary>
    /// UI objects get a RectTransform before they are parented; world objects such as tiles, the
    /// camera and the managers pass false. SetParent with false keeps the local values.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool ui = true)
    {
        var go = new GameObject(name);
        if (ui) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    static RectTransform Stretch(GameObject go)
    {
        // Anchors the rect to its parent's corners with a zero size delta, so it fills the parent
        // exactly.
        var rect = (RectTransform)go.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        return rect;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A label showing its term in the current language, which I2's Localize sets.</summary>
    static Text Localized(string name, Transform parent, string term)
    {
        // The label starts empty; the text shown comes from Localize's Term.
        Text label = Label(name, parent, string.Empty);
        label.gameObject.AddComponent<Localize>().Term = term;
        return label;
    }

    static Button MakeButton(string name, Transform parent, string term, UnityEngine.Object target, string method, object argument = null)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (term != null) Localized("Text", go.transform, term);
        // The listener is persistent and calls target's method by name, passing the argument when
        // one is given. A null term adds no label child, which is why Close gets its "x" label
        // afterwards.
        if (argument == null) button.onClick.AddPersistentListener(target, method);
        else button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>A scroll view whose content hangs from the viewport's top edge.</summary>
    static ScrollRect ScrollView(Transform parent, float viewportHeight = 0)
    {
        GameObject go = Make("Scroll", parent);
        Stretch(go);
        var scroll = go.AddComponent<ScrollRect>();
        scroll.viewport = Stretch(Make("Viewport", go.transform));
        if (viewportHeight > 0)
        {
            // With a height, the viewport becomes a fixed 600-wide box centred in the scroll area
            // instead of stretching with it.
            scroll.viewport.anchorMin = scroll.viewport.anchorMax = new Vector2(0.5f, 0.5f);
            scroll.viewport.sizeDelta = new Vector2(600, viewportHeight);
        }
        scroll.content = (RectTransform)Make("Content", scroll.viewport).transform;
        // The content spans the viewport's width and is pinned at its top edge with a top pivot,
        // so it grows downwards.
        scroll.content.anchorMin = new Vector2(0, 1);
        scroll.content.anchorMax = Vector2.one;
        scroll.content.pivot = new Vector2(0.5f, 1);
        scroll.content.sizeDelta = Vector2.zero;
        return scroll;
    }

    static void SetField(object target, string field, object value)
    {
        // Finds a public or non-public instance field by name; an unknown name makes GetField
        // return null and SetValue throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>The private serialized colour items of a message item, set as the inspector would.</summary>
    static void ColorItems(AMessageItem item, Image userImageBg, Image userImage, Image bgImage, params Text[] texts)
    {
        // The colour-items type is private and nested, so it is created through Activator with
        // non-public construction allowed, then filled field by field.
        FieldInfo field = typeof(AMessageItem).GetField("messageColorItems", BindingFlags.Instance | BindingFlags.NonPublic);
        object colors = Activator.CreateInstance(field.FieldType, true);
        SetField(colors, "userImageBg", userImageBg);
        SetField(colors, "userImage", userImage);
        SetField(colors, "bgImage", bgImage);
        SetField(colors, "texts", texts);
        field.SetValue(item, colors);
    }

    void BuildPrefabs()
    {
        // The prefabs root stays inactive, so these templates never wake; only copies made from
        // them do.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Transform p = prefabs.transform;

        GameObject window = Make("Window", p);
        var baseWindow = window.AddComponent<BaseWindow>();
        window.AddComponent<Image>();
        baseWindow.canvasGroup = window.AddComponent<CanvasGroup>();
        baseWindow.titleText = Label("Title", window.transform, string.Empty);
        baseWindow.contentRectTransform = Stretch(Make("WindowContent", window.transform));
        // The close button calls BaseWindow.Close and gets its "x" label added here, since it is
        // made without a term.
        Label("Text", MakeButton("Close", window.transform, null, baseWindow, "Close").transform, "x");
        holder.baseWindowPrefab = window;

        var logContent = Content<LogContent>("Log");
        logContent.scrollRect = ScrollView(logContent.transform);
        logContent.logText = Label("LogText", logContent.scrollRect.content, string.Empty);
        holder.logContentPrefab = logContent.gameObject;

        holder.notLiveChatReaderContentPrefab = ChatHolder(Content<NotLiveChatReaderContent>("ChatReader"));

        var liveChat = Content<LiveChatReaderContent>("LiveChat");
        Transform live = liveChat.transform;
        // Children are added in this order, which is the order in which Show lists them and Find
        // searches them.
        liveChat.contactsHolder = (RectTransform)Make("Contacts", live).transform;
        liveChat.contactsHolder.gameObject.AddComponent<VerticalLayoutGroup>();
        ChatHolder(liveChat);
        liveChat.inactiveImage = Make("Inactive", live).AddComponent<Image>();
        liveChat.outMessageText = Label("OutMessage", live, string.Empty);
        // These are the settings' light and dark colours, so Show names them "light" and "dark"
        // instead of printing hex.
        liveChat.contactWhiteColor = settings.lightColor;
        liveChat.contactBlackColor = settings.darkColor;
        MakeButton("Send", live, "BUTTONS/SEND", liveChat, "OnSendMessageButtonPress");
        holder.liveChatReaderContentPrefab = liveChat.gameObject;

        var folderContent = Content<FolderContent>("Folder");
        folderContent.content = (RectTransform)Make("Content", folderContent.transform).transform;
        folderContent.layoutGroup = folderContent.content.gameObject.AddComponent<VerticalLayoutGroup>();
        holder.folderContentPrefab = folderContent.gameObject;

        var codeInput = Content<ChapterCodeInputContent>("CodeInput");
        codeInput.inputsHolder = (RectTransform)Make("Inputs", codeInput.transform).transform;
        codeInput.inputsHolder.gameObject.AddComponent<HorizontalLayoutGroup>();
        codeInput.mainInputField = Make("Code", codeInput.inputsHolder).AddComponent<InputField>();
        // The main code field takes at most two characters.
        codeInput.mainInputField.characterLimit = 2;
        MakeButton("Unlock", codeInput.transform, "BUTTONS/UNLOCK", codeInput, "OnUnlockButton");
        holder.chapterCodeInputContentPrefab = codeInput.gameObject;

        GameObject levelButton = Make("LevelButton", p);
        var levelButtonImage = levelButton.AddComponent<Image>();
        var button = levelButton.AddComponent<LevelButton>();
        button.buttonImage = levelButtonImage;
        button.buttonText = Label("Name", levelButton.transform, string.Empty);
        holder.levelButtonPrefab = levelButton;

        GameObject dropdown = Make("Dropdown", p);
        var levelButtonDropdown = dropdown.AddComponent<LevelButtonDropdown>();
        dropdown.AddComponent<VerticalLayoutGroup>();
        levelButtonDropdown.openButton = MakeButton("Open", dropdown.transform, "BUTTONS/OPEN", levelButtonDropdown, "OnOpenButton");
        levelButtonDropdown.decryptButton = MakeButton("Decrypt", dropdown.transform, "BUTTONS/DECRYPT", levelButtonDropdown, "OnDecryptButton");
        holder.dropdownPrefab = dropdown;

        GameObject chapterButton = Make("ChapterButton", p);
        var chapterButtonImage = chapterButton.AddComponent<Image>();
        chapterButton.AddComponent<Button>();
        chapterButton.AddComponent<ChapterButton>().image = chapterButtonImage;
        // The template starts with the locked sprite, so every chapter button copied from it reads
        // "sprite=chapterButtonLocked" until that sprite is changed.
        chapterButtonImage.sprite = settings.chapterButtonLocked;
        holder.chapterButtonPrefab = chapterButton;

        holder.dialogueButtonPrefab = Make("DialogueButton", p);
        holder.dialogueButtonPrefab.AddComponent<Image>();
        holder.dialogueButtonPrefab.AddComponent<Button>();

        // The message item templates also go under the inactive prefabs root.
        BuildMessageItems(p, holder.messageItemPrefabsContainer);
    }

    /// <summary>A window content's prefab, filling its window.</summary>
    T Content<T>(string name) where T : Component
    {
        GameObject go = Make(name, prefabs.transform);
        Stretch(go);
        return go.AddComponent<T>();
    }

    static GameObject ChatHolder(AChatReaderContent content)
    {
        // The scroll content doubles as the messages holder, which a vertical layout stacks.
        content.scrollRect = ScrollView(content.transform);
        content.messagesHolder = content.scrollRect.content;
        content.messagesHolderLayout = content.messagesHolder.gameObject.AddComponent<VerticalLayoutGroup>();
        return content.gameObject;
    }

    void BuildMessageItems(Transform p, PrefabsHolderScriptableObject.MessageItemPrefabsContainer items)
    {
        items.dateItemPrefab = Make("DateItem", p);
        Label("Date", items.dateItemPrefab.transform, string.Empty);

        items.contactsTextPrefab = Make("Contact", p);
        items.contactsTextPrefab.AddComponent<Image>();
        items.contactsTextPrefab.AddComponent<Button>();
        Label("Name", items.contactsTextPrefab.transform, string.Empty);

        GameObject text = Make("MessageText", p);
        var messageItemText = text.AddComponent<MessageItemText>();
        messageItemText.messageHLayoutGroup = text.AddComponent<HorizontalLayoutGroup>();
        var avatar = Make("Avatar", text.transform).AddComponent<Image>();
        messageItemText.imageBlock = avatar.gameObject;
        messageItemText.userImage = Make("Picture", avatar.transform).AddComponent<Image>();
        GameObject container = Make("TextContainer", text.transform);
        messageItemText.textMessageContainerLayout = container.AddComponent<VerticalLayoutGroup>();
        var bubble = container.AddComponent<Image>();
        messageItemText.userName = Label("UserName", container.transform, string.Empty);
        messageItemText.messageText = Label("Message", container.transform, string.Empty);
        messageItemText.messageTime = Label("Time", container.transform, string.Empty);
        // The colour items are the avatar background, the picture, the bubble and the three texts.
        ColorItems(messageItemText, avatar, messageItemText.userImage, bubble, messageItemText.userName, messageItemText.messageText, messageItemText.messageTime);
        items.messageItemTextPrefab = text;

        GameObject download = Make("Download", p);
        var messageItemDownload = download.AddComponent<MessageItemDownload>();
        MessageHeader(messageItemDownload);
        messageItemDownload.filenameText = Label("FileName", download.transform, string.Empty);
        // Four progress images, Progress0 to Progress3.
        messageItemDownload.progressImages = new Image[4];
        for (int i = 0; i < 4; i++) messageItemDownload.progressImages[i] = Make("Progress" + i, download.transform).AddComponent<Image>();
        items.messageDownloadItemPrefab = download;

        GameObject audio = Make("Audio", p);
        var messageItemAudio = audio.AddComponent<MessageItemAudio>();
        MessageHeader(messageItemAudio);
        messageItemAudio.songNameText = Label("SongName", audio.transform, string.Empty);
        messageItemAudio.timerText = Label("Timer", audio.transform, string.Empty);
        // The play button's own Image is the one stored on the audio item.
        messageItemAudio.playButtonImage = MakeButton("Play", audio.transform, null, messageItemAudio, "OnPlayPauseButton").GetComponent<Image>();
        items.messageAudioItemPrefab = audio;

        GameObject image = Make("Image", p);
        var messageItemImage = image.AddComponent<MessageItemImage>();
        MessageHeader(messageItemImage);
        messageItemImage.imageNameText = Label("ImageName", image.transform, string.Empty);
        items.messageImageItemPrefab = image;
    }

    static void MessageHeader(AMessageItem item)
    {
        var avatar = Make("Avatar", item.transform).AddComponent<Image>();
        item.userImage = Make("Picture", avatar.transform).AddComponent<Image>();
        item.userName = Label("UserName", item.transform, string.Empty);
        item.messageTime = Label("Time", item.transform, string.Empty);
        // Adds an Image on the item itself as the background. Only the name and time labels are
        // colour items; the labels added after the header are not.
        ColorItems(item, avatar, item.userImage, item.gameObject.AddComponent<Image>(), item.userName, item.messageTime);
    }

    /// <summary>The levels, made with Block's own editing calls as the level editor would.</summary>
    void BuildLevels()
    {
        // A numbered square and two dots: left-click both dots.
        GameObject first = BuildLevel("level_1_0", "file_1_0.txt", "7F-3A", 3, 1, b =>
        {
            b[0, 0].SetType(1, false);
            b[0, 0].SetNumber(2);
            b[1, 0].SetType(0, false);
            b[2, 0].SetType(0, true);
        });
        // A numbered circle seeing through a transparent tile to a chain, which turns down to a rotating tile
        // whose only stick faces left: right-click the chain and the rotating tile, and turn it once.
        GameObject second = BuildLevel("level_1_1", "file_1_1.txt", "C9", 3, 2, b =>
        {
            b[0, 0].SetType(2, false);
            b[0, 0].SetNumber(2);
            b[1, 0].SetType(5, false);
            b[2, 0].SetType(0, false);
            b[2, 0].SwitchChain();
            b[1, 1].SetType(0, false);
            b[2, 1].SetType(0, false);
            b[2, 1].SwitchRotate();
            b[0, 0].TurnOnAllActiveDirections();
            b[2, 1].SwitchDirection(0);
        });
        // A numbered circle and one dot: right-click it.
        GameObject third = BuildLevel("level_2_0", "file_2_0.txt", "E2-D4", 2, 1, b =>
        {
            b[0, 0].SetType(2, false);
            b[0, 0].SetNumber(1);
            b[1, 0].SetType(0, true);
        });
        // The levels are passed in this order: level_1_0, level_1_1, level_2_0.
        levels.SetNewLevels(new[] { first, second, third });
    }

    /// <summary>
    /// Builds the tiles row by row as tile_x_y, wires their neighbours, runs the level's edits,
    /// then turns off any tile still off. The result is one LevelController object under the
    /// prefabs root.
    /// </summary>
    GameObject BuildLevel(string name, string displayName, string key, int width, int height, Action<Block[,]> edit)
    {
        GameObject level = Make(name, prefabs.transform, false);
        var controller = level.AddComponent<LevelController>();
        controller.displayName = displayName;
        controller.decryptionKey = key;
        var blocks = new Block[width, height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++) blocks[x, y] = BuildBlock(level.transform, x, y);
        }
        // This is a second pass because, during the first, the tiles to the right and below do not
        // exist yet. In the 3×1 level, tile_1_0 gets {null, tile_2_0, null, tile_0_0}.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                // Directions 0 up, 1 right, 2 down, 3 left: opposite sides two apart.
                blocks[x, y].neighborBlocks = new[]
                {
                    y > 0 ? blocks[x, y - 1] : null, x < width - 1 ? blocks[x + 1, y] : null,
                    y < height - 1 ? blocks[x, y + 1] : null, x > 0 ? blocks[x - 1, y] : null
                };
            }
        }
        // The edits run only after every neighbour is wired, since calls such as
        // TurnOnAllActiveDirections may reach neighbouring tiles.
        edit(blocks);
        foreach (Block block in blocks) if (!block.turnedOn) block.TurnOff();
        return level;
    }

    static Block BuildBlock(Transform level, int x, int y)
    {
        GameObject go = Make("tile_" + x + "_" + y, level, false);
        // Tiles sit two units apart, with x to the right and y downwards: tile_2_1 is at (4, -2).
        go.transform.localPosition = new Vector3(x * 2, -y * 2, 0);
        var block = go.AddComponent<Block>();
        go.AddComponent<Animator>();
        GameObject body = Make("Body", go.transform, false);
        var blockBody = body.AddComponent<BlockBody>();
        block.blockBody = blockBody;
        blockBody.baseGO = Make("Base", body.transform, false);
        blockBody.emptyGO = Make("Empty", body.transform, false);
        blockBody.transparentGO = Make("Transparent", body.transform, false);
        // Named rotate_x_y so a command can click it by name; because it carries BlockRotateClick,
        // Press keeps it as the target.
        blockBody.rotateClickGO = Make("rotate_" + x + "_" + y, body.transform, false);
        blockBody.rotateClickGO.AddComponent<BlockRotateClick>().block = block;
        // DescribeBlock reads the alpha of this up sprite to report a preview.
        blockBody.up = Sprite("up", blockBody.baseGO);
        blockBody.rotateIcon = Sprite("rotateIcon", blockBody.baseGO);
        blockBody.chainIcon = Sprite("chainIcon", blockBody.baseGO);
        blockBody.predefined = Sprite("predefined", blockBody.baseGO);
        blockBody.dot = Sprite("dot", blockBody.emptyGO);
        blockBody.dotRotate = Sprite("dotRotate", blockBody.emptyGO);
        blockBody.dotChain = Sprite("dotChain", blockBody.emptyGO);
        blockBody.transparentBorder = Sprite("transparentBorder", blockBody.transparentGO);
        blockBody.transparentIcon = Sprite("transparentIcon", blockBody.transparentGO);
        block.currentNumberLabel = Make("CurrentNumber", go.transform, false).AddComponent<TextMesh>();
        block.numberLabel = Make("Number", go.transform, false).AddComponent<TextMesh>();
        // Both number labels start hidden.
        block.currentNumberLabel.gameObject.SetActive(false);
        block.numberLabel.gameObject.SetActive(false);
        GameObject sticks = Make("Sticks", go.transform, false);
        // Four sticks in direction order, 0 up to 3 left, each starting inactive; DescribeBlock
        // lists only the active ones.
        for (int i = 0; i < 4; i++)
        {
            GameObject stick = Make("stick_" + i, sticks.transform, false);
            block.sticks.Add(new Stick { body = stick.AddComponent<SpriteRenderer>(), animator = stick.AddComponent<Animator>() });
            stick.SetActive(false);
        }
        return block;
    }

    static SpriteRenderer Sprite(string name, GameObject parent)
    {
        return Make(name, parent.transform, false).AddComponent<SpriteRenderer>();
    }

    void BuildScene()
    {
        scene = new GameObject("Scene");
        scene.SetActive(false);
        Transform s = scene.transform;

        GameObject cameraObject = Make("Main Camera", s, false);
        var camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>();
        var cameraController = cameraObject.AddComponent<CameraController>();
        var colorSwitch = cameraObject.AddComponent<CameraFilterPack_Color_Switching>();
        // A second Color_Switching set to Color 1 becomes the sepia effect. The first keeps its
        // default Color and goes into VFXs together with the pixelation.
        var sepia = cameraObject.AddComponent<CameraFilterPack_Color_Switching>();
        sepia.Color = 1;
        var pixelation = cameraObject.AddComponent<Pixelation>();
        // These three effects start off, and Show lists them as "off".
        cameraObject.AddComponent<CameraFilterPack_FX_Glitch4>().enabled = false;
        cameraObject.AddComponent<CameraFilterPack_TV_CompressionFX>().enabled = false;
        cameraObject.AddComponent<VignetteAndChromaticAberration>().enabled = false;
        cameraObject.AddComponent<CameraColorRandom>();
        cameraController.VFXs = new MonoBehaviour[] { colorSwitch, pixelation };
        cameraController.sepiaFX = sepia;

        GameObject managers = Make("Managers", s, false);
        BuildSounds(managers.AddComponent<SoundController>());
        var logManager = managers.AddComponent<LogManager>();
        // The log keeps 20 lines.
        logManager.logMaxLinesCount = 20;
        var languageManager = managers.AddComponent<LanguageManager>();
        managers.AddComponent<SteamAchievmentsManager>();
        managers.AddComponent<ScreenshotTaker>();
        managers.AddComponent<NewBehaviourScript>();
        Make("Levels", s, false).AddComponent<LevelLoader>();
        // Anchored on the camera with x at -1; Show prints where it ends up in world coordinates.
        var edge = Make("Edge", s, false).AddComponent<Anchored>();
        edge.x = -1;
        edge.c = camera;

        GameObject canvasObject = Make("Canvas", s);
        ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(1920, 1080);
        var windows = canvasObject.AddComponent<WindowsManager>();
        windows.mainCanvas = canvasObject.AddComponent<Canvas>();
        Transform canvas = canvasObject.transform;

        GameObject desktop = Make("Desktop", canvas);
        windows.desktopTransform = Stretch(desktop);
        GameObject logo = MakeButton("LogLogo", desktop.transform, null, windows, "ShowLog").gameObject;
        windows.logLogoTransform = (RectTransform)logo.transform;
        GameObject topPanel = Make("TopPanel", desktop.transform);
        var panel = topPanel.AddComponent<DesktopTopPanel>();
        MakeButton("ChatButton", topPanel.transform, "BUTTONS/CHAT", panel, "OnChatButton");
        MakeButton("VfxButton", topPanel.transform, "BUTTONS/VFX", panel, "OnVFXButton");
        MakeButton("ExitButton", topPanel.transform, "BUTTONS/EXIT", panel, "OnExitButton");
        Make("Clock", topPanel.transform).AddComponent<ClockController>();
        // One button per chapter password, named Chapter1 to ChapterN; each click calls
        // TryOpenChapterFolder with that button's number, as in "click Chapter1".
        for (int chapter = 1; chapter <= settings.chapterPasswords.Length; chapter++)
        {
            var chapterButton = UnityEngine.Object.Instantiate(holder.chapterButtonPrefab, desktop.transform);
            chapterButton.name = "Chapter" + chapter;
            chapterButton.GetComponent<ChapterButton>().chapter = chapter;
            chapterButton.GetComponent<Button>().onClick.AddPersistentListener(windows, "TryOpenChapterFolder", chapter);
        }
        BuildNotes(desktop.transform);
        // The windows container is made last on the desktop, so open windows come after the icons
        // and notes, and Find prefers them when a name is shared.
        windows.windowsContainer = Stretch(Make("Windows", desktop.transform));

        var liveLog = Label("LiveLog", canvas, string.Empty);
        // The live log label starts disabled, so Show prints it without any text.
        liveLog.enabled = false;
        logManager.logLiveText = liveLog;

        GameObject levelView = Make("LevelView", canvas);
        Stretch(levelView);
        GameObject levelViewContent = Make("LevelViewContent", levelView.transform);
        windows.levelViewTransform = Stretch(levelViewContent);
        levelView.AddComponent<LevelView>().viewObject = levelViewContent;
        // The level view's content starts inactive; its close and reload buttons call the
        // LevelLoader found under Levels.
        levelViewContent.SetActive(false);
        LevelLoader loader = s.Find("Levels").GetComponent<LevelLoader>();
        MakeButton("CloseLevelButton", levelViewContent.transform, "BUTTONS/EXIT", loader, "CloseLevelApp");
        MakeButton("ReloadButton", levelViewContent.transform, "BUTTONS/RELOAD", loader, "Reload");

        GameObject loading = Make("Loading", canvas);
        Stretch(loading);
        var loadingView = loading.AddComponent<LoadingView>();
        loadingView.loadDurationMin = 2;
        loadingView.loadDurationMax = 4;
        loadingView.progressImages = new Image[4];
        for (int i = 0; i < 4; i++) loadingView.progressImages[i] = Make("Progress" + i, loading.transform).AddComponent<Image>();
        // Show reports the spinner's z rotation.
        Make("Spinner", loading.transform).AddComponent<Rotator>();

        BuildLogin(canvas, languageManager);

        GameObject credits = Make("Credits", canvas);
        Stretch(credits);
        windows.creditsScreen = credits.AddComponent<CreditsScreen>();
        Label("CreditsText", credits.transform, "credits");
        // The credits screen is built inactive.
        credits.SetActive(false);
    }

    /// <summary>A sound each: a source with a blank clip named after the field, and its AudioSourceExt.</summary>
    static void BuildSounds(SoundController sounds)
    {
        foreach (FieldInfo field in typeof(SoundController).GetFields())
        {
            if (field.FieldType != typeof(AudioSourceExt)) continue;
            GameObject go = Make(field.Name, sounds.transform, false);
            var source = go.AddComponent<AudioSource>();
            // Clip lengths in seconds: aiTrack 75, music 120, crash 2, every other sound 0.5. At
            // 44100 samples a second, 0.5 s is 22050 mono samples.
            float length = field.Name == "aiTrack" ? 75 : field.Name == "music" ? 120 : field.Name == "crash" ? 2 : 0.5f;
            source.clip = AudioClip.Create(field.Name, (int)(length * 44100), 1, 44100, false);
            // Only music loops and plays on awake.
            source.loop = source.playOnAwake = field.Name == "music";
            var ext = go.AddComponent<AudioSourceExt>();
            // keyboard… and …TileClick sounds get offsets of 0.1 either way.
            if (field.Name.StartsWith("keyboard") || field.Name.EndsWith("TileClick"))
            {
                ext.maxPositiveOffset = 0.1f;
                ext.maxNegativeOffset = 0.1f;
            }
            field.SetValue(sounds, ext);
        }
        sounds.music.gameObject.AddComponent<AudioFader>();
        // AudioFadeOutIn ramps its source down to silence unless the source is played with Play(onFinish), which
        // src never does: it goes on crash, which src never plays, so that Transition() stays audible.
        var fade = sounds.crash.gameObject.AddComponent<AudioFadeOutIn>();
        fade.fadeOutDuration = 0.1f;
        fade.fadeInDuration = 0.05f;
    }

    void BuildNotes(Transform desktop)
    {
        GameObject notesObject = Make("Notes", desktop);
        // The notes scroll view has a centred viewport 600 wide and 490 high.
        ScrollRect scroll = ScrollView(notesObject.transform, 490);
        GameObject content = scroll.content.gameObject;
        content.name = "NotesText";
        // With anchorMin at zero and anchorMax at one, the content stretches over the whole
        // viewport while keeping its top pivot.
        scroll.content.anchorMin = Vector2.zero;
        // The content's top edge at the viewport's top, where a Unity scroll view starts.
        scroll.content.localPosition = new Vector3(0, scroll.viewport.rect.yMax, 0);
        // Build sets the notes text only after the first frame has run.
        notes = content.AddComponent<MaskableText>();
        notes.displayText = content.AddComponent<Text>();
        notes.scrollRect = scroll;
    }

    static void BuildLogin(Transform canvas, LanguageManager languageManager)
    {
        GameObject login = Make("Login", canvas);
        Stretch(login);
        var loginController = login.AddComponent<LoginController>();
        GameObject loginView = Make("LoginView", login.transform);
        Localized("LoginLabel", loginView.transform, "LABELS/LOGIN");
        Label("LoginName", loginView.transform, "james");
        Localized("PasswordLabel", loginView.transform, "LABELS/PASSWORD");
        Label("Password", loginView.transform, "********");
        MakeButton("LoginButton", loginView.transform, "BUTTONS/LOGIN", loginController, "OnLoginButton");
        MakeButton("LanguageButton", loginView.transform, "BUTTONS/LANGUAGE", loginController, "OnLanguageButton");
        // Both the login view and the language view are built inactive, and the LoginController
        // holds both.
        loginView.SetActive(false);
        loginController.loginView = loginView;

        GameObject languageView = Make("LanguageView", login.transform);
        var group = languageView.AddComponent<ToggleGroup>();
        // Each language toggle joins one ToggleGroup, and selecting it calls
        // LanguageManager.OnLanguageSelect through a persistent listener.
        foreach (SystemLanguage language in new[] { SystemLanguage.English, SystemLanguage.Russian })
        {
            GameObject go = Make(language.ToString(), languageView.transform);
            var toggle = go.AddComponent<LanguageToggle>();
            toggle.background = go.AddComponent<Image>();
            toggle.text = Label("Text", go.transform, language.ToString());
            toggle.language = language;
            toggle.group = group;
            toggle.onLanguageSelect.AddPersistentListener(languageManager, "OnLanguageSelect");
        }
        languageView.SetActive(false);
        loginController.languageView = languageView;
    }
}
