// Test base: each test starts from a fresh save folder and the main scene, loaded as the Player loads it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string SaveDir = Directory.CreateTempSubdirectory("save").FullName;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter stdout = Console.Out;

    protected GameTest()
    {
        Console.SetOut(log);
        NewUserInfo();
        YUtil.isLeftClicked = YUtil.isRightClicked = YUtil.isJumpClicked = YUtil.isFromIAPSuccess = false;
        YUtil.teleportRoomId = 0;
        YUtil.isGameTest = true;
        YUtil.isIAPON = YUtil.isVideoAdsON = false;
        StandInStore.Paying = false;
        Restart();
    }

    /// <summary>An app restart on the same save folder: the prefs read again from their file, the main menu loaded.</summary>
    protected void Restart()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir + "/other");
        PlayerPrefs.GetInt("");
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
        Engine.Reset();
        YUtil.isHeroCanResponse = true;
        Host.Start();
    }

    protected static void NewUserInfo() =>
        typeof(UserInfo).GetField("m_userInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

    protected string Log => log.ToString();
    protected static void Cmd(string line) => Host.Command(line);
    protected static void Wait(float seconds) => Engine.Run(seconds);
    protected static GameObject Find(string path) => GameObject.Find(path);
    protected static string Ui(string path) => "CanvasNode/UICanvas/" + path;

    /// <summary>Taps start on the main menu and waits until the game scene has started.</summary>
    protected static void StartGame()
    {
        Wait(1.6f);
        Cmd("click " + Ui("Button_start"));
        Wait(1.2f);
    }

    /// <summary>Holds a hero button (left, right, jump) for the given seconds.</summary>
    protected static void Hold(string button, float seconds)
    {
        Cmd("down " + Ui("game/Button_" + button));
        Wait(seconds);
        Cmd("up " + Ui("game/Button_" + button));
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Directory.Delete(SaveDir, true);
        // The engine, like Unity, logs a script's exception and goes on: no test may leave one.
        Assert.DoesNotContain("Error: System.", Log);
    }
}
