using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from the start (the example's scene builders and player) against the server
/// stand-in, which runs in-process on a free port for the whole test run.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly GameServer Server = StartServer();

    protected readonly StringWriter Output = new StringWriter();
    protected Player Player;

    static GameServer StartServer()
    {
        GameServer server = new GameServer(0);
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        return server;
    }

    /// <summary>
    /// A fresh start of the game in this process: every object and singleton is gone, as after the
    /// app is closed. A fresh device also forgets the saved session and progress.
    /// </summary>
    protected Player StartGame(bool freshDevice = true)
    {
        PlayerLoop.Reset();
        foreach (Type type in typeof(Service).Assembly.GetTypes())
        {
            Type baseType = type.BaseType;
            if (baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                baseType.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        // The SDK stand-ins' listeners (Vungle, AdColony ...) and sign-ins belong to the app that closed.
        foreach (Type type in typeof(Vungle).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
            {
                if (!field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        PlayerLoop.PrefsPath = Path.Combine(Path.GetTempPath(), "GameTests.PlayerPrefs." + Server.Port + ".json");
        if (freshDevice)
            File.Delete(PlayerLoop.PrefsPath);

        // The game's Debug.Log lines go to the console; the test reads them with the player's.
        Console.SetOut(Output);
        Player = new Player(Output);
        Player.Start();
        return Player;
    }

    /// <summary>From here on the shared server stand-in keeps its state in a file, as the program does.</summary>
    protected static void KeepServerState()
    {
        Server.StatePath = Path.Combine(Path.GetTempPath(), "GameTests.GameServer." + Server.Port + ".json");
    }

    /// <summary>
    /// A new start of the server stand-in from the file that the shared one keeps since KeepServerState; the game
    /// reaches the new one until the test ends.
    /// </summary>
    protected static void RestartServer()
    {
        GameServer server = new GameServer(0) { StatePath = Server.StatePath };
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
    }

    /// <summary>An exception in the game's code is logged as Unity logs it; here it fails the test.</summary>
    public void Dispose()
    {
        Server.StatePath = null;
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port);
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        string output = Output.ToString();
        int at = output.IndexOf("Exception");
        Assert.True(at < 0, at < 0 ? "" : output.Substring(Math.Max(0, at - 100), Math.Min(600, output.Length - Math.Max(0, at - 100))));
    }

    /// <summary>Starts a fresh device and plays as a new guest up to the game screen.</summary>
    protected Player StartAsGuest()
    {
        StartGame();
        Player.Run("press LoginManager.OnBtnLoginForGuest");
        Player.Wait(1f);
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        return Player;
    }

    protected static T Find<T>(int n = 1) where T : Component
    {
        return (T)Player.Find(typeof(T).Name + "#" + n);
    }

    /// <summary>Taps the menu's tab: "Work", "PetShop" or "House".</summary>
    protected void OpenTab(string tab)
    {
        Player.Run("set GameManager._" + tab.ToLower() + "Toggle on");
        Player.Run("press GameManager.OnToggle" + tab);
    }

    /// <summary>Presses the list item of that id in that list.</summary>
    protected void PressItem(Transform list, int id, string method)
    {
        for (int n = 1; ; n++)
        {
            ScrollItem_Common item = Find<ScrollItem_Common>(n);
            foreach (Transform child in list)
            {
                if (child.gameObject == item.gameObject && item.GetDBID == id)
                {
                    Player.Run("press ScrollItem_Common#" + n + "." + method);
                    return;
                }
            }
        }
    }

    /// <summary>The popup on top, as the back key sees it.</summary>
    protected static PopupBase TopPopup()
    {
        var popups = PopupManager.Instance.PopupList;
        return popups.Count == 0 ? null : popups[popups.Count - 1].GetComponent<PopupBase>();
    }
}
