/*
 * Plays the game through scenarios, one test per job, in the same order. Each test builds a fresh
 * GameScene inside a using block, so statics are reset and saves go to a throwaway folder that is
 * deleted afterwards. The test drives the game with text command lines (wait, click, rclick,
 * press, release, hover, scroll, key, show) and asserts on the printed screen dump, on components
 * found by name and on the managers' static state. Restart quits and rebuilds on the same save
 * folder, so persisted progress can be checked across a simulated relaunch. Every test ends by
 * requiring Engine.Exceptions to be empty, so any exception the game recorded during the run fails
 * it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>One test a job of JOBS.md, in its order, each played through the example's scene and commands.</summary>
public class JobTests
{
    [Fact]
    public void BootFillsTheProgressLogsTheBootLinesAndShowsTheLogin()
    {
        using (var game = new GameScene())
        {
            // Before any simulated time passes the boot screen is still up; five seconds of
            // waiting take it to the login screen.
            Assert.Contains("Loading", game.Run("show"));
            game.Run("wait 5");
            string screen = game.Run("show");
            Assert.DoesNotContain("Loading", screen);
            Assert.Contains("LoginButton", screen);
            Assert.Contains("system booting", game.Find<Text>("LiveLog").text);
            // The camera Animator's state field names the state it was last put into, so this
            // checks which transition the boot triggered.
            Assert.Equal("Transition", game.Find<Animator>("Main Camera").state);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void LanguageViewMarksTheLanguageAndLoginOpensTheDesktop()
    {
        using (var game = new GameScene())
        {
            SettingsScriptableObject settings = game.Builder.settings;
            Behaviour sepia = game.Find<CameraController>("Main Camera").sepiaFX;
            // Five seconds finish the boot, and the extra 0.1 s lets the language view open before
            // its colours are read.
            game.Run("wait 5", "click LanguageButton", "wait 0.1");
            // Each language label's parent Image carries the mark: the chosen language gets
            // settings.lightColor and the others get darkColor.
            Assert.Equal(settings.lightColor, game.Find<Text>("English").GetComponentInParent<Image>().color);
            Assert.Equal(settings.darkColor, game.Find<Text>("Russian").GetComponentInParent<Image>().color);
            // While the login screen shows, the sepia effect is on and the live log text is
            // hidden; logging in reverses both.
            Assert.True(sepia.enabled);
            Assert.False(game.Find<Text>("LiveLog").enabled);

            game.Run("click Russian");
            Assert.Equal(settings.lightColor, game.Find<Text>("Russian").GetComponentInParent<Image>().color);
            Assert.Equal(settings.darkColor, game.Find<Text>("English").GetComponentInParent<Image>().color);
            // The label is fetched once, so the later checks show that this same Text object is
            // relabelled in place when the language changes.
            Text login = game.Commands.Find("LoginButton").GetComponentInChildren<Text>();
            Assert.Equal("Войти", login.text);
            game.Run("click English");
            Assert.Equal("Login", login.text);
            // Russian is chosen again before logging in, so the chat contact's name and the Send
            // label must also come out localized.
            game.Run("click Russian", "click LoginButton", "wait 1", "click ChatButton");
            Assert.NotNull(game.Commands.Find("Элиза"));
            Assert.Equal("Отправить", game.Commands.Find("Send").GetComponentInChildren<Text>().text);
            Assert.True(LoginController.JamesLogedIn);
            Assert.False(sepia.enabled);
            Assert.True(game.Find<Text>("LiveLog").enabled);
            // After login the logo is the first child of Desktop, which Unity UI draws behind its
            // later siblings.
            Transform logo = game.Commands.Find("LogLogo").transform;
            Assert.Equal("Desktop", logo.parent.name);
            Assert.Equal(0, logo.GetSiblingIndex());
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void LiveLogShowsEachLineAfterItsDelayWithATenDigitId()
    {
        using (var game = new GameScene())
        {
            // Times add up: nothing is shown at 0.2 s, two lines at 0.4 s, the third line is still
            // missing at 0.8 s and present at 0.9 s.
            game.Run("wait 0.2");
            Assert.Equal(string.Empty, Play.Log(game));
            game.Run("wait 0.2");
            // Each line is prefixed with a counter zero-padded to ten digits, starting at 0 and
            // rising by one per line.
            Assert.Equal("0000000000 | system booting\n0000000001 | kernel loaded\n", Play.Log(game));
            game.Run("wait 0.4");
            Assert.DoesNotContain("render system loaded", Play.Log(game));
            game.Run("wait 0.1");
            Assert.EndsWith("0000000002 | render system loaded\n", Play.Log(game));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void DecryptionKeysAreSavedToTheLogAcrossRestarts()
    {
        using (var game = new GameScene())
        {
            Play.Chapter1(game);
            game.Run("click LogLogo");
            Text logText = game.Find<Text>("LogText");
            // The decryption log starts empty; solving a level appends its key line, including the
            // colour markup.
            Assert.Equal(string.Empty, logText.text);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            const string key = "file_1_0.txt decryption key: <color=#ffffff60>7F-3A</color>\n";
            Assert.Equal(key, logText.text);

            // Restart quits and rebuilds on the same save folder, so the key line surviving a
            // fresh login shows it was saved.
            game.Restart();
            game.Login();
            game.Run("click LogLogo");
            Assert.Equal(key, game.Find<Text>("LogText").text);
            // The exit button removes the log window after its one-second close and writes a
            // closing line to the live log.
            game.Run("click ExitButton", "wait 1");
            Assert.Null(Play.Window(game, "log"));
            Assert.Contains("file log closed", Play.Log(game));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheFocusedWindowIsOpaqueAndExitClosesTheTopOne()
    {
        using (var game = new GameScene())
        {
            game.Login();
            game.Run("click LogLogo", "click ChatButton");
            // With two windows open, the unfocused one is drawn at 0.8 alpha and the focused, top
            // one at 1.
            Assert.Equal(0.8f, Play.Window(game, "log").alpha);
            Assert.Equal(1f, Play.Window(game, "chat.e").alpha);
            // Exit closes the top window; focus then passes to the one below, which turns fully
            // opaque.
            game.Run("click ExitButton");
            Assert.Null(Play.Window(game, "chat.e"));
            Assert.Equal(1f, Play.Window(game, "log").alpha);
            game.Run("click ExitButton");
            Assert.Null(Play.Window(game, "log"));
            Assert.Equal(0, game.Commands.Find("Windows").transform.childCount);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheRightChapterCodeUnlocksAndOpensTheFolder()
    {
        using (var game = new GameScene())
        {
            game.Login();
            // Clicking a locked chapter opens no window and keeps the locked sprite.
            game.Run("click Chapter1");
            Assert.Equal(0, game.Commands.Find("Windows").transform.childCount);
            Assert.Equal("chapterButtonLocked", Play.Sprite(game, "Chapter1"));
            // A chapter 11 level stays out of chapter 1's folder.
            var level11 = new GameObject("level_11_0");
            level11.SetActive(false);
            level11.AddComponent<LevelController>().displayName = "file_11_0.txt";
            // The extra inactive object is appended to the level list the folder is built from.
            // Its name, level_11_0, begins with level_1, so a plain prefix match would wrongly
            // pull it into chapter 1; the check below requires it to stay out.
            SettingsManager.levels.SetNewLevels(SettingsManager.levels.GetLevelPrefabs().Select(l => l.gameObject).Append(level11).ToArray());

            game.Run(Play.ElisaAndCode);
            // Entering the right code both unlocks the chapter in ProgressManager and grants the
            // Steam achievement.
            Assert.True(ProgressManager.IsChapterUnlocked(1));
            bool achieved;
            SteamUserStats.GetAchievement("FIRST_CHAPTER_CODE", out achieved);
            Assert.True(achieved);
            Assert.NotNull(Play.Window(game, "chapter_1"));
            // Both chapter 1 levels show as locked until they are decrypted.
            Assert.Equal("levelButtonLocked", Play.Sprite(game, "file_1_0.txt"));
            Assert.Equal("levelButtonLocked", Play.Sprite(game, "file_1_1.txt"));
            Assert.Null(game.Commands.Find("file_11_0.txt"));
            Assert.Equal("chapterButtonUnlocked", Play.Sprite(game, "Chapter1"));
            Assert.Equal("chapterButtonLocked", Play.Sprite(game, "Chapter2"));

            // After a restart the chapter button still shows unlocked, read back from the save.
            game.Restart();
            Assert.Equal("chapterButtonUnlocked", Play.Sprite(game, "Chapter1"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void LevelButtonsOpenTheDropdownDecryptTheLevelAndOpenItsChat()
    {
        using (var game = new GameScene())
        {
            Play.Chapter1(game);
            game.Run("click file_1_0.txt");
            // Open stays non-interactable until the level has been decrypted.
            Assert.False(game.Commands.Find("Open").GetComponentInParent<Button>().interactable);
            // Decrypt closes the dropdown and, after a second, puts the level instance into the
            // scene.
            game.Run("click Decrypt", "wait 1");
            Assert.Null(game.Commands.Find("Dropdown(Clone)"));
            Assert.NotNull(game.Commands.Find("level_1_0(Clone)"));

            game.Run(Play.Level10);
            game.Run("wait 1", "click CloseLevelButton", "wait 1");
            // Solving the first level marks it perfect but leaves the next level locked.
            Assert.Equal("levelButtonPerfect", Play.Sprite(game, "file_1_0.txt"));
            Assert.Equal("levelButtonLocked", Play.Sprite(game, "file_1_1.txt"));
            // Once the level is decrypted, Open works; it shows the file window and grants its
            // achievement.
            game.Run("click file_1_0.txt", "click Open", "wait 1");
            Assert.NotNull(Play.Window(game, "file_1_0.txt"));
            bool achieved;
            SteamUserStats.GetAchievement("FIRST_OPEN_TEXT", out achieved);
            Assert.True(achieved);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheArchivedChatShowsThePartWithNamesAvatarsAndPastColours()
    {
        using (var game = new GameScene())
        {
            Play.Chapter1(game);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            game.Run("click CloseLevelButton", "click file_1_0.txt", "click Open", "wait 1");
            string screen = game.Run("show");
            // The dump is cut to start at this window's title, so text from other windows cannot
            // satisfy the checks below.
            screen = screen.Substring(screen.IndexOf("Title: \"file_1_0.txt\""));
            foreach (string shown in new[] { "Monday, 4 March", "Thomas, the server logs are gone.", "backup_0304.zip (100%)",
                "voice_note_01.ogg", "server_room.png", "Connection closed by host.", "\"Bob\"", "sprite=BOB", "\"Elisa\"",
                "sprite=ELISA", "\"Thomas\"", "sprite=THOMAS" })
            {
                Assert.Contains(shown, screen);
            }
            // Only the part tied to this file is shown; a later line of the chat must be absent.
            Assert.DoesNotContain("Someone used my account", screen);
            Text elisa = game.Find<Text>("Thomas, the server logs are gone.");
            Assert.Equal(game.Builder.settings.lightColor, elisa.color);
            Text thomas = game.Find<Text>("Gone? I backed them up on Friday.");
            // Lines from the past are drawn in dark grey (58, 58, 58), while the first speaker's
            // line is light.
            Color past = new Color32(58, 58, 58, 255);
            Assert.Equal(past, thomas.color);
            // Hovering a line lights it; hovering a different line gives the first one back its
            // past colour.
            game.Run("hover Gone? I backed them up on Friday.");
            Assert.Equal(game.Builder.settings.lightColor, thomas.color);
            game.Run("hover Thomas, the server logs are gone.");
            Assert.Equal(past, thomas.color);

            game.Run("click ExitButton", "wait 1");
            Assert.Null(Play.Window(game, "file_1_0.txt"));
            // Closing the file window also writes a closing line naming the file to the live log.
            Assert.Contains("file file_1_0.txt closed", Play.Log(game));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void LoadingALevelShowsTheLevelViewAndClosingReturnsToTheDesktop()
    {
        using (var game = new GameScene())
        {
            Play.Chapter1(game);
            LogManager.Instance.logMaxLinesCount = 200;
            game.Run("click ChatButton", "wait 1");
            Text clock = game.Find<Text>("Clock");
            Play.Decrypt(game, "file_1_0.txt", "click tile_1_0");
            // The pattern requires the load line, then the initialization line, exactly six lines
            // of any content, and then the waiting line.
            Assert.Matches(@"\| load file_1_0\.txt\n\d{10} \| initializing decryption systems\n(.*\n){6}\d{10} \| waiting for input\n", Play.Log(game));
            Assert.Equal("LevelLoad", game.Find<Animator>("Main Camera").state);
            Assert.Equal(game.Builder.settings.lightColor, clock.color);
            // Loading a level closes the open chat window, lights the clock, and moves the logo
            // under the level view as its last child, which is drawn on top.
            Assert.Null(Play.Window(game, "chat.e"));
            Transform logo = game.Commands.Find("LogLogo").transform;
            Assert.Equal("LevelViewContent", logo.parent.name);
            Assert.Equal(logo.parent.childCount - 1, logo.GetSiblingIndex());

            // Reload first shows the tile as a square at 0.5 s and as a dot by 0.6 s; a second
            // later the reload line is logged and the load line has appeared twice.
            game.Run("click ReloadButton", "wait 0.5");
            Assert.Contains("tile_1_0: square", game.Run("show"));
            game.Run("wait 0.1");
            Assert.Contains("tile_1_0: dot", game.Run("show"));
            game.Run("wait 1");
            Assert.Contains("| reloading descrypting resources\n", Play.Log(game));
            Assert.Equal(2, Play.Count(Play.Log(game), "| load file_1_0.txt\n"));

            // Closing returns the camera to Transition, plays the transition sound at full volume,
            // removes the level and its close button, darkens the clock and puts the logo back on
            // the desktop.
            game.Run("click CloseLevelButton");
            Assert.Equal("Transition", game.Find<Animator>("Main Camera").state);
            Assert.True(SoundController.Instance.transition._source.isPlaying);
            Assert.Equal(1f, SoundController.Instance.transition.volume);
            Assert.Null(game.Commands.Find("CloseLevelButton"));
            Assert.Null(game.Commands.Find("level_1_0(Clone)"));
            Assert.Equal(game.Builder.settings.darkColor, clock.color);
            Assert.Equal("Desktop", logo.parent.name);
            game.Run("wait 1");
            // The stop and release lines are written only after the closing second has passed.
            Assert.Matches(@"\| decryption stopped\n\d{10} \| releasing descrypting resources\n", Play.Log(game));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ClickedTilesPreviewCountAndSolveTheLevel()
    {
        using (var game = new GameScene())
        {
            Play.Chapter1(game);
            Play.Decrypt(game, "file_1_0.txt");
            // Holding a tile for half a second previews the dot it would become and leaves the
            // neighbour's counter at 0 of 2.
            game.Run("press tile_1_0", "wait 0.5");
            Assert.Contains("tile_1_0: dot preview", game.Run("show"));
            Assert.Contains("tile_0_0: square 0/2", game.Run("show"));

            // Releasing makes the change stick and raises the neighbour to 1 of 2; the level is
            // not yet finished.
            game.Run("release");
            string screen = game.Run("show");
            Assert.Contains("tile_1_0: square sticks", screen);
            Assert.Contains("tile_0_0: square 1/2", screen);
            Assert.Contains("level level_1_0\n", screen);
            // A second neighbour brings the counter to 2 of 2 and lights its right side, which
            // finishes the level, marks it perfect and logs its key.
            game.Run("click tile_2_0", "wait 1");
            Assert.Contains("tile_0_0: square 2/2 sticks right(lit)", game.Run("show"));
            Assert.Contains("level level_1_0, finished", game.Run("show"));
            Assert.True(ProgressManager.IsLevelDecryptedPerfect("level_1_0"));
            Assert.Contains("decryption key: <color=#ffffff60>7F-3A</color>", Play.Log(game));

            // Two errors in a run: the second click, then the third; only the first is logged.
            LogManager.Instance.logMaxLinesCount = 200;
            // Reload resets the level before the three clicks on the same tile.
            game.Run("click ReloadButton", "wait 1", "click tile_1_0", "click tile_1_0", "click tile_1_0", "wait 1");
            // Play.Count counts occurrences of the failure line in the whole log, so exactly one
            // failure line may appear.
            Assert.Equal(1, Play.Count(Play.Log(game), "full decryption failed"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ElisasChatTypesHerLinesThenThePlayersAndItsDownloadOpensChapter1()
    {
        using (var game = new GameScene())
        {
            game.Login();
            // One second after login the live log announces the new message; only the first
            // contact is listed, and a typing indicator shows.
            game.Run("wait 1");
            Assert.Contains("new message available", Play.Log(game));
            game.Run("click ChatButton", "wait 0.5");
            Assert.NotNull(game.Commands.Find("Elisa"));
            Assert.Null(game.Commands.Find("Mariia"));
            Assert.Contains("\"Typing", game.Run("show"));
            // Four seconds in, the player's reply is only partly typed: a non-empty proper prefix
            // of the line, with the actual text as the failure message.
            game.Run("wait 4");
            Text typed = game.Find<Text>("OutMessage");
            const string line = "Got it. Is the folder locked?";
            Assert.True(typed.text.Length > 0 && typed.text.Length < line.Length && line.StartsWith(typed.text), typed.text);
            // Eight more seconds complete the reply, but chapter 1 is not downloaded until it is
            // sent.
            game.Run("wait 8");
            Assert.StartsWith(line, typed.text);
            Assert.False(ProgressManager.IsChapterDownloaded(1));

            // Sending clears the input and posts the line; six seconds later the download message
            // and the code reply arrive, and the download is saved and logged.
            game.Run("click Send", "wait 0.1");
            Assert.Equal(string.Empty, typed.text);
            Assert.NotNull(game.Commands.Find(line));
            game.Run("wait 6");
            Assert.NotNull(game.Commands.Find("chapter_1.zip (100%)"));
            Assert.NotNull(game.Commands.Find("Yes. The code is EL-19-SA"));
            Assert.True(ProgressManager.IsChapterDownloaded(1));
            Assert.Contains("received file: chapter_1.zip from: ELISA", Play.Log(game));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheAudioMessagePlaysAndPausesTheAiTrackAndSoundsFade()
    {
        using (var game = new GameScene())
        {
            Play.Folder(game, 1);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            game.Run("click CloseLevelButton", "click ChatButton", "click Elisa", "wait 1");
            SoundController sounds = SoundController.Instance;
            Text timer = game.Find<Text>("Timer");
            // The voice message is 75 s long, so the timer reads 0:00 / 1:15 before playing.
            Assert.Equal("0:00 / 1:15", timer.text);
            Assert.Equal("messageItemAudioPlayButton", Play.Sprite(game, "Play"));
            // Two seconds of playback give 0:02 and the pause icon, and the background music is
            // muted meanwhile.
            game.Run("click Play", "wait 2");
            Assert.Equal("0:02 / 1:15", timer.text);
            Assert.Equal("messageItemAudioPauseButton", Play.Sprite(game, "Play"));
            Assert.Matches(@"music: playing \d+\.\ds \(muted\)\n", game.Run("show"));
            // Pausing freezes the timer at 0:02 and unmutes the music.
            game.Run("click Play", "wait 1");
            Assert.Equal("0:02 / 1:15", timer.text);
            Assert.Matches(@"music: playing \d+\.\ds\n", game.Run("show"));
            // Resuming from 0:02 and waiting 75 s runs past the end, so the player resets to 0:00
            // and the play icon and unmutes the music.
            game.Run("click Play", "wait 75");
            Assert.Equal("0:00 / 1:15", timer.text);
            Assert.Equal("messageItemAudioPlayButton", Play.Sprite(game, "Play"));
            Assert.False(sounds.music.mute);
            // The file's voice note, played while Elisa's plays, mutes the music too, and gives it back.
            game.Run("click Play", "click file_1_0.txt", "click Open", "wait 0.1", "click Play", "wait 1");
            Assert.True(sounds.music.mute);
            game.Run("click Play");
            Assert.False(sounds.music.mute);

            // The fader takes the music to silence in about a second: near 0.5 at 0.5 s and
            // exactly 0 by 1.1 s.
            sounds.music.GetComponent<AudioFader>().Set(sounds.music, 1);
            game.Run("wait 0.5");
            Assert.InRange(sounds.music.volume, 0.45f, 0.55f);
            game.Run("wait 0.6");
            Assert.Equal(0f, sounds.music.volume);
            // The crash sound fades in: between 0.2 and 0.6 after 0.04 s, and full volume by 0.14
            // s.
            sounds.crash.Play(() => { });
            game.Run("wait 0.04");
            Assert.InRange(sounds.crash.volume, 0.2f, 0.6f);
            game.Run("wait 0.1");
            Assert.Equal(1f, sounds.crash.volume);
            // Ramping down again for the last fadeOutDuration of the clip, and silent once down.
            game.Run("wait 1.78");
            // At 1.92 s the volume is partway down; at 1.97 s it is 0 while the source still
            // reports playing.
            Assert.InRange(sounds.crash.volume, 0.3f, 0.7f);
            game.Run("wait 0.05");
            Assert.True(sounds.crash._source.isPlaying);
            Assert.Equal(0f, sounds.crash.volume);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void MariiasFinalMessageShowsTheCreditsOncePerInstall()
    {
        using (var game = new GameScene())
        {
            // In Russian, the final message shows translated and still brings the credits.
            game.Run("wait 5", "click LanguageButton", "wait 0.1", "click Russian");
            Play.Folder(game, 1);
            Play.Decrypt(game, "file_1_0.txt", Play.Level10);
            game.Run("click CloseLevelButton");
            Play.Decrypt(game, "file_1_1.txt", Play.Level11);
            // Chapter 2 is marked downloaded and unlocked straight through ProgressManager,
            // skipping its chat.
            ProgressManager.DownloadChapter(2);
            ProgressManager.UnlockChapter(2);
            game.Run("click CloseLevelButton", "click Chapter2", "wait 0.5");
            Play.Decrypt(game, "file_2_0.txt", "rclick tile_1_0");
            // Mariia's final part opens the chat, while Elisa's unread part blinks her name until she is picked.
            game.Run("click CloseLevelButton", "click ChatButton", "wait 4.5");
            Text elisa = game.Find<Text>("Элиза");
            // The name's colour is sampled here so that a different colour half a second later
            // shows it is blinking.
            Color blink = elisa.color;
            Assert.NotNull(game.Commands.Find("Это был последний файл. Теперь ты знаешь всё."));
            // The credits are not up 4.5 s after opening the chat but are by 5.5 s, together with
            // the TurnOn camera state and the vignette.
            Assert.Null(game.Commands.Find("Credits"));
            game.Run("wait 1");
            Assert.NotNull(game.Commands.Find("Credits"));
            Assert.Equal("TurnOn", game.Find<Animator>("Main Camera").state);
            Assert.True(game.Find<VignetteAndChromaticAberration>("Main Camera").enabled);
            // Exactly one web request is recorded, and the same request is printed in the screen
            // dump.
            Assert.Equal(new[] { "https://invitebot.example/sendinvite?user_id=76561190000000001&lang=3" }, WWW.requests);
            Assert.Contains("request sent: https://invitebot.example/sendinvite?user_id=76561190000000001&lang=3\n", game.Run("show"));
            game.Run("wait 0.5");
            Assert.NotEqual(blink, elisa.color);
            // Picking the blinking contact stops the blink and leaves its name dark, then shows
            // its message.
            game.Run("click Элиза", "wait 2");
            Assert.Equal(game.Builder.settings.darkColor, elisa.color);
            Assert.NotNull(game.Commands.Find("You found the last file. Thank you."));
            // Fifteen seconds later the credits are gone and the vignette is off again.
            game.Run("wait 15");
            Assert.Null(game.Commands.Find("Credits"));
            Assert.False(game.Find<VignetteAndChromaticAberration>("Main Camera").enabled);

            // After a restart the final message shows again, but the credits do not return, since
            // they were recorded as shown in the save.
            game.Restart();
            game.Login();
            game.Run("click ChatButton", "wait 6");
            Assert.NotNull(game.Commands.Find("That was the last file. Now you know everything."));
            Assert.Null(game.Commands.Find("Credits"));
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheVfxButtonSwitchesTheEffectsAndFrameRateAndAnErrorLiftsTheCap()
    {
        using (var game = new GameScene())
        {
            CameraController camera = game.Find<CameraController>("Main Camera");
            // At boot the colour-switching effect's Color is within 0 to 5 and pixelation is on at
            // 900x506.
            Assert.InRange(game.Find<CameraFilterPack_Color_Switching>("Main Camera").Color, 0, 5);
            Assert.Contains("Pixelation(900x506) on", game.Run("show"));
            game.Login();
            // Turning the effects off disables every camera effect and sets the frame rate target
            // to 60; turning them back on restores them and the cap of 25.
            game.Run("click VfxButton");
            Assert.All(camera.VFXs, fx => Assert.False(fx.enabled));
            Assert.Equal(60, Application.targetFrameRate);
            game.Run("click VfxButton");
            Assert.All(camera.VFXs, fx => Assert.True(fx.enabled));
            Assert.Equal(25, Application.targetFrameRate);
            Assert.Contains("switching vfx...", Play.Log(game));

            // Chapter 1 is marked downloaded directly; pressing Return at its code prompt lifts
            // the frame cap to 0, and within 0.25 s it is back to 25.
            ProgressManager.DownloadChapter(1);
            game.Run("click Chapter1", "key Return");
            Assert.Equal(0, Application.targetFrameRate);
            game.Run("wait 0.25");
            Assert.Equal(25, Application.targetFrameRate);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void TheClockBlinksItsColonAndClicksAboutOnceASecond()
    {
        using (var game = new GameScene())
        {
            // The first 0.6 s are skipped before sampling.
            game.Run("wait 0.6");
            Text clock = game.Find<Text>("Clock");
            AudioSource click = SoundController.Instance.clockClick._source;
            int clicks = 0;
            string shown = string.Empty;
            // The loop covers 500 steps of 0.02 s, ten seconds in all. A click is counted only
            // when the source goes from stopped to playing, so 8 to 11 clicks means about one per
            // second.
            for (int frame = 0; frame < 500; frame++)
            {
                bool wasPlaying = click.isPlaying;
                game.Run("wait 0.02");
                if (click.isPlaying && !wasPlaying) clicks++;
                // The separator character at index 2 is collected; exactly two distinct values,
                // colon and space, show the blink, and every sample must match HH:MM or HH MM.
                if (!shown.Contains(clock.text[2])) shown += clock.text[2];
                Assert.Matches(new Regex("^[0-2][0-9][: ][0-5][0-9]$"), clock.text);
            }
            Assert.InRange(clicks, 8, 11);
            Assert.Equal(2, shown.Length);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void MaskableTextDrawsOnlyTheLinesInsideTheViewport()
    {
        using (var game = new GameScene())
        {
            Text text = game.Find<Text>("NotesText");
            // Only the lines inside the viewport are put into the Text: at the top the start of
            // the notes shows and the last command does not.
            Assert.StartsWith("readme.txt\n\nclick NAME", text.text);
            Assert.DoesNotContain("click LogLogo", text.text);
            // Scrolling to 0 shows the end of the notes instead, with 30 to 40 lines drawn;
            // scrolling to 1 returns to the top.
            game.Run("scroll Notes 0");
            Assert.EndsWith("click LogLogo\nshow\n", text.text);
            Assert.DoesNotContain("readme.txt", text.text);
            Assert.InRange(Play.Count(text.text, "\n"), 30, 40);
            game.Run("scroll Notes 1");
            Assert.StartsWith("readme.txt\n", text.text);
            Assert.Contains("readme.txt", game.Run("show"));
            // A text shorter than the viewport is drawn whole, in place of the height probe.
            game.Builder.notes.SetText(new[] { "a", "b" });
            Assert.Equal("a\nb\n", text.text);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void SceneHelpersAnchorSpinTakeShotsAndLoadTheNextScene()
    {
        using (var game = new GameScene())
        {
            Assert.Contains("Edge: anchored at (7.89, 0.00)\n", game.Run("show"));
            var spinner = new Regex(@"Spinner: rotation (\d+)\n");
            int angle = int.Parse(spinner.Match(game.Run("show")).Groups[1].Value);
            game.Run("wait 0.02");
            // The spinner turns 2 degrees every 0.02 s with its angle decreasing; adding 360
            // before the modulo handles wrap-around, e.g. 1 to 359 gives (1 - 359 + 360) % 360 =
            // 2.
            Assert.Equal(2, (angle - int.Parse(spinner.Match(game.Run("show")).Groups[1].Value) + 360) % 360);

            // Pressing S takes a screenshot named s followed by one or two digits; the home path
            // is escaped so the regex matches it literally.
            game.Run("key S");
            // The shot goes to the Desktop folder in the user's home.
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            Assert.Matches(new Regex(@"Managers: screenshot " + Regex.Escape(home) + @"/Desktop/s\d{1,2}\.png, scene 0\n"), game.Run("show"));
            // The right arrow loads the next scene in the build, going from index 0 to 1.
            game.Run("key RightArrow");
            Assert.Contains(", scene 1\n", game.Run("show"));
            // The last scene in the build wraps round to the first.
            game.Run("key RightArrow");
            Assert.Contains(", scene 0\n", game.Run("show"));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
