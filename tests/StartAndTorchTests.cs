/*
 * Checks the main-menu fade into the game, how the start room is chosen, which rooms stay loaded
 * as the hero walks, and what holding jump at a torch does in rooms 1, 2, 3 and 8. Rooms are found
 * as their roomN(Clone) instances, and Starts checks the last logged start, the hero's place and
 * the current room. The expected x values follow from the hero walking 3 units per second from
 * each room's start: -3 in room 1, 12 in room 2, 22 in room 3 and 32 in room 8.
 */
using System;
using System.IO;
using System.Linq;
using Language;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartAndTorchTests : GameTest
{
    static T Get<T>(string path) => Find(path).GetComponent<T>();
    static bool On(string path) => Find(path) != null;
    /// <summary>
    /// Transform.Find also reaches inactive children, which GameObject.Find would not, so tests can
    /// assert that a torch part is inactive.
    /// </summary>
    static GameObject R(int room, string path) => Find("room" + room + "(Clone)").transform.Find(path).gameObject;
    static float X => Find("Hero").transform.position.x;
    static string S(string key) => YUtil.GetStringByKey(key);
    /// <summary>
    /// Counts the active Text objects under the canvas that show the string for key, that is, how
    /// many such toasts are on screen.
    /// </summary>
    static int Toasts(string key) => Find(Ui("")).GetComponentsInChildren<Text>().Count(t => t.text == S(key));
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// Save writes the prefs file, which Restart reads again, so the value survives a restart.
    /// </summary>
    static void Saved(int room) { PlayerPrefs.SetInt("Key_SavedRoomId", room); PlayerPrefs.Save(); }

    // Taps start and stops in the frame the game scene is built, before its Start.
    static Game Open()
    {
        // The start button is not there at 1.4 s and is fading in at 1.6 s, so it is tapped after
        // 1.6 s; polling in 0.01 s steps keeps the stop close to the frame the Game appears.
        Wait(1.6f);
        Cmd("click " + Ui("Button_start"));
        while (!Find("Game")) Wait(0.01f);
        return Get<Game>("Game");
    }

    void Starts(int room, float x)
    {
        // Takes the last Hero_Start_Game line, since each restart within one test appends another;
        // every start is expected with hp=3 and at height -0.6.
        Assert.EndsWith("startRoom=room" + room + " hp=3", Log.Split('\n').Last(l => l.Contains("Hero_Start_Game")).Trim());
        Assert.Equal(x, X, 2);
        Assert.Equal(-0.6f, Find("Hero").transform.position.y, 2);
        Assert.Equal(room, UserInfo.getIns().GetCurrentRoomId());
    }

    [Fact]
    public void MainMenuShowsStartThenFadesIntoTheGame()
    {
        Wait(1.4f);
        // At 1.4 s the start button is not there yet; at 1.6 s its text is fading in, and it is
        // fully opaque by 2.6 s.
        Assert.False(On(Ui("Button_start")));
        Wait(0.2f);
        var text = Get<Text>(Ui("Button_start/Text"));
        Assert.InRange(text.color.a, 0.01f, 0.3f);
        Wait(1f);
        Assert.Equal(1f, text.color.a, 3);
        Cmd("click " + Ui("Button_start"));
        // Tapping hides the button and fades the image to black over about a second; the
        // Main_Btn_Start event is logged only once the fade is done and the Hero exists.
        Assert.False(On(Ui("Button_start")));
        var img = Get<Image>(Ui("image"));
        Wait(0.5f);
        Assert.InRange(img.color.a, 0.1f, 0.9f);
        Assert.DoesNotContain("Main_Btn_Start", Log);
        Wait(0.55f);
        Assert.Equal(Color.black, img.color);
        Assert.NotNull(Find("Hero"));
        Assert.Contains("Umeng.Event Main_Btn_Start", Log);
    }

    [Fact]
    public void GameStartLoadsSaveMusicLanguageAndRoomOne()
    {
        // The saved Key_Hp of 2 shows up in the start log, and with no language set the strings
        // come from the Chinese table.
        PlayerPrefs.SetInt("Key_Hp", 2);
        LanguageService.Instance.Language = null;
        StartGame();
        var bgm = AudioCtrl.Ins.GetComponentsInChildren<AudioSource>()[0];
        Assert.True(bgm.isPlaying);
        Assert.Same(AudioVar.Ins.bgWind, bgm.clip);
        Assert.Equal("火把点亮失败", S("Msg.TorchLightFail"));
        // At first only room 1 and its link, room 2, are loaded.
        Assert.True(On("room1(Clone)") && On("room2(Clone)") && !On("room3(Clone)"));
        Assert.Equal(-3f, X, 2);
        Assert.Equal(-0.6f, Find("Hero").transform.position.y, 2);
        Assert.Contains("Umeng.Event Hero_Start_Game startSource=MainScene startRoom=room1 hp=2", Log);
        Assert.Equal(1, UserInfo.getIns().GetCurrentRoomId());
    }

    [Fact]
    public void StartRoomFallsBackTeleportFirstRoomSavedRoomOne()
    {
        // The teleport id wins over the saved room: the hero starts in room 3 at x 22, with its
        // links 2 and 8 loaded.
        YUtil.teleportRoomId = 3;
        Saved(2);
        StartGame();
        Starts(3, 22);
        Assert.True(On("room2(Clone)") && On("room8(Clone)"));
        // The next start is back in saved room 2 although the test never clears the teleport id,
        // so the id is used only once; id 5 is not taken at all.
        Restart(); StartGame();
        Starts(2, 12);
        YUtil.teleportRoomId = 5;
        Restart(); StartGame();
        Starts(2, 12);
        // A firstRoom set before Start is ignored in the game-test mode and taken outside it (room
        // 8 at x 32).
        Restart(); Open().firstRoom = 8; Wait(0.1f);
        Starts(2, 12);
        YUtil.isGameTest = false;
        Restart(); Open().firstRoom = 8; Wait(0.1f);
        Starts(8, 32);
        // A saved room 5 is not used, and the start falls back to room 1 at -3.
        Saved(5);
        Restart(); StartGame();
        Starts(1, -3);
        // A room with no torch object still places the hero (room 1: its start point) and logs the start.
        var torch = Resources.Load<GameObject>("Prefabs/Rooms/room1").transform.Find("torch").gameObject;
        // Renaming the prefab's torch child hides it from lookups by name in every new instance;
        // the finally restores the name for later starts.
        torch.name = "lamp";
        // Splitting on the event name gives one more piece than there are occurrences, so one more
        // start adds exactly one piece.
        int starts = Log.Split("Hero_Start_Game").Length;
        try { Restart(); StartGame(); Starts(1, -3); Assert.Equal(starts + 1, Log.Split("Hero_Start_Game").Length); }
        finally { torch.name = "torch"; }
    }

    [Fact]
    public void LoadAllLoadsEveryRoomAndPrintsChests()
    {
        // isLoadAll, set before Start, loads every room, here 1, 2, 3 and 8, and logs each chest,
        // such as the one in room 3.
        Open().isLoadAll = true;
        Wait(0.5f);
        Assert.All(new[] { 1, 2, 3, 8 }, i => Assert.True(On("room" + i + "(Clone)")));
        Assert.Contains("room3 chestId:1 itemId:1", Log);
    }

    [Fact]
    public void WalkingIntoRoomsLoadsLinksAndUnloadsTheRest()
    {
        StartGame();
        // 3 s to the right moves the hero from -3 to 6, into room 2, where rooms 1 and 3 are
        // loaded and room 8 is not; 3.1 s more reaches room 3, which unloads room 1 and loads its
        // links 2 and 8.
        Hold("right", 3f);
        Assert.Equal(6f, X, 1);
        Assert.Equal(2, UserInfo.getIns().GetCurrentRoomId());
        Assert.True(On("room1(Clone)") && On("room3(Clone)") && !On("room8(Clone)"));
        Hold("right", 3.1f);
        Assert.Equal(3, UserInfo.getIns().GetCurrentRoomId());
        Assert.True(!On("room1(Clone)") && On("room2(Clone)") && On("room8(Clone)"));
    }

    [Fact]
    public void RoomOneTorchIsTakenAndStaysTaken()
    {
        StartGame();
        // 5/3 s at 3 units per second moves the hero 5 units, from -3 to x 2, to room 1's torch.
        Hold("right", 5 / 3f);
        Cmd("down " + Ui("game/Button_jump"));
        Wait(1f);
        var bar = R(1, "torch/progressBar");
        Assert.True(bar.activeSelf);
        // One second of holding fills the bar about half way, so lighting takes about 2 s, hence
        // the 2.1 s holds; releasing early hides and empties the bar.
        Assert.InRange(bar.GetComponent<ProgressBar>().getProgress(), 0.4f, 0.6f);
        Cmd("up " + Ui("game/Button_jump"));
        Wait(0.1f);
        Assert.False(bar.activeSelf);
        Assert.Equal(0f, bar.GetComponent<ProgressBar>().getProgress());
        Hold("jump", 2.1f);
        Assert.False(R(1, "torch").activeSelf);
        Assert.True(On("Hero/torch"));
        // Taking room 1's torch costs no torch (still 20), sets the start-room state to 1, and the
        // torch stays taken after a restart.
        Assert.Equal(1, Pref(StartRoom.Key_StartRoomState));
        Assert.Equal(20, UserInfo.getIns().GetTorchNum());
        Restart(); StartGame();
        Assert.False(R(1, "torch").activeSelf);
        Assert.True(On("Hero/torch"));
    }

    [Fact]
    public void RoomTwoTorchLightsSavesEndsGuideAndResavesOnReentry()
    {
        StartGame();
        // 5 s to the right reaches x 12 in room 2. Lighting its torch costs one torch (19), saves
        // the room as lit and as the saved room, shows one save toast, hides the guide and sets
        // the start-room state to 2.
        Hold("right", 5f);
        Hold("jump", 2.1f);
        Assert.Equal(19, UserInfo.getIns().GetTorchNum());
        Assert.True(R(2, "torch/torch_fire").activeSelf && R(2, "torch/torch_light").activeSelf);
        Assert.Contains("{\"roomId\":2,\"torchLighted\":true}", File.ReadAllText(SaveDir + "/RoomInfo.txt"));
        Assert.Equal(2, Pref("Key_SavedRoomId"));
        Assert.Equal(1, Toasts("Msg.GameSave"));
        Assert.False(R(2, "guide").activeSelf);
        Assert.Equal(2, Pref(StartRoom.Key_StartRoomState));
        // After 1.6 s the first toast is gone; leaving and re-entering room 2 saves again with one
        // new toast, but with HP at 0 re-entry saves nothing.
        Wait(1.6f);
        Hold("left", 0.5f);
        Hold("right", 0.5f);
        Wait(0.2f);
        Assert.Equal(1, Toasts("Msg.GameSave"));
        Wait(1.6f);
        UserInfo.getIns().HPChange(-3);
        Hold("left", 0.5f);
        Hold("right", 0.5f);
        Wait(0.2f);
        Assert.Equal(0, Toasts("Msg.GameSave"));
        // After a restart, the game starts in room 2 with its torch lit and still 19 torches.
        Restart(); StartGame();
        Starts(2, 12);
        Assert.True(R(2, "torch/torch_fire").activeSelf);
        Assert.False(R(2, "guide").activeSelf);
        Assert.Equal(19, UserInfo.getIns().GetTorchNum());
    }

    [Fact]
    public void NoTorchOpensBuyPopupAndCancelFails()
    {
        // With no torches and the hero in room 3, holding jump opens the buy popup for torches; in
        // the game-test mode, buy and video both refuse with a toast.
        PlayerPrefs.SetInt("Key_Torch", 0);
        Saved(3);
        StartGame();
        Hold("jump", 2.1f);
        string p = Ui("PopupBuyProp(Clone)/popup/");
        Assert.Equal("Props.Torch", Get<Image>(p + "image").sprite.name);
        Assert.Equal("Props.Torch", Get<Image>(p + "Button_Buy/icon").sprite.name);
        Assert.Equal(S("BuyTorch.Props.Torch"), Get<Text>(p + "Text_info").text);
        Cmd("click " + p + "Button_Buy");
        Cmd("click " + p + "Button_video");
        Assert.Equal(2, Toasts("Msg.NotAvailable"));
        // Cancelling closes the popup with a light-fail toast and leaves the torch unlit; the hero
        // can still walk, 0.5 s from x 22 to 23.5.
        Cmd("click " + p + "Button_cancel");
        Wait(0.1f);
        Assert.False(On(Ui("PopupBuyProp(Clone)")));
        Assert.Equal(1, Toasts("Msg.TorchLightFail"));
        Assert.False(R(3, "torch/progressBar").activeSelf || R(3, "torch/torch_fire").activeSelf);
        Hold("right", 0.5f);
        Assert.Equal(23.5f, X, 1);
    }

    [Fact]
    public void MuralRoomTorchOpensPictureShare()
    {
        // Lighting room 8's torch costs one torch and opens the mural share popup with mural 1.
        Saved(8);
        StartGame();
        Hold("jump", 2.1f);
        Wait(0.1f);
        Assert.Equal(19, UserInfo.getIns().GetTorchNum());
        Assert.True(R(8, "torch/torch_fire").activeSelf);
        Assert.True(On(Ui("PopupPictureShare(Clone)/image/bihua1")));
    }
}
