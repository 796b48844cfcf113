/*
 * Drives a terminal-style log in the UI. Callers queue lines with an optional delay, and one
 * coroutine started in Awake takes them one at a time, waits that line's delay, numbers it and
 * appends it to a rolling view capped at logMaxLinesCount lines. The Commands region holds fixed
 * sequences for desktop, chat, file and level events; they only enqueue, so their delays add up
 * one after another. Separately, decryption keys from completed levels are appended to a log kept
 * in PlayerPrefsExt, which is written on focus change, on quit and on level completion, and
 * onSavedLogUpdate is raised after each write.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;
public class LogManager : MonoBehaviour
{
    private const string PP_LOG = "PP_LOG";
    private const string LEVEL_CODE_KEY = "LEVEL_CODE_KEY";
    /// <summary>
    /// Starts as an empty lambda so it can be invoked without a null check; subscribers add
    /// themselves with +=.
    /// </summary>
    public static System.Action onSavedLogUpdate = () => { };

    /// <summary>
    /// Set in Awake to the most recently woken instance; static callers such as
    /// NotificationsManager reach the log through it.
    /// </summary>
    public static LogManager Instance;
    /// <summary>
    /// The live view keeps at most this many lines; older ones scroll out.
    /// </summary>
    public int logMaxLinesCount;

    public Text logLiveText;
    /// <summary>
    /// Lines currently shown, oldest first; UpdateLiveLog joins them in this order.
    /// </summary>
    private Queue<string> liveLogQueue = new Queue<string>();

    /// <summary>
    /// Lines not yet shown. DelayedLogWorker drains one per pass, so each delay is counted from
    /// when the previous line appeared.
    /// </summary>
    private Queue<LogMessage> delayedLogQueue = new Queue<LogMessage>();
    /// <summary>
    /// Key lines waiting to be appended to the saved log; emptied after every SaveLog.
    /// </summary>
    private string logToSave = string.Empty;

    private StreamWriter writer;
    private StreamReader reader;

    public void Awake ()
    {
        Instance = this;
        logLiveText.text = string.Empty;
        // Subscribed here and removed in OnDestroy, so the static event keeps no reference to a
        // destroyed instance.
        LoginController.onLoginSuccess += OnLoginSuccess;
        StartCoroutine(DelayedLogWorker());
    }

    void OnDestroy()
    {
        LoginController.onLoginSuccess -= OnLoginSuccess;
    }

    private void OnLoginSuccess ()
    {
        // After a successful login, the live text is shown only when LoginController.JamesLogedIn
        // is true.
        logLiveText.enabled = LoginController.JamesLogedIn;
    }

    public void Log(string text)
    {
        Log(text, 0);
    }

    public void Log (string text, float delay)
    {
        // Only enqueues. The line appears later through DelayedLogWorker, never during this call.
        delayedLogQueue.Enqueue(new LogMessage(text, delay));
    }

    private struct LogMessage
    {
        public string message;
        public float delay;

        public LogMessage (string _message, float _delay)
        {
            this.message = _message;
            this.delay = _delay;
        }

        public override string ToString ()
        {
            return this.message;
        }
    }

    void UpdateLiveLog ()
    {
        string logText = string.Empty;
        // Every entry already ends with a newline added in DelayedLogWorker, so plain
        // concatenation gives one line per entry.
        foreach (var item in liveLogQueue)
        {
            logText += item;
        }

        logLiveText.text = logText;
    }


    /// <summary>
    /// Running sequence number for shown lines, advanced by getId.
    /// </summary>
    private int _i;
    IEnumerator<YieldInstruction> DelayedLogWorker ()
    {
        while (true)
        {
            if (delayedLogQueue.Count > 0)
            {
                LogMessage delayedLog = delayedLogQueue.Dequeue();
                // The whole queue waits here, so later lines are pushed back by the sum of earlier
                // delays. For example, DesktopLoad's delays of 0.3, 0, 0.5 and 1 put its fourth
                // line at least 1.8 s after the call.
                yield return new WaitForSeconds(delayedLog.delay);
                string logText = getId() + delayedLog.message + '\n';
                liveLogQueue.Enqueue(logText);

                // Trims after enqueueing, so at most logMaxLinesCount lines stay visible.
                if (liveLogQueue.Count > logMaxLinesCount)
                {
                    liveLogQueue.Dequeue();
                }

                UpdateLiveLog();
            }
            // Yields a frame on every loop so the endless loop does not stall the main thread; at
            // most one line is shown per pass.
            yield return null;
        }
    }

    private string getId()
    {
        // D10 zero-pads to ten digits, so the eighth line shown begins "0000000007 | ".
        string id = _i.ToString("D10") + " | ";
        _i++;
        return id;
    }

    private string getTimeStamp ()
    {
        // Month and day without padding, then 24-hour time, e.g. "3-7 14:05:09 | ".
        return System.DateTime.Now.ToString("M-d HH:mm:ss") + " | " ;
    }
    private string HighlightText(string text)
    {
        // Rich-text color tag: white with alpha 0x60, about 38% opacity.
        return "<color=#ffffff60>" + text + "</color>";
    }

    void OnApplicationFocus(bool focus)
    {
        // Runs both when focus is gained and when it is lost, so the saved log is rewritten on
        // every focus change.
        SaveLog();
    }

    void OnApplicationQuit()
    {
        SaveLog();
    }

    public void SaveLog()
    {

        // Appends the pending key lines to the stored text rather than replacing it; with nothing
        // pending, the stored text is written back unchanged.
        PlayerPrefsExt.SetString(PP_LOG, GetLogText() + logToSave);
        onSavedLogUpdate();

        // Cleared after the write so the same key lines are not appended again on the next save.
        logToSave = string.Empty;
    }

    public string GetLogText ()
    {
        if (PlayerPrefsExt.HasKey(PP_LOG))
        {
            return PlayerPrefsExt.GetString(PP_LOG);
        }
        else
        {
            return string.Empty;
        }
    }

    #region Commands

    public void EmptyLog()
    {
        // An empty message still gets an id and a newline, so it shows as a numbered blank
        // separator line.
        Log(string.Empty);
    }

    public void SystemCrash()
    {
        // Queues a fixed burst of lines with short, staggered delays; the strings that follow are
        // displayed exactly as written.
        Log("system crash");
        Log("something went wros̵̢̧̰͇͍̦͕͍̯̝͇̬̩̀͠d̷̙͖͆͂͒̇̍̍͘ģ̷̙̙̟̦͉̫́̎͑̉̂͌̓̒̄̚d̶̡̢͙͕̮̲̮̱͔͇͍̜̳͔̏̂̄̉͊́̌̐̓͆̊̔̚̕͜ṣ",0);
        Log("s̵̢̧̰͇͍̦͕͍̯̝͇̬̩̀͠d̷̙͖͆͂͒̇̍̍͘ģ̷̙̙̟̦͉̫́̎͑̉̂͌̓̒̄̚d", 0.1f);
        Log("x̶͖͇̤̪̻̣̖͕͓͕̋̾͋́́̈x̵̨̧͖̥̰͙̺̦͉̲̱͎̥͖̃̓́̿̿̀̀͌̌͊͒̈́̂͝ͅç̶̡̧͕̦̝̪̦̭̟̣͑̃̔̈́̈́͐̐̏͌̈͊͒͘͘͜͝z̶̩̆̑͌̓͌̍͘ͅf̸̰̖͇̮͚̬͚͎̣͋a̶̢̧̧̜̙̙̲̦̺̟͎̰̣̘͆́͜s̷͔̬͙̲͈̼̳͖͍͈͉͙͓͈̉͌̊̚", 0.1f);
        Log("̵̨̧͖̥̰͙̺̦͉̲̱͎̥͖̃̓́̿̿̀̀͌̌͊͒̈́̂͝ͅç̶̡̧͕̦̝̪̦̭̟̣͑̃̔̈́̈́͐̐̏͌̈͊͒͘͘͜͝z̶̩̆̑͌̓͌̍͘ͅf", 0.2f);
        Log("̶̡̧͕̦̝̪̦̭̟̣͑̃̔̈́̈́͐̐̏͌̈͊͒͘͘͜͝z̶̩̆̑͌̓͌̍͘ͅf", 0.1f);
        Log("t̵̢̠͉̭̠̻̫̻̫̺̬̻̩̿̓͛̓̊͗̊͋́̍͆̈̚͜͜͝͝ë̵͈͓̗̮̙̲́̾̑̃́́̉̃̉̐̈̕̚͜x̷̛̲̺̙̳̟͕̯̱̜̘̤̿͗ͅ ̵̡̧̨̮͙͕̿͒̅̒̅̚̕d̷̨̙͔̬͉̙̠̰͔͍̻̹̝̪̯̔̅́́́͝f̴̺̟̪̥͕͚̥͋̈́͂̌̈́̈̎̐͛́͠h̴̼̥͎̫͆̅̓̎̏̓̀͋̎̕̚̚̚ ̷̧͖͕̬̬̜̼̠͇̟̠̇̀́̈̐̉̕͜͠a̶̡̢̙̰͓̦͎̗̟͎̯͍̳̅̓̽́̏̊̊̉̉̿̆͘͝ͅͅb̴̡̢̗͉̲̥̟̟͙͓̙̱͈̯̀̐͠ ̸̨͈̩͚̼̗̖̃́͝ǫ̶̛̤̳̠͚̳̪̀̿̓̇̓͊̈́͐́̊͒͑͘̕s̷̡͇̺͔̺͚̩̟̳̣̲̾̀ ̵̧̞̄͊͑̃̃͛̏̑̃̃");
        Log("1̵͙̻̪̀͌͋̀͂̑͌͗̕͠͝͠", 0.12f);
        Log("2̵̭̳̺̹̙͎͐̍͛͌̐̇͘", 0.1f);
        Log("3̵͓̥͓͚͖͈̃̆͊̀͂̑̈́̒̌̂̆͆", 0.02f);
        Log("4̷̛̬̓̋̈́̄̿̎͆̍̽͐̋");
        Log("5̴̗͖̮͚͔͕͓̈͌͊̊̔͜͜͝", 0.2f);
        Log("6̸̡̮̺̟̹͕̯͈͔͖͙̯̉̇̄́̂̽̏̀̕", 0.11f);
        Log("7̴̞͖͒̃", 0.08f);
        Log("8̸̙̱̭̖͍̹̱͖̰͙̱̪͓̇͌͊͑̍̀͝");
        Log("9̴̧̢͍̙̘̙̩̘̋̎́̓̉͝");
        Log("ţ̶̺̖̰̲͓͖͈͑͊̈̋̅͂́͌ẹ̷̻̗͙̲͕̙̳̃̀͊̐̏͆͊̄͝r̵̦̟͈̟͖͙̳̬̰͉͗͌m̵̧̼̮̳͔̗̼̟̙͎̃̐͐̍ḯ̵͚̖͈͉̒̽̇̿̑͌̌̄͐́̽a̸̠̝̠̥̥̫͍̞͈͕̎ͅt̵͉̻̲̝̮͈̄͌̓͌̅̍̇̅ͅȩ̵̡̘̥͔͇̗̫͔̙̎̚", 0.1f);

    }

    public void DesktopLoad()
    {
        Log("system booting", 0.3f);
        Log("kernel loaded");
        Log("render system loaded", 0.5f);
        Log("core processes initializing", 1);
        Log("loading.", 0.2f);
        Log("loading..", 0.2f);
        Log("loading...", 0.2f);
        Log("waiting for input");
        EmptyLog();
    }

    public void LogoutClick()
    {
        Log("logout requested...");
        Log("done", 0.5f);
        EmptyLog();
    }

    public void SoundsClick()
    {
        Log("switching sounds...");
        Log("done", 0.3f);
        EmptyLog();
    }

    public void MusicClick()
    {
        Log("switching music...");
        Log("done", 0.3f);
        EmptyLog();
    }

    public void EffectsClick()
    {
        Log("switching vfx...");
        Log("updating render system", 0.1f);
        Log("done", 0.2f);
        EmptyLog();
    }

    public void QuitLevelClick(string levelName)
    {
        Log("decryption stopped");
        Log("releasing descrypting resources", 0.1f);
        Log(".",0.1f);
        Log("..",0.1f);
        Log("...",0.1f);
    }

    public void LoadFolder(string folderName)
    {
        Log("load folder " + folderName);
        Log("checking content", 0.1f);
        Log(folderName + " loaded");
        EmptyLog();
    }

    public void CloseFolder(string folderName)
    {
        Log(folderName + " closed");
    }

    public void LoadChat()
    {
        Log("loading chat system");
        Log("fetching messages");
        Log("initializing profile", 0.05f);
        Log("loading contact list", 0.2f);
        Log(".", 0.1f);
        Log("..", 0.1f);
        Log("...", 0.1f);
        Log("done", 0.2f);
        EmptyLog();
    }

    public void CloseChat()
    {
        Log("chat.e closed");
    }

    public void ChatNotificationAppeared()
    {
        // Called by NotificationsManager when a pending notification is released on entering
        // desktop mode.
        Log("fetching messages", 0.3f);
        Log(".", 0.2f);
        Log("..", 0.2f);
        Log("...", 0.2f);
        Log("new message available");
        EmptyLog();
    }

    public void LoadChatContact(string contactName)
    {
        Log("loading messages: " + contactName);
        Log(".");
        Log("..");
        Log("...");
        Log("done");
    }

    public void SendMessage(string contactName)
    {
        Log("sending message: " + contactName);
        Log(".");
        Log("..");
        Log("...");
        Log("done");
    }

    public void MessageReceived(string contactName)
    {
        Log("received message: " + contactName);
    }

    public void FileDownloadStarted(string fileName, string contactName)
    {
        Log("receiving file: " + fileName + " from: " + contactName);
    }

    public void FileDownloadProgress(string percentage)
    {
        // Expects the number as text without the percent sign; each call takes its own queue slot
        // and at least one frame.
        Log(percentage + "%");
    }

    public void FileDownloadFinished(string fileName, string contactName)
    {
        Log("received file: " + fileName + " from: " + contactName);
    }

    public void WaitingForInput()
    {
        Log("waiting for input...");
        EmptyLog();
    }

    public void LoadFile(string fileName)
    {
        Log("load file " + fileName);
        Log("checking content");
        Log(fileName + " loaded");
        EmptyLog();
    }

    public void CloseFile(string fileName)
    {
        Log("file " + fileName + " closed");
        EmptyLog();
    }

    public void LoadLevel(string fileName)
    {
        Log("load " + fileName);
        Log("initializing decryption systems");
        Log("loading environment",0.1f);
        Log("loading crypto-blocks", 0.15f);
        Log(".", 0.1f);
        Log("..", 0.1f);
        Log("...", 0.1f);
        Log("decryption system loaded");
        Log("waiting for input");
        EmptyLog();
    }

    public void LevelCompleted(string fileName, string code)
    {
        Log("decryption success");
        // Only a non-empty code is shown and saved; with a null or empty code, the method logs
        // just success and shutdown.
        if (!string.IsNullOrEmpty(code))
        {
            // The key is colored in both the live line and the saved copy, so the saved log keeps
            // the rich-text tags.
            string log_message = fileName + " decryption key: " + HighlightText(code);
            Log(log_message);
            // The newline keeps saved entries on separate lines. SaveLog runs at once, so the key
            // is stored without waiting for a focus change or quit.
            logToSave += log_message + '\n';
            SaveLog();
        }
        Log("decryption system system shutting down");
        Log(".");
        Log("..");
        Log("...");
        EmptyLog();
    }

    public void TileClicked(string objectId)
    {
        // Remove(0,1) drops the first character of the id, so "b12" logs "block 12 activated"; an
        // empty id throws ArgumentOutOfRangeException.
        Log("block " + objectId.Remove(0,1) + " activated");
    }

    public void TileNumberUpdated(string objectId, string blocksLeft)
    {
        Log(objectId.Remove(0, 1) + ": " + blocksLeft + " blocks left");
    }

    public void ReloadLevel(string fileName)
    {
        Log("reloading descrypting resources");
        Log(".");
        Log("..");
        Log("...");
    }

    public void LevelErrored()
    {
        Log("critical m̸̗̱̮̗̣̗̼͙̞̜̭̖͈͋̿̍̈́ͅǫ̵͖̱̥̣͍̻̞͇͖̻͆̋̆͑̀̈́͒͒̈́͌̌͘͜͝͠v̷̛̩̞̜͚̗̰̓̇̈́̈̊̂̃͌͋͝ę̷͙͓̘̹͖͋");
        Log(HighlightText("full decryption failed"));
        Log("can't unlock all blocks");
        EmptyLog();
    }

    #endregion

}
