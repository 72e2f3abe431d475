/*
 * Drives the in-game popups by clicking their canvas paths and checks what each one changes: the
 * HUD torch count, pausing, the shop, the map and teleport, sound options and links, the mural
 * gallery and share popup, and game over. Every test starts a game first, and popups are reached
 * through P, which turns a path under a prefab clone into its full canvas path. Most clicks are
 * followed by a 0.05 s wait so the popup can react, and Free is checked after a popup closes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// Inserts (Clone) after the first path segment, since popups are instantiated prefabs:
    /// "PopupMap/closeBtn" becomes "PopupMap(Clone)/closeBtn" and "Toast" becomes "Toast(Clone)",
    /// both then prefixed with the canvas path by Ui.
    /// </summary>
    static string P(string p) => Ui(p.Contains('/') ? p.Insert(p.IndexOf('/'), "(Clone)") : p + "(Clone)");
    static void Click(string p) { Cmd("click " + P(p)); Wait(0.05f); }
    static bool On(string p) => Find(P(p)) != null;
    static T Get<T>(string p) => Find(P(p)).GetComponent<T>();
    static string Text(string p) => Get<Text>(p).text;
    /// <summary>
    /// These tests read index 0 as the music source and index 2 for the button sound clip, in the
    /// order of the AudioCtrl hierarchy.
    /// </summary>
    static AudioSource[] Audio => Find("AudioCtrl").GetComponentsInChildren<AudioSource>();
    static string Str(string key) => YUtil.GetStringByKey(key);
    /// <summary>
    /// Marks rooms lit directly in the user data, without walking to their torches.
    /// </summary>
    static void Lit(params int[] ids) { foreach (int i in ids) UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = i, torchLighted = true }); }
    static void Tap(string b) { Cmd("click " + Ui("game/Button_" + b)); Wait(0.05f); }
    static void Pause(string b) { Tap("stop"); Click("PopupPause/Button_" + b); }
    /// <summary>
    /// Popups that pause set timeScale to 0 (see the stop and map checks), so after one closes,
    /// hero input and a time scale of 1 must both be back.
    /// </summary>
    static void Free() { Assert.True(YUtil.isHeroCanResponse); Assert.Equal(1, Time.timeScale); }
    /// <summary>
    /// The main menu is back once its MainUI object exists.
    /// </summary>
    static bool Home => Find("MainUI") != null;

    [Fact]
    public void HudFollowsTorchesOpensPopupsAndStopsMusic()
    {
        StartGame();
        var fire = Find(Ui("game/fire/Text")).GetComponent<Text>();
        // A new save starts with 20 torches; after TorchNumChange(-3), one short wait is enough
        // for the HUD to show 17.
        Assert.Equal("20", fire.text);
        UserInfo.getIns().TorchNumChange(-3);
        Wait(0.05f);
        Assert.Equal("17", fire.text);
        Tap("map");
        Assert.True(On("PopupMap"));
        Click("PopupMap/closeBtn");
        // With isFromIAPSuccess set, the first pause command opens no pause popup and clears the
        // flag; only the next pause opens it.
        YUtil.isFromIAPSuccess = true;
        Cmd("pause");
        Wait(0.05f);
        Assert.False(On("PopupPause") || YUtil.isFromIAPSuccess);
        Cmd("pause");
        Wait(0.05f);
        Assert.True(On("PopupPause"));
        Click("PopupPause/Button_resume");
        // Music plays again after resume; going home must stop it, which is checked at the end.
        Assert.True(Audio[0].isPlaying);
        Pause("home");
        Wait(0.05f);
        Assert.True(Home);
        Free();
        Assert.False(Audio[0].isPlaying);
    }

    [Fact]
    public void PauseOpensEachPopupAndDeletesTheSave()
    {
        // Outside the game-test mode, the pause popup shows no delete button; the mode is switched
        // back on before the delete step.
        YUtil.isGameTest = false;
        StartGame();
        Tap("stop");
        Assert.Equal(0, Time.timeScale);
        Assert.False(On("PopupPause/Button_delete"));
        Click("PopupPause/Button_resume");
        Assert.False(On("PopupPause"));
        Free();
        YUtil.isGameTest = true;
        // Each of these buttons swaps the pause popup for its own popup, and closing that popup
        // leaves neither of them open.
        foreach (var (b, p) in new[] { ("hero", "PopupHero"), ("pictures", "PopupPicture"), ("option", "PopupOption") })
        {
            Pause(b);
            Assert.True(On(p) && !On("PopupPause"));
            Click(p + "/closeBtn");
            Assert.False(On(p));
            Free();
        }
        // Lighting room 2 and saving writes RoomInfo.txt, so its absence after delete shows the
        // file was removed; GetInt returning the default -1 shows that Key_Torch was removed too.
        Lit(2);
        UserInfo.getIns().SaveData();
        Pause("delete");
        Wait(0.05f);
        Assert.False(File.Exists(SaveDir + "/RoomInfo.txt"));
        Assert.Equal(-1, PlayerPrefs.GetInt("Key_Torch", -1));
        Assert.True(Home);
        Free();
    }

    [Fact]
    public void ShopShowsCountsAndRefusesInTestBuild()
    {
        StartGame();
        UserInfo.getIns().ReelNumChange(2);
        UserInfo.getIns().LifeNumChange(-1);
        Pause("hero");
        string c() => Text("PopupHero/di1/Props.Torch") + " " + Text("PopupHero/di1/Props.Life") + " " + Text("PopupHero/di1/Props.Reel");
        // 20 4 2 is the default 20 torches, lives lowered by one to 4, and the two reels just
        // added.
        Assert.Equal("20 4 2", c());
        int n = 0;
        // In the game-test mode, every buy and video button refuses with a toast. Toasts stack, so
        // after the nth click there are n Toast clones under the canvas, and the counts stay as
        // they were.
        foreach (var b in new[] { "Torch", "Torch_Video", "Life", "Life_Video", "Reel", "Reel_Video" })
        {
            Click("PopupHero/di2/Props." + b);
            int t = 0;
            foreach (Transform x in Find("UICanvas").transform) if (x.name == "Toast(Clone)") t++;
            Assert.Equal(++n, t);
        }
        Assert.Equal(Str("Msg.NotAvailable"), Text("Toast/text"));
        Assert.Equal("20 4 2", c());
        Click("PopupHero/closeBtn");
        Assert.False(On("PopupHero"));
        Free();
    }

    [Fact]
    public void MapShowsRoomsAndTeleports()
    {
        StartGame();
        Tap("map");
        Assert.Equal(0, Time.timeScale);
        Assert.True(On("PopupMap/map/room8/Destination") && On("PopupMap/map/room8/image") && !On("PopupMap/map/room13/Destination"));
        // In a new save nothing is explored; after rooms 1, 2 and 8 are lit, progress reads 3.75%,
        // which equals 3/80 with those three rooms.
        Assert.Equal("探索进度：0%", Text("PopupMap/textProgress"));
        Click("PopupMap/closeBtn");
        Assert.False(On("PopupMap"));
        Free();
        Lit(1, 2, 8);
        // Room 30, added to the map list by hand, is drawn as well; room 25 is not.
        UserInfo.getIns().RoomsInMapAdd(new List<int> { 30 });
        Tap("map");
        string m = "PopupMap/map/room";
        Assert.True(On(m + "1/image") && On(m + "3/image") && On(m + "30/image") && On(m + "13/image") && !On(m + "25/image"));
        Assert.True(On(m + "2/image (1)") && !On(m + "3/image (1)") && On(m + "1/image (2)") && !On(m + "2/image (2)"));
        Assert.True(On(m + "8/icon_bihua") && !On(m + "8/Destination") && On(m + "13/Destination") && !On(m + "13/icon_bihua"));
        Assert.Equal("探索进度：3.75%", Text("PopupMap/textProgress"));
        // Tapping a room does nothing until teleport is unlocked. Once it is unlocked, the
        // teleport panel opens at that room's position, and a tap on the map background closes it.
        Click(m + "2/image (1)");
        Assert.False(On("PopupMap/teleport_obj"));
        UserInfo.getIns().UnLockTeleport();
        Click(m + "2/image (1)");
        Assert.True(On("PopupMap/teleport_obj"));
        Assert.Equal(Find(P(m + "2/image (1)")).transform.position, Find(P("PopupMap/teleport_obj")).transform.position);
        Click("PopupMap/map");
        Assert.False(On("PopupMap/teleport_obj"));
        Click(m + "2/image (1)");
        // Tapping room 1, where the hero stands (the teleport log below names room1 as the start),
        // closes the panel and plays btnWrong instead.
        Click(m + "1/image (1)");
        Assert.False(On("PopupMap/teleport_obj"));
        Assert.Same(AudioVar.Ins.btnWrong, Audio[2].clip);
        Click(m + "2/image (1)");
        // With no reel, the teleport button opens the buy popup for reels. After one reel is
        // granted, the teleport runs, logs the teleport and a new start in room 2, places the hero
        // at x 12 and uses the reel up.
        Click("PopupMap/teleport_obj/adjust/bg/btn_teleport");
        Assert.Equal(Str("BuyTorch.Props.Reel"), Text("PopupBuyProp/popup/Text_info"));
        Click("PopupBuyProp/popup/Button_cancel");
        UserInfo.getIns().ReelNumChange(1, true);
        Click("PopupMap/teleport_obj/adjust/bg/btn_teleport");
        Wait(0.05f);
        Assert.Contains("Hero_Teleport from=room1 to=room2", Log);
        Assert.Contains("Hero_Start_Game startSource=Teleport startRoom=room2", Log);
        Assert.Equal(12, Find("Hero").transform.position.x, 3);
        Free();
        Assert.Equal(0, UserInfo.getIns().GetReelNum());
    }

    [Fact]
    public void OptionsToggleSoundAndOpenLinks()
    {
        StartGame();
        Pause("option");
        var t = Get<Toggle>("PopupOption/di1/Button_sound/Toggle");
        // The sound toggle starts off, which means sound on; clicking it mutes both the music and
        // the effects source and swaps the label.
        Assert.False(t.isOn);
        Assert.Equal(Str("Optione.SoundOn"), Text("PopupOption/di1/Button_sound/Label"));
        Click("PopupOption/di1/Button_sound");
        Assert.True(t.isOn && Audio[0].mute && Audio[2].mute);
        Assert.Equal(Str("Optione.SoundOff"), Text("PopupOption/di1/Button_sound/Label"));
        foreach (var b in new[] { "di1/Button_share", "di1/Button_rate", "right/Button_weibo", "right/Button_fb" }) Click("PopupOption/" + b);
        // The trailing newline makes this match only the bare app link, not the same text at the
        // start of the /review link.
        Assert.Contains("OpenURL https://www.taptap.com/app/YOUR_TAPTAP_APP_ID\n", Log);
        Assert.Contains("OpenURL https://www.taptap.com/app/YOUR_TAPTAP_APP_ID/review", Log);
        Assert.Contains("OpenURL " + Str("Info.Weibo"), Log);
        Assert.Contains("OpenURL " + Str("Info.Facebook"), Log);
        // The mute choice lands in PlayerPrefs.json. After Restart the music plays muted and the
        // toggle comes back on, and clicking again unmutes.
        Assert.Contains("\"Key_MuteAudio\":1", File.ReadAllText(SaveDir + "/PlayerPrefs.json"));
        Restart();
        StartGame();
        Assert.True(Audio[0].isPlaying && Audio[0].mute);
        Pause("option");
        Assert.True(Get<Toggle>("PopupOption/di1/Button_sound/Toggle").isOn);
        Click("PopupOption/di1/Button_sound");
        Assert.False(Audio[0].mute);
    }

    [Fact]
    public void GalleryBlacksUnlitMurals()
    {
        StartGame();
        // Rooms 8 and 25 are lit and room 13 is recorded but unlit: only murals 1 and 3 keep their
        // colour, the rest turn black, and the count reads 2/10.
        Lit(8, 25);
        UserInfo.getIns().UpdateRoomInfo(new RoomInfo { roomId = 13 });
        Pause("pictures");
        for (int i = 1; i <= 10; i++)
            Assert.Equal(i == 1 || i == 3, Get<Image>("PopupPicture/Scroll View/Viewport/Content/bihua" + i).color != Color.black);
        Assert.Equal("已收集壁画：2/10", Text("PopupPicture/textProgress"));
    }

    [Fact]
    public void MuralPopupShowsRoomMuralAndWaitsForAnimation()
    {
        PlayerPrefs.SetInt("Key_SavedRoomId", 8);
        StartGame();
        // Starting in room 8, holding jump for 2.1 s lights its torch and opens the mural share
        // popup for mural 1.
        Hold("jump", 2.1f);
        Wait(0.05f);
        string s = "PopupPictureShare/image/";
        Assert.True(On(s + "bihua1") && !On(s + "bihua2"));
        Assert.Equal(Str("Picture.1"), Text(s + "Text_info"));
        // Clicks during the popup's first second are ignored: neither share nor close acts, and no
        // link opens. After a further second, both work.
        Click(s + "Button_share");
        Click(s + "closeBtn");
        Assert.True(On("PopupPictureShare"));
        Assert.DoesNotContain("OpenURL", Log);
        Wait(1f);
        Click(s + "Button_share");
        Click(s + "Button_rate");
        Assert.Contains("OpenURL https://www.taptap.com/app/YOUR_TAPTAP_APP_ID\n", Log);
        Assert.Contains("OpenURL https://www.taptap.com/app/YOUR_TAPTAP_APP_ID/review", Log);
        Click(s + "closeBtn");
        Assert.False(On("PopupPictureShare"));
        // Closing the popup gives control back to the hero, and for this mural no long toast
        // follows.
        Assert.True(YUtil.isHeroCanResponse);
        Wait(2.1f);
        Assert.False(On("Toast_long"));
        // A bare Room with id 37, set as the current room, lets Show pick that room's mural,
        // number 5, without walking there.
        var r = new GameObject("r").AddComponent<Room>();
        r.m_info.roomId = 37;
        UserInfo.getIns().currentRoom = r;
        PopupPictureShare.Show();
        Wait(1.1f);
        Assert.True(On(s + "bihua5") && !On(s + "bihua1"));
        Click(s + "closeBtn");
        // After this mural closes, the thanks toast appears between 1.9 s and 2.1 s later and is
        // gone within a further 25 s.
        Wait(1.9f);
        Assert.False(On("Toast_long"));
        Wait(0.2f);
        Assert.Equal(Str("Msg.ThanksTest"), Text("Toast_long/text"));
        Wait(25f);
        Assert.False(On("Toast_long"));
    }

    [Fact]
    public void GameOverLoadsDataOrGoesHome()
    {
        StartGame();
        bool got = false;
        // The callback gets true from the load button and the popup closes; Show without a
        // callback still lets the home button return to the main menu.
        PopupGameOver.Show(b => got = b);
        Wait(0.05f);
        Click("PopupGameOver/popup/Button_loadData");
        Assert.True(got && !On("PopupGameOver"));
        PopupGameOver.Show();
        Wait(0.05f);
        Click("PopupGameOver/popup/Button_home");
        Wait(0.05f);
        Assert.True(Home);
    }
}
