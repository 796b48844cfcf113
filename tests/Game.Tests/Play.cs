using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The player's common ways through the game, in the example's commands.</summary>
public static class Play
{
    public static readonly string[] Level10 = { "click tile_1_0", "click tile_2_0" };
    public static readonly string[] Level11 = { "rclick tile_2_0", "rclick tile_2_1", "click rotate_2_1" };

    /// <summary>Elisa's first chat, which downloads chapter 1, then her code, which unlocks it.</summary>
    public static readonly string[] ElisaAndCode = { "click ChatButton", "wait 12", "click Send", "wait 8", "click ExitButton",
        "click Chapter1", "type EL19SA", "key Return", "wait 0.5" };

    public static void Chapter1(GameScene game)
    {
        game.Login();
        game.Run(ElisaAndCode);
    }

    /// <summary>Logs in with the chapter already downloaded and unlocked, and opens its folder.</summary>
    public static void Folder(GameScene game, int chapter)
    {
        game.Login();
        ProgressManager.DownloadChapter(chapter);
        ProgressManager.UnlockChapter(chapter);
        game.Run("click Chapter" + chapter, "wait 0.5");
    }

    /// <summary>Opens the level button's dropdown and loads the level; plays the moves, if any.</summary>
    public static void Decrypt(GameScene game, string file, params string[] moves)
    {
        game.Run("click " + file, "click Decrypt", "wait 1");
        game.Run(moves);
        game.Run("wait 1");
    }

    public static string Sprite(GameScene game, string name)
    {
        return game.Commands.Find(name).GetComponentInParent<Image>().sprite.name;
    }

    /// <summary>The window with that title, by its canvas group; null when none is open.</summary>
    public static CanvasGroup Window(GameScene game, string title)
    {
        BaseWindow window = Object.FindObjectsOfType<BaseWindow>().FirstOrDefault(w => w.titleText.text == title);
        return window == null ? null : window.canvasGroup;
    }

    public static string Log(GameScene game)
    {
        return game.Find<Text>("LiveLog").text;
    }

    public static int Count(string text, string part)
    {
        return text.Split(new[] { part }, System.StringSplitOptions.None).Length - 1;
    }
}
