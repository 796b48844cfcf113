/*
 * Integration tests that each build a GameScene and drive it with the text commands Play wraps
 * (click, rclick, type, key, wait, show). They assert on the scene's text dump, on the static
 * ProgressManager and NotificationsManager state, and on live UI components. Every scene lives in
 * a using block. Most tests end by checking that Engine.Exceptions is empty, so an exception
 * logged anywhere during the run fails the test even when every visible assertion passed. Most
 * tests start from Play.Folder, which logs in and opens chapter 1 before any level is decrypted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on that can break without a job going visibly wrong, a group a test.</summary>
public class RuleTests
{
    /// <summary>
    /// Traces the count on tile_0_0 through level_1_1 (1/2, still 1/2 after the chain turns, 2/2
    /// once the rotating tile turns), then checks on level_1_0 that passing a block's number raises
    /// the error flag instead of finishing.
    /// </summary>
    [Fact]
    public void BlocksCountThroughTransparentTilesChainsAndRotationAndAnOvershootIsAnError()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            // The circle sees through the transparent tile to the chain.
            Play.Decrypt(game, "file_1_1.txt", "rclick tile_2_0");
            Assert.Contains("tile_0_0: circle 1/2", game.Run("show"));
            // The chain turns down, but the rotating tile's only stick faces left, until it turns once.
            game.Run("rclick tile_2_1");
            Assert.Contains("tile_0_0: circle 1/2", game.Run("show"));
            // The wait lets the rotation finish before the dump is read.
            game.Run("click rotate_2_1", "wait 1");
            string level = game.Run("show");
            Assert.Contains("tile_2_1: circle rotate sticks up(lit)", level);
            Assert.Contains("tile_0_0: circle 2/2", level);
            Assert.Contains("level level_1_1, finished", level);

            // With the square's number lowered to 1, as the level editor would, the second tile overshoots it.
            game.Run("click CloseLevelButton");
            Play.Decrypt(game, "file_1_0.txt");
            // With the target set to 1, tile_2_0 adds nothing to tile_0_0 (0/1) and tile_1_0 adds
            // two (2/1), so a single click passes the number.
            game.Find<Block>("tile_0_0").SetNumber(1);
            game.Run("click tile_2_0");
            Assert.Contains("tile_0_0: square 0/1", game.Run("show"));
            Assert.False(LevelController.Instance.ErrorTriggered);
            game.Run("click tile_1_0");
            Assert.Contains("tile_0_0: square 2/1", game.Run("show"));
            // The error flag is set only once the count passes the number, and the level is not
            // marked finished.
            Assert.True(LevelController.Instance.ErrorTriggered);
            Assert.False(LevelController.Instance.finished);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void LevelStatesAreRaisedNeverLoweredAndCountedByChapter()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            // Right after chapter 1 is downloaded and unlocked, the last completed chapter already
            // reads 1, before any level is decrypted.
            Assert.Equal(1, ProgressManager.GetLastCompletedLevelChapter());
            // A second click on a tile is an error: the level ends completed, not perfect.
            Play.Decrypt(game, "file_1_0.txt", "click tile_1_0", "click tile_1_0", "click tile_1_0", "click tile_2_0");
            game.Run("click CloseLevelButton");
            Assert.Equal("levelButtonUnlocked", Play.Sprite(game, "file_1_0.txt"));
            Assert.True(ProgressManager.IsLevelDecrypted("level_1_0"));
            Assert.False(ProgressManager.IsLevelDecryptedPerfect("level_1_0"));
            Assert.Equal(1, ProgressManager.GetChapterCompletedLevelsCount(1));
            Assert.False(ProgressManager.IsChapterCompleted(1));

            // Replaying with the clean moves upgrades level_1_0 to perfect.
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            Assert.True(ProgressManager.IsLevelDecryptedPerfect("level_1_0"));
            // Redoing the erroneous moves after a reload still finishes the level, but the perfect
            // flag stays set.
            game.Run("click ReloadButton", "wait 1", "click tile_1_0", "click tile_1_0", "click tile_1_0", "click tile_2_0", "wait 1");
            Assert.Contains("level level_1_0, finished", game.Run("show"));
            Assert.True(ProgressManager.IsLevelDecryptedPerfect("level_1_0"));

            Play.Decrypt(game, "file_1_1.txt", Play.Level11);
            // Two completed levels are enough for chapter 1 to count as completed.
            Assert.Equal(2, ProgressManager.GetChapterCompletedLevelsCount(1));
            Assert.True(ProgressManager.IsChapterCompleted(1));
            Assert.Equal(1, ProgressManager.GetLastCompletedLevelChapter());
            ProgressManager.DownloadChapter(2);
            ProgressManager.UnlockChapter(2);
            game.Run("click CloseLevelButton", "click Chapter2", "wait 0.5");
            // One rclick finishes level_2_0, which moves the last completed chapter to 2. The
            // perfect count of 3 covers level_1_0, level_1_1 and level_2_0.
            Play.Decrypt(game, "file_2_0.txt", "rclick tile_1_0");
            Assert.Equal(2, ProgressManager.GetLastCompletedLevelChapter());
            Assert.Equal(3, ProgressManager.GetPerfectLevelsCount());
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void NotificationsTriggerByChapterProgressAndShowOnlyOnTheDesktop()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            // Raising the limit keeps the earlier lines in the live log, so Play.Count sees every
            // notice.
            LogManager.Instance.logMaxLinesCount = 200;
            // Elisa's -1 part is triggered and read at login; her part for 0 levels waits unread.
            Assert.True(NotificationsManager.WasMessageTrigerredAndRead("ELISA", 1, 0));
            Assert.False(NotificationsManager.WasMessageTrigerredAndRead("ELISA", 1, 1));
            Assert.True(NotificationsManager.NotificationTriggeredFromCharacter("ELISA"));
            Assert.False(NotificationsManager.NotificationTriggeredFromCharacter("MARIIA"));
            game.Run("wait 1");
            Assert.Equal(1, Play.Count(Play.Log(game), "new message available"));

            // Mariia's part for 1 level is pending while the level shows, and notified back on the desktop.
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            // While the level view is open, Mariia's part is triggered but unseen, and the log
            // still holds one notice. Closing the level adds the second.
            game.Run("wait 3");
            Assert.True(NotificationsManager.NotificationTriggeredFromCharacter("MARIIA"));
            Assert.False(NotificationsManager.NotificationSeenFromCharacter("MARIIA"));
            Assert.Equal(1, Play.Count(Play.Log(game), "new message available"));
            game.Run("click CloseLevelButton", "wait 2");
            Assert.Equal(2, Play.Count(Play.Log(game), "new message available"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void LiveChatOpensUnseenMariiaFirstBlinksUnreadElisaAndClosingMarksTheRestRead()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            game.Run("click CloseLevelButton", "click ChatButton", "wait 0.2");
            Text elisa = game.Find<Text>("Elisa"), mariia = game.Find<Text>("Mariia");
            // Mariia's name is drawn in the builder's darkColor. Elisa's color differs between two
            // reads a second apart.
            Assert.Equal(game.Builder.settings.darkColor, mariia.color);
            Color blink = elisa.color;
            game.Run("wait 1");
            Assert.NotEqual(blink, elisa.color);
            // "Typing" in the dump means a message is still being written in the open chat.
            Assert.Contains("\"Typing", game.Run("show"));

            // Reopening the chat shows Mariia's first part as read and fully written, with no
            // typing left.
            game.Run("click ExitButton", "click ChatButton", "wait 0.2");
            Assert.True(NotificationsManager.WasMessageTrigerredAndRead("MARIIA", 1, 0));
            string chat = game.Run("show");
            Assert.Contains("Yes. The code is EL-19-SA", chat);
            Assert.DoesNotContain("\"Typing", chat);
            game.Run("click Mariia", "wait 0.2");
            // Picking Mariia shows the next text in the dump, and the later line is absent with
            // only one level decrypted.
            Assert.Contains("Join this folder's keys", game.Run("show"));
            Assert.DoesNotContain("That was the last file", game.Run("show"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AnUnreadPartOfAContactNotOnScreenIsPlayedOnceWhenPicked()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            // Elisa is picked while Mariia is on screen, so Elisa's unread part plays only after
            // that pick.
            game.Run("click CloseLevelButton", "click ChatButton", "click Elisa", "wait 15", "click Send", "wait 8");
            string chat = game.Run("show");
            Assert.Contains("Yes. The code is EL-19-SA", chat);
            // Exactly one copy of this line shows the part was not played a second time.
            Assert.Equal(1, Play.Count(chat, "I'm sending you my old chats."));
            Assert.Empty(Engine.Exceptions);
        }
    }

    /// <summary>
    /// Decrypts both chapter 1 levels before the chat is ever opened, then closes the chat at once.
    /// </summary>
    [Fact]
    public void MariiasDownloadOpensChapter2EvenWhenBothLevelsWereDecryptedBeforeTheChat()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            game.Run("click CloseLevelButton");
            Play.Decrypt(game, "file_1_1.txt", Play.Level11);
            // Closing the chat at once marks what is still queued read and opens the queued download's chapter.
            game.Run("click CloseLevelButton", "click ChatButton", "wait 0.2", "click ExitButton");
            Assert.True(NotificationsManager.WasMessageTrigerredAndRead("MARIIA", 1, 1));
            Assert.True(ProgressManager.IsChapterDownloaded(2));
        }
    }

    [Fact]
    public void CodeBoxesSplitTheCodeMoveTheFocusAndRejectAWrongCode()
    {
        using (var game = new GameScene())
        {
            game.Login();
            ProgressManager.DownloadChapter(1);
            game.Run("click Chapter1");
            // Each box holds two characters: "E" stays in box 0, "L" fills it and moves focus to
            // box 1, and "19" fills that and moves on to box 2.
            InputField[] boxes = game.Commands.Find("Inputs").GetComponentsInChildren<InputField>();
            Assert.Equal(3, boxes.Length);
            Assert.True(boxes[0].isFocused);
            game.Run("type E");
            Assert.True(boxes[0].isFocused);
            game.Run("type L");
            Assert.True(boxes[1].isFocused);
            game.Run("type 19");
            Assert.True(boxes[2].isFocused);
            // Tab wraps from the last box to the first, then goes on to the second.
            game.Run("key Tab");
            Assert.True(boxes[0].isFocused);
            game.Run("key Tab");
            Assert.True(boxes[1].isFocused);

            // "EL19" is incomplete, so Return plays the camera's Error state, sends focus back to
            // box 0 and leaves the window open.
            game.Run("key Return");
            Assert.Equal("Error", game.Find<Animator>("Main Camera").state);
            Assert.True(boxes[0].isFocused);
            Assert.NotNull(Play.Window(game, "chapter_1"));
            // Escape closes the window without unlocking the chapter.
            game.Run("key Escape");
            Assert.Null(Play.Window(game, "chapter_1"));
            Assert.False(ProgressManager.IsChapterUnlocked(1));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void AWindowTypeOpensOnceAndAClickRefocusesIt()
    {
        using (var game = new GameScene())
        {
            game.Login();
            // The second LogLogo click refocuses the open log instead of opening a second one, so
            // two windows exist.
            game.Run("click LogLogo", "click ChatButton", "click LogLogo");
            Assert.Equal(2, Object.FindObjectsOfType<BaseWindow>().Length);
            CanvasGroup log = Play.Window(game, "log"), chat = Play.Window(game, "chat.e");
            // The focused window has alpha 1 and the other has 0.8. The log's sibling index is 1
            // after it is refocused.
            Assert.Equal(1f, log.alpha);
            Assert.Equal(0.8f, chat.alpha);
            Assert.Equal(1, log.transform.GetSiblingIndex());

            game.Run("click chat.e");
            Assert.Equal(1f, chat.alpha);
            Assert.Equal(0.8f, log.alpha);
            // Closing the chat gives full alpha back to the log.
            game.Run("click ExitButton");
            Assert.Null(Play.Window(game, "chat.e"));
            Assert.Equal(1f, log.alpha);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheLiveLogKeepsExactlyItsLineLimitAndTheIdsGoOn()
    {
        using (var game = new GameScene())
        {
            // The limit is set before login, so every line of the run is subject to it.
            LogManager.Instance.logMaxLinesCount = 10;
            game.Login();
            game.Run("wait 1");
            // Trimming the trailing newline keeps Split from adding an empty last element.
            string[] lines = Play.Log(game).TrimEnd('\n').Split('\n');
            Assert.Equal(10, lines.Length);
            // Ids are ten digits and keep counting. The first kept line is id 5 and index 8 is id
            // 13, so at least fifteen lines were written and the first five dropped.
            Assert.Equal("0000000005 | loading..", lines[0]);
            Assert.Equal("0000000013 | new message available", lines[8]);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void SoundsCallBackOnceWhenFinishedAndVaryThePitchWithinTheirOffsets()
    {
        using (var game = new GameScene())
        {
            SoundController sounds = SoundController.Instance;
            int finished = 0;
            // The callback must fire between 0.44 and 0.54 seconds, exactly once, and again for a
            // second play.
            sounds.error.Play(() => finished++);
            game.Run("wait 0.44");
            Assert.Equal(0, finished);
            game.Run("wait 0.1");
            Assert.Equal(1, finished);
            game.Run("wait 1");
            Assert.Equal(1, finished);
            sounds.error.Play(() => finished++);
            game.Run("wait 1");
            Assert.Equal(2, finished);

            var pitches = new List<float>();
            // Playing the error sound between keyboard plays checks that varying one source leaves
            // the other alone.
            for (int i = 0; i < 100; i++)
            {
                sounds.keyboardKey.Play();
                sounds.error.Play();
                pitches.Add(sounds.keyboardKey._source.pitch);
            }
            Assert.All(pitches, p => Assert.InRange(p, 0.9f, 1.1f));
            // More than ten distinct values in 100 plays shows the pitch is varied, not fixed. The
            // error sound's pitch stays at 1.
            Assert.True(pitches.Distinct().Count() > 10);
            Assert.Equal(1f, sounds.error._source.pitch);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
