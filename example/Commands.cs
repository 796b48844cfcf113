// The start: plays the mouse, the keyboard and the frame loop for a built scene, one command at a time,
// and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.Pixelation.Example.Scripts;
using Assets.Pixelation.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the built scene from text commands. Each input method sets the state, or sends the
/// messages, that a real pointer or key would, then advances the engine by whole FrameStep frames
/// so the game reacts before the next command. hovered, pressed and pressedButton carry pointer
/// state from one command to the next.
/// </summary>
public class Commands
{
    /// <summary>
    /// Kept for two things: its prefabs root, which Show leaves out, and its settings colours,
    /// which Colour names.
    /// </summary>
    readonly SceneBuilder builder;
    /// <summary>
    /// The object the pointer is over. MoveMouse compares against it, so enter and exit messages
    /// are sent only when the target changes.
    /// </summary>
    GameObject hovered;
    /// <summary>The object a button went down over, and that button, until it is released.</summary>
    GameObject pressed;
    /// <summary>
    /// 0 is the left button and 1 the right, as Run passes them. Release still reads this after it
    /// has cleared pressed.
    /// </summary>
    int pressedButton;

    public Commands(SceneBuilder builder)
    {
        this.builder = builder;
    }

    /// <summary>Runs one command line; returns what it prints, or null.</summary>
    public string Run(string line)
    {
        // Splits at the first space only, so "scroll Notes Panel 0.5" gives the verb "scroll" and
        // the argument "Notes Panel 0.5", and names with spaces stay whole. A blank line gives the
        // verb "" and falls to the default case.
        string[] parts = line.Trim().Split(new[] { ' ' }, 2);
        string argument = parts.Length > 1 ? parts[1] : string.Empty;
        switch (parts[0])
        {
            // Press returns null only when the target was found, so ?? runs Release only then. A
            // missing name returns the not-found text and leaves no button held.
            case "click": return Press(argument, 0) ?? Release();
            case "rclick": return Press(argument, 1) ?? Release();
            case "press": return Press(argument, 0);
            case "rpress": return Press(argument, 1);
            case "release": return Release();
            case "hover": return Hover(argument);
            case "scroll": return Scroll(argument);
            case "type": return Type(argument);
            case "key": return Key(argument);
            // Parses with the invariant culture, so "0.5" reads the same under any locale; a
            // malformed number throws instead of printing a message.
            case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); return null;
            case "show": return Show();
            default: return "unknown command: " + line + "\n";
        }
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames. For example, wait 1 is 1 / 0.017 ≈ 58.8, which runs 59 steps,
        // about 1.003 s; a wait under half a frame runs no step at all.
        for (int i = (int)Math.Round(seconds / SceneBuilder.FrameStep); i > 0; i--) Engine.Step(SceneBuilder.FrameStep);
    }

    /// <summary>The end of input: the application quits, and PlayerPrefs are written.</summary>
    public void Quit()
    {
        // Every object in each active root gets OnApplicationQuit before Save, so anything those
        // handlers write to PlayerPrefs is part of what is saved.
        foreach (GameObject go in ActiveObjects()) go.SendMessage("OnApplicationQuit");
        PlayerPrefs.Save();
    }

    IEnumerable<GameObject> ActiveObjects()
    {
        // Flattens each active root and its descendants into one sequence; Find relies on this
        // order when it takes the last match.
        return Engine.Roots.Where(r => r.activeSelf).SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
    }

    /// <summary>The last active object, the one drawn on top, named so or showing that text.</summary>
    public GameObject Find(string name)
    {
        // Matches either the object's name or its trimmed Text, so "click Send" finds a button
        // named Send or a label reading "Send". When several match, the one listed last wins.
        return ActiveObjects().LastOrDefault(go => go.name == name || (go.GetComponent<Text>() != null && go.GetComponent<Text>().text.Trim() == name));
    }

    /// <summary>The button goes down over the object for a frame and stays down; a world object (a tile) gets the mouse
    /// messages, a UI object the pointer events.</summary>
    string Press(string name, int button)
    {
        GameObject target = Find(name);
        if (target == null) return "not found: " + name + "\n";
        // A click on any part of a tile is moved up to the object holding Block, except on the
        // child holding BlockRotateClick, which keeps the mouse messages itself. For example,
        // "click rotate_2_1" stays on that child, while a click on a tile's Body goes to tile_x_y.
        Block block = target.GetComponentInParent<Block>();
        if (target.GetComponent<BlockRotateClick>() == null && block != null) target = block.gameObject;
        MoveMouse(target);
        // Remembered so that Release sends the up half to this same object, even if a hover moves
        // the pointer in between.
        pressed = target;
        pressedButton = button;
        if (block != null)
        {
            // Tiles read the button from Input while handling OnMouseOver, so both flags are set
            // before the message is sent.
            Input.mouseHeld[button] = Input.mouseDown[button] = true;
            target.SendMessage("OnMouseOver");
        }
        else Execute<IPointerDownHandler>(target, h => h.OnPointerDown(Pointer(button)));
        Engine.Step(SceneBuilder.FrameStep);
        return null;
    }

    /// <summary>The held button comes up over the object it went down over, for a frame: a click.</summary>
    string Release()
    {
        // A release with no press prints an error instead of clicking anything.
        if (pressed == null) return "no button is down\n";
        GameObject target = pressed;
        // Cleared first, so a second release reports that no button is down.
        pressed = null;
        if (target.GetComponentInParent<Block>() != null)
        {
            // The tile gets OnMouseOver again, this time with the button no longer held and its up
            // flag set: the second half of what Press started.
            Input.mouseHeld[pressedButton] = false;
            Input.mouseUp[pressedButton] = true;
            target.SendMessage("OnMouseOver");
        }
        else Execute<IPointerClickHandler>(target, h => h.OnPointerClick(Pointer(pressedButton)));
        Engine.Step(SceneBuilder.FrameStep);
        return null;
    }

    static PointerEventData Pointer(int button)
    {
        // The int becomes Unity's InputButton, where 0 is Left and 1 is Right.
        return new PointerEventData(EventSystem.current) { button = (PointerEventData.InputButton)button };
    }

    /// <summary>Sets the vertical position of the named object's scroll view (1 the top, 0 the bottom), as the wheel would.</summary>
    string Scroll(string argument)
    {
        // The name is everything before the last space and the position everything after: "scroll
        // Notes 0" gives Find("Notes") and 0. With no space, space is -1, so the name is empty and
        // the whole argument is parsed as the position.
        int space = argument.LastIndexOf(' ');
        GameObject target = Find(argument.Substring(0, Math.Max(space, 0)));
        if (target == null) return "not found: " + argument + "\n";
        // Takes the first ScrollRect at or below the found object, so naming a panel that holds a
        // scroll view also works.
        target.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = float.Parse(argument.Substring(space + 1), CultureInfo.InvariantCulture);
        Engine.Step(SceneBuilder.FrameStep);
        return null;
    }

    string Hover(string name)
    {
        GameObject target = Find(name);
        if (target == null) return "not found: " + name + "\n";
        MoveMouse(target);
        Engine.Step(SceneBuilder.FrameStep);
        return null;
    }

    /// <summary>The pointer leaves the object it was over and enters this one.</summary>
    void MoveMouse(GameObject target)
    {
        // The same target sends nothing, so a click after a hover over the same object does not
        // enter it twice.
        if (hovered == target) return;
        if (hovered != null)
        {
            // The old object gets its UI exit and its OnMouseExit before the new one gets any
            // enter message.
            var data = new PointerEventData(EventSystem.current);
            Execute<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
            hovered.SendMessage("OnMouseExit");
        }
        hovered = target;
        var enter = new PointerEventData(EventSystem.current);
        Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(enter));
        target.SendMessage("OnMouseEnter");
        // OnMouseOver is sent once on entering; the frame that follows comes from the caller.
        target.SendMessage("OnMouseOver");
    }

    /// <summary>As the event system does: the first object up the hierarchy with a handler gets the event.</summary>
    static void Execute<T>(GameObject target, Action<T> handle) where T : IEventSystemHandler
    {
        // Climbs from the target towards the root and stops at the first level with any handler of
        // T, calling every handler found there. A Text inside a Button therefore passes its event
        // up to the Button.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            T[] handlers = t.GetComponents<T>();
            if (handlers.Length == 0) continue;
            foreach (T handler in handlers) handle(handler);
            return;
        }
    }

    /// <summary>A character a frame into the focused input field, which takes no more than its limit.</summary>
    string Type(string text)
    {
        foreach (char c in text)
        {
            // Looks up the focused field again before each character, so if focus moves during a
            // frame, the remaining characters go to the new field, or typing stops with the
            // message. Typing "EL19SA" takes six frames.
            InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.isFocused);
            if (field == null) return "no input field has the focus\n";
            field.text += c;
            Engine.Step(SceneBuilder.FrameStep);
        }
        return null;
    }

    string Key(string name)
    {
        KeyCode key;
        // This overload of TryParse is case-sensitive, so "Return" is accepted and "return" is
        // not.
        if (!Enum.TryParse(name, out key)) return "unknown key: " + name + "\n";
        // The key goes down in one frame and comes up in the next: two frames for each key.
        Input.keysDown.Add(key);
        Engine.Step(SceneBuilder.FrameStep);
        Input.keysUp.Add(key);
        Engine.Step(SceneBuilder.FrameStep);
        return null;
    }

    /// <summary>Every active object of the scene, indented by depth, with what it shows.</summary>
    public string Show()
    {
        var text = new StringBuilder();
        foreach (GameObject root in Engine.Roots.Where(r => r.activeSelf && r != builder.prefabs)) Describe(root, 0, text);
        foreach (string url in WWW.requests) text.Append("request sent: ").Append(url).Append('\n');
        return text.ToString();
    }

    void Describe(GameObject go, int depth, StringBuilder text)
    {
        // An inactive object is dropped together with its whole subtree.
        if (!go.activeSelf) return;
        string indent = new string(' ', depth * 2);
        var parts = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            string part = DescribeComponent(c);
            // Continuation lines of a multi-line part are re-indented four spaces past the
            // object's indent, so they stay under it.
            if (!string.IsNullOrEmpty(part)) parts.Add(part.Replace("\n", "\n" + indent + "    "));
        }
        // Gives lines such as "  Send: image, [button]", with the children following at the next
        // depth.
        text.Append(indent).Append(go.name).Append(parts.Count > 0 ? ": " + string.Join(", ", parts) : string.Empty).Append('\n');
        // A tile's children (body, sticks, labels) are not listed; DescribeBlock sums them up on
        // the tile's own line.
        if (go.GetComponent<Block>() != null) return;
        foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, text);
    }

    string DescribeComponent(Component c)
    {
        if (c is Text)
        {
            var t = (Text)c;
            // Disabled or empty texts say nothing; the others are quoted, followed by their colour
            // unless it is white.
            return t.enabled && t.text.Length > 0 ? "\"" + t.text + "\"" + Colour(t.color) : null;
        }
        if (c is Image)
        {
            var i = (Image)c;
            if (!i.enabled) return null;
            return (i.sprite != null ? "sprite=" + i.sprite.name : "image") + Colour(i.color);
        }
        if (c is Toggle) return ((Toggle)c).isOn ? "[x]" : "[ ]";
        if (c is Button) return ((Button)c).interactable ? "[button]" : "[button, disabled]";
        if (c is InputField)
        {
            var f = (InputField)c;
            return "input \"" + f.text + "\"" + (f.isFocused ? " (focused)" : string.Empty);
        }
        if (c is CanvasGroup) return "alpha=" + ((CanvasGroup)c).alpha.ToString(CultureInfo.InvariantCulture);
        if (c is AudioSource)
        {
            var a = (AudioSource)c;
            // A playing source shows its time to a tenth of a second, for example "playing 3.4s
            // (muted)"; a stopped source appears only when it is muted.
            return a.isPlaying ? "playing " + a.time.ToString("0.0", CultureInfo.InvariantCulture) + "s" + (a.mute ? " (muted)" : string.Empty) : a.mute ? "muted" : null;
        }
        // Tiles leave out their animator state, since DescribeBlock already covers them.
        if (c is Animator) return ((Animator)c).state != null && c.GetComponent<Block>() == null ? "animation=" + ((Animator)c).state : null;
        if (c is Camera) return "camera, frame rate " + Application.targetFrameRate;
        // Any other behaviour on the camera object is listed as a screen effect by its type name
        // plus on or off, with CameraController and CameraColorRandom left out. The
        // Color_Switching effect built with Color 1 prints "CameraFilterPack_Color_Switching(1)".
        if (c.gameObject.GetComponent<Camera>() != null && c is Behaviour && !(c is CameraController) && !(c is CameraColorRandom))
        {
            var effect = (Behaviour)c;
            var colour = effect as CameraFilterPack_Color_Switching;
            return effect.GetType().Name + (colour != null ? "(" + colour.Color + ")" : effect is Pixelation ? PixelBlocks((Pixelation)effect) : string.Empty)
                + (effect.enabled ? " on" : " off");
        }
        if (c is Anchored) return string.Format(CultureInfo.InvariantCulture, "anchored at ({0:0.00}, {1:0.00})", c.transform.position.x, c.transform.position.y);
        if (c is Rotator) return "rotation " + c.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture);
        if (c is ScreenshotTaker) return ScreenCapture.lastPath != null ? "screenshot " + ScreenCapture.lastPath : null;
        if (c is NewBehaviourScript) return "scene " + SceneManager.GetActiveScene().buildIndex;
        if (c is LevelController)
        {
            var level = (LevelController)c;
            return "level " + level.LevelId + (level.finished ? ", finished" : string.Empty);
        }
        if (c is Block) return DescribeBlock((Block)c);
        return null;
    }

    /// <summary>The block count that the pixelation last gave its material, columns by rows.</summary>
    static string PixelBlocks(Pixelation pixelation)
    {
        // Reads the non-public material property of ImageEffectBase by reflection. BlockCount's x
        // and y are printed rounded, so a vector of (64, 36, …) prints "(64x36)".
        var material = (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pixelation);
        Vector4 blocks = material.GetVector("BlockCount");
        return string.Format(CultureInfo.InvariantCulture, "({0:0}x{1:0})", blocks.x, blocks.y);
    }

    /// <summary>
    /// Indexed by stick position 0 to 3, the same direction order as neighborBlocks in
    /// SceneBuilder.BuildLevel.
    /// </summary>
    static readonly string[] Directions = { "up", "right", "down", "left" };

    static string DescribeBlock(Block b)
    {
        // transparent takes precedence over State; State 1 prints circle, 2 prints square, and any
        // other value prints dot.
        string kind = b.transparent ? "transparent" : b.State == 1 ? "circle" : b.State == 2 ? "square" : "dot";
        var parts = new List<string> { kind };
        // The current label's text over the target label's text, as the two labels read.
        if (b.withNumber) parts.Add(b.currentNumberLabel.text + "/" + b.numberLabel.text);
        if (b.chain) parts.Add("chain");
        if (b.rotate) parts.Add("rotate");
        // A body whose up sprite has alpha below 0.9 is reported as a preview.
        if (b.blockBody.up.color.a < 0.9f) parts.Add("preview");
        var sticks = Enumerable.Range(0, 4).Where(i => b.sticks[i].body.gameObject.activeSelf).ToList();
        if (sticks.Count > 0)
        {
            // Lists only active sticks, for example "sticks up/left(lit)". A stick counts as lit
            // when it has a sprite whose name is not baseStick.
            parts.Add("sticks " + string.Join("/", sticks.Select(i => Directions[i]
                + (b.sticks[i].body.sprite != null && b.sticks[i].body.sprite.name != "baseStick" ? "(lit)" : string.Empty))));
        }
        return string.Join(" ", parts);
    }

    string Colour(Color color)
    {
        // White prints nothing. The three settings colours print by name, and any other colour as
        // rounded hex: (1, 0.5, 0) gives 255, 127.5→128, 0, which is #FF8000. Alpha is not
        // printed.
        if (color == Color.white) return string.Empty;
        SettingsScriptableObject s = builder.settings;
        string name = color == s.lightColor ? "light" : color == s.darkColor ? "dark" : color == s.grayColor ? "gray"
            : string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(color.r * 255), (int)Math.Round(color.g * 255), (int)Math.Round(color.b * 255));
        return " (" + name + ")";
    }
}
