using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the program does: fresh statics, as in a new process, and its own PlayerPrefs folder.
/// </summary>
public sealed class GameScene : IDisposable
{
    public readonly string SaveFolder;
    public SceneBuilder Builder { get; private set; }
    public Commands Commands { get; private set; }

    public GameScene() : this(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"))) { }

    GameScene(string saveFolder)
    {
        SaveFolder = saveFolder;
        Start();
    }

    void Start()
    {
        Engine.Reset();
        foreach (Type type in typeof(LevelController).Assembly.GetTypes()) ResetStatics(type);
        ResetStatics(typeof(I2.Loc.LocalizationManager));
        ResetStatics(typeof(Steamworks.SteamUserStats));
        Builder = SceneBuilder.Build(SaveFolder);
        Commands = new Commands(Builder);
    }

    /// <summary>Quits as the program does at the end of its input and starts again on the same save.</summary>
    public void Restart()
    {
        Commands.Quit();
        Start();
    }

    /// <summary>Each static field's value as its class initialiser left it, read before the first game runs.</summary>
    static readonly Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();

    /// <summary>
    /// Puts back the initial values (a new empty collection for a collection): the runtime runs a class
    /// initialiser only once, even when it is invoked again through reflection.
    /// </summary>
    static void ResetStatics(Type type)
    {
        if (type.Name.Contains('<') || type.ContainsGenericParameters) return;
        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (field.IsLiteral || field.IsInitOnly) continue;
            object value;
            if (!initial.TryGetValue(field, out value)) initial[field] = value = field.GetValue(null);
            field.SetValue(null, value is ICollection || value is HashSet<string> ? Activator.CreateInstance(value.GetType()) : value);
        }
    }

    /// <summary>Runs command lines as the program reads them; returns what they print.</summary>
    public string Run(params string[] lines)
    {
        return string.Concat(lines.Select(Commands.Run));
    }

    /// <summary>Boots and logs in, then waits for the desktop to settle.</summary>
    public void Login()
    {
        Run("wait 5", "click LoginButton", "wait 1");
    }

    public T Find<T>(string name) where T : Component
    {
        return Commands.Find(name).GetComponent<T>();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(SaveFolder)) Directory.Delete(SaveFolder, true);
    }
}
