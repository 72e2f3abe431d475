/*
 * Covers the systems behind the game: purchases through StandInStore with receipt validation,
 * rewarded video driven by HZIncentivizedAd.Notify, clamping and persistence of user data, the
 * thorn and falling stones tied to the current room, sprite effects and fades, toasts and the
 * loading tip, the language table, and the iOS share call. Timing checks step the engine frame by
 * frame through Range, and Reload rebuilds the user data from the save folder as a fresh launch
 * would.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class SystemTests : GameTest
{
    static Transform Canvas => Find("CanvasNode/UICanvas").transform;
    static bool Shown(string s) => Canvas.GetComponentsInChildren<Text>().Any(t => t.text == s);
    static int Count(string name) => Canvas.Cast<Transform>().Count(t => t.name == name);
    static string S(string key) => YUtil.GetStringByKey(key);
    static int Torches => UserInfo.getIns().GetTorchNum();
    static void Click(string path) { Cmd("click " + Ui(path)); Wait(0.05f); }
    /// <summary>
    /// Opens the shop: the stop button, then the hero button of the pause popup.
    /// </summary>
    static void Shop() { Click("game/Button_stop"); Click("PopupPause(Clone)/Button_hero"); }
    /// <summary>
    /// Steps one 1/60 s frame at a time and records the smallest and largest value of f; the first
    /// sample replaces the 99 and -99 starting values.
    /// </summary>
    static (float lo, float hi) Range(Func<float> f, int frames)
    {
        float lo = 99, hi = -99;
        for (; frames > 0; frames--) { Wait(1 / 60f); lo = Math.Min(lo, f()); hi = Math.Max(hi, f()); }
        return (lo, hi);
    }
    /// <summary>
    /// Clears the UserInfo singleton so that getIns builds a new one, then loads it from the save
    /// folder.
    /// </summary>
    static UserInfo Reload()
    {
        NewUserInfo();
        UserInfo.getIns().LoadData();
        return UserInfo.getIns();
    }

    [Fact]
    public void PurchasesGoThroughTheStoreOutsideTestBuilds()
    {
        StartGame();
        Shop();
        const string buy = "PopupHero(Clone)/di2/Props.Torch";
        // In the game-test mode, both buy and video refuse with a toast, and the count stays at
        // 20.
        Click(buy);
        Click(buy + "_Video");
        Assert.True(Shown(S("Msg.NotAvailable")));
        Assert.Equal(20, Torches);
        // Outside that mode, with IAP on and the store paying, a purchase validates its receipt,
        // adds 10 torches (20 to 30), shows success and sets isFromIAPSuccess.
        YUtil.isGameTest = false;
        YUtil.isIAPON = StandInStore.Paying = true;
        Click(buy);
        Assert.Contains("Receipt is valid. Contents:\nhero.torch", Log);
        Assert.True(Shown(S("Msg.BuySuccess")) && YUtil.isFromIAPSuccess);
        Assert.Equal("30", Find(Ui("PopupHero(Clone)/di1/Props.Torch")).GetComponent<Text>().text);
        // A receipt the store never issued makes validation throw, which the manager reports as an
        // invalid purchase instead of granting anything.
        var forged = new Product { definition = new ProductDefinition { id = CrossIAPManager.ProductID_Torch }, receipt = "{}" };
        CrossIAPManager.Ins.ProcessPurchase(new PurchaseEventArgs(forged));
        Assert.True(Shown(S("Msg.BuyInvalid")));
        // A declined payment shows the failure toast and grants nothing; closing the shop
        // afterwards leaves no loading tip behind.
        StandInStore.Paying = false;
        Click(buy);
        Assert.True(Shown(S("Msg.BuyFail")));
        Assert.Equal(30, Torches);
        Click("PopupHero(Clone)/closeBtn");
        Wait(0.5f);
        Assert.Null(Find("TipsLoading(Clone)"));
    }

    [Fact]
    public void RewardedVideoGrantsOnlyWhenWatched()
    {
        StartGame();
        YUtil.isGameTest = false;
        Shop();
        // With video ads off, the video button grants one torch straight away.
        Click("PopupHero(Clone)/di2/Props.Torch_Video");
        Assert.Equal(21, Torches);
        Click("PopupHero(Clone)/closeBtn");
        YUtil.isVideoAdsON = true;
        bool? got = null;
        // With ads on and none available, the video button only shows a toast; the ad events are
        // then sent by hand through Notify.
        PopupBuyProp.Show("Props.Torch", b => got = b);
        Wait(0.05f);
        Click("PopupBuyProp(Clone)/popup/Button_video");
        Assert.True(Shown(S("Msg.VideoNotAvailable")));
        var bgm = Find("AudioCtrl").GetComponent<AudioSource>();
        // show pauses time and music. An incomplete result shows a toast and leaves the callback
        // untouched. complete followed by hide calls the callback with true, resumes time and
        // music, and closes the buy popup.
        HZIncentivizedAd.Notify("show", "");
        Assert.True(Time.timeScale == 0 && !bgm.isPlaying);
        HZIncentivizedAd.Notify("incentivized_result_incomplete", "");
        Wait(0.05f);
        Assert.True(Shown(S("Msg.VideoIncomplete")) && got == null);
        HZIncentivizedAd.Notify("incentivized_result_complete", "");
        HZIncentivizedAd.Notify("hide", "");
        Wait(0.05f);
        Assert.True(got == true && Time.timeScale == 1 && bgm.isPlaying);
        Assert.Equal(0, Count("PopupBuyProp(Clone)"));
        // Three pieces mean Heyzap.Fetch was logged twice.
        Assert.Equal(3, Log.Split("Heyzap.Fetch").Length);
    }

    [Fact]
    public void SaveDataClampsSavesLoadsAndDeletes()
    {
        StartGame();
        var u = UserInfo.getIns();
        // HP stays within 0 to 3: -9 gives 0 and +9 gives 3. Every item count stops at 0.
        u.HPChange(-9);
        Assert.Equal(0, u.GetHP());
        u.HPChange(9);
        Assert.Equal(3, u.GetHP());
        u.TorchNumChange(-99);
        u.ReelNumChange(-1);
        u.LifeNumChange(-9);
        u.KeyNumChange(-1);
        Assert.Equal(0, u.GetTorchNum() + u.GetReelNum() + u.GetLifeNum() + u.GetKeyNum());
        // Only the call with true writes the pref, so Key_Torch holds 4 while the count is 5;
        // SaveData stores the 5.
        u.TorchNumChange(4, true);
        u.TorchNumChange(1);
        Assert.Equal(4, PlayerPrefs.GetInt("Key_Torch"));
        // A new save's map list is rooms 1 to 3.
        Assert.Equal(new[] { 1, 2, 3 }, u.GetRoomsInMapList());
        u.RoomsInMapAdd(new() { 8 });
        // Room 2 is lit and then recorded unlit, so only room 3 counts as lit; the reload gives HP
        // 3-1=2, 5 torches and 1 lit room.
        u.UpdateRoomInfo(new RoomInfo { roomId = 2, torchLighted = true });
        u.UpdateRoomInfo(new RoomInfo { roomId = 3, torchLighted = true });
        u.UpdateRoomInfo(new RoomInfo { roomId = 2 });
        u.HPChange(-1);
        u.SaveData();
        u = Reload();
        Assert.Equal((2, 5, 1), (u.GetHP(), u.GetTorchNum(), u.GetLightedRoomNum()));
        Assert.Equal(new[] { 1, 2, 3, 8 }, u.GetRoomsInMapList());
        // Deleting removes RoomInfo.txt, and the next load gives new-save values: 3 HP, 20
        // torches, no lit room, map rooms 1 to 3.
        u.DeletData();
        Assert.False(File.Exists(Path.Combine(SaveDir, "RoomInfo.txt")));
        u = Reload();
        Assert.Equal((3, 20, 0), (u.GetHP(), u.GetTorchNum(), u.GetLightedRoomNum()));
        Assert.Equal(new[] { 1, 2, 3 }, u.GetRoomsInMapList());
    }

    [Fact]
    public void ThornCyclesOnlyWhileTheHeroIsInItsRoom()
    {
        PlayerPrefs.SetInt("Key_SavedRoomId", 3);
        StartGame();
        var th = Find("room3(Clone)/thorns/thorn").transform;
        // In room 3 the thorn moves between about 0.5 and 2 within 130 frames.
        var (lo, hi) = Range(() => th.localPosition.y, 130);
        Assert.InRange(lo, 0.4f, 0.5f);
        Assert.InRange(hi, 1.9f, 2.1f);
        Hold("right", 0.6f);
        // Waits at most 300 frames until the thorn has rested at 0.5 for five frames running; any
        // frame at another height resets the count.
        for (int still = 0, i = 0; still < 5 && i < 300; i++)
        {
            Wait(1 / 60f);
            still = th.localPosition.y == 0.5f ? still + 1 : 0;
        }
        // Once the hero is in room 8, the thorn stays at 0.5 for 150 frames.
        Hold("right", 0.4f);
        Assert.Equal(8, UserInfo.getIns().GetCurrentRoomId());
        Assert.Equal((0.5f, 0.5f), Range(() => th.localPosition.y, 150));
    }

    [Fact]
    public void StonesDropWhileRoom8OrALinkIsCurrent()
    {
        PlayerPrefs.SetInt("Key_SavedRoomId", 8);
        StartGame();
        var s = Find("room8(Clone)/stones").transform;
        int Stones() => s.Cast<Transform>().Count(t => t.name == "stone(Clone)");
        // Room 8 drops one stone per second: 3 in 3 s.
        int n = Stones();
        Wait(3);
        Assert.Equal(n + 3, Stones());
        // In room 3, a link of room 8, stones keep falling: 5 or 6 after 5.5 s, depending on
        // timing. In room 2, room 8 is unloaded along with its stones.
        Hold("left", 2.5f);
        Assert.Equal(3, UserInfo.getIns().GetCurrentRoomId());
        Assert.InRange(Stones(), n + 5, n + 6);
        Hold("left", 3.4f);
        Wait(2);
        Assert.Equal(2, UserInfo.getIns().GetCurrentRoomId());
        Assert.True(s == null && s.childCount == 0);
    }

    [Fact]
    public void SpriteEffectsReachTheirEnds()
    {
        var sr = new GameObject("a").AddComponent<SpriteRenderer>();
        var ct = sr.gameObject.AddComponent<ColorTo>();
        var ov = new GameObject("b").AddComponent<SpriteRenderer>();
        // Overlay's private overlay field is set by reflection to the renderer on the same object.
        typeof(Overlay).GetField("overlay", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ov.gameObject.AddComponent<Overlay>(), ov);
        var sh = new GameObject("c").AddComponent<Shake>();
        sh.transform.localPosition = new Vector3(1, 2, 0);
        var bar = new GameObject("d");
        new GameObject("progress").transform.SetParent(bar.transform);
        var pb = bar.AddComponent<ProgressBar>();
        // One short wait runs the components' start-up before they are driven.
        Wait(0.05f);
        // At 0.25 s, half of the 0.5 s colour change, red is between 0.3 and 0.7; by 1 s the
        // colour is white and the shake has put the object back at (1, 2, 0).
        ct.ChangeColorTo(Color.black, Color.white, 0.5f);
        ov.GetComponent<Overlay>().SetOverlayColor(Color.black, Color.white);
        sh.shake(0.3f, 0.1f);
        // setProgress clamps to 0..1: 1.4 gives 1 and -1 gives 0.
        pb.setProgress(1.4f);
        Assert.Equal(1, pb.getProgress());
        pb.setProgress(-1);
        Assert.Equal(0, pb.getProgress());
        Wait(0.25f);
        Assert.InRange(sr.color.r, 0.3f, 0.7f);
        Assert.NotEqual(new Vector3(1, 2, 0), sh.transform.localPosition);
        Wait(0.75f);
        Assert.Equal(Color.white, sr.color);
        Assert.InRange(ov.color.r, 0.8f, 0.95f);
        Assert.Equal(new Vector3(1, 2, 0), sh.transform.localPosition);

        int done = 0;
        // A FadeTo0 started half-way through a FadeTo1 replaces it: the first callback never runs
        // (done is 10, not 11), and alpha ends at 0. A later full FadeTo1 ends at 1 and adds 1.
        YAction.FadeTo1(sr, 0.5f, () => done += 1);
        Wait(0.25f);
        Assert.InRange(sr.color.a, 0.1f, 0.9f);
        YAction.FadeTo0(sr, 0.5f, () => done += 10);
        Wait(0.6f);
        Assert.Equal((0f, 10), (sr.color.a, done));
        YAction.FadeTo1(sr, 0.5f, () => done += 1);
        Wait(0.6f);
        Assert.Equal((1f, 11), (sr.color.a, done));

        var tx = new GameObject("t").AddComponent<Text>();
        // With 1.1, the blink spans 0 to 1 in its first second and has stopped at alpha 1 by 1.5
        // s; with -1 it is still blinking after 3 s.
        YAction.Blink(tx, 1.1f, 4);
        Assert.Equal((0f, 1f), Range(() => tx.color.a, 60));
        Wait(0.5f);
        Assert.Equal((1f, 1f), Range(() => tx.color.a, 30));
        YAction.Blink(tx, -1, 4);
        Wait(3);
        Assert.Equal((0f, 1f), Range(() => tx.color.a, 20));
    }

    [Fact]
    public void ToastsAndLoadingTipComeAndGo()
    {
        StartGame();
        // A second long toast replaces the first one's text instead of adding a clone; Remove
        // takes it away between 0.95 s and 1.15 s later.
        ToastLong.Show("Msg.GameSave");
        ToastLong.Show("Msg.ThanksTest");
        Wait(0.05f);
        Assert.Equal(1, Count("Toast_long(Clone)"));
        Assert.True(Shown(S("Msg.ThanksTest")) && !Shown(S("Msg.GameSave")));
        ToastLong.Remove();
        Wait(0.9f);
        Assert.Equal(1, Count("Toast_long(Clone)"));
        Wait(0.2f);
        Assert.Equal(0, Count("Toast_long(Clone)"));

        // The second argument delays this toast by about a second; the first toast is gone by 1.55
        // s.
        Toast.ShowMsgByKey("Msg.BuyFail");
        Toast.ShowMsgByKey("Msg.BuySuccess", 1);
        Wait(0.05f);
        Assert.True(Shown(S("Msg.BuyFail")) && !Shown(S("Msg.BuySuccess")));
        Wait(1);
        Assert.True(Shown(S("Msg.BuySuccess")));
        Wait(0.5f);
        Assert.False(Shown(S("Msg.BuyFail")));

        // The loading tip appears only after its 0.3 s delay, and Hide before then cancels the
        // pending show.
        TipsLoading.Show(0.3f);
        Wait(0.25f);
        Assert.Null(Find("TipsLoading(Clone)"));
        Wait(0.1f);
        Assert.NotNull(Find(Ui("TipsLoading(Clone)")));
        TipsLoading.Hide();
        TipsLoading.Show(0.3f);
        Wait(0.1f);
        Assert.Null(Find("TipsLoading(Clone)"));
        TipsLoading.Hide();
        Wait(0.5f);
        Assert.Null(Find("TipsLoading(Clone)"));
    }

    [Fact]
    public void StringsComeFromTheLanguageTable()
    {
        StartGame();
        Assert.Equal("购买失败", S("Msg.BuyFail"));
        Assert.Contains("\n", S("Msg.ThanksTest"));
        // A missing key gives the default argument, or an empty string without one; UpdateText
        // formats its arguments into the string.
        Assert.Equal(("d", ""), (YUtil.GetStringByKey("No.Key", "d"), S("No.Key")));
        var t = new GameObject("t").AddComponent<Text>();
        YUtil.UpdateText(t.transform, "Picture.Gather", 3, 10);
        Assert.Equal("已收集壁画：3/10", t.text);
        // A null transform only logs an error; its text does not match the Error: System. text
        // that the base class forbids.
        YUtil.UpdateText(null, "Map.Des", 5);
        Assert.Contains("Error: YUtil.UpdateText textTrans is null", Log);
        // UpdateText writes the key itself when the key is missing.
        YUtil.UpdateText(t.transform, "No.Key");
        Assert.Equal("No.Key", t.text);
        // An unknown language logs that it was not found, and lookups fall back to the default
        // argument; Chinese is set back for the rest of the run.
        YUtil.SetLanguage("English");
        string en = YUtil.GetStringByKey("Msg.BuyFail", "x");
        YUtil.SetLanguage("Chinese");
        Assert.Equal("x", en);
        Assert.Contains("LanguageInfo not found: English", Log);
    }

    /// <summary>
    /// The native share writes through file descriptor 1, which Console.SetOut does not capture, so
    /// these libc calls redirect descriptor 1 directly; they load by the default lookup, as only
    /// __Internal is redirected.
    /// </summary>
    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int to);
    [DllImport("libc")] static extern int open(string path, int flags, int mode);
    [DllImport("libc")] static extern int close(int fd);

    [Fact]
    public void ShareReachesTheIOSShareSheet()
    {
        StartGame();
        YUtil.isGameTest = false;
        Click("game/Button_stop");
        Click("PopupPause(Clone)/Button_option");
        string f = Path.Combine(SaveDir, "out");
        // dup keeps the real standard output so it can be put back right after the click, before
        // any assertion runs.
        int saved = dup(1), fd = open(f, 0x241, 0x1A4);
        dup2(fd, 1);
        Cmd("click " + Ui("PopupOption(Clone)/di1/Button_share"));
        dup2(saved, 1);
        close(fd);
        close(saved);
        // Outside the game-test mode, the share button goes to the native iOS share with the share
        // text and the App Store link, instead of the OpenURL the popup tests see.
        Assert.Equal("iOS share: " + S("Share.Text") + " https://itunes.apple.com/app/idYOUR_APPSTORE_APP_ID\n", File.ReadAllText(f));
    }
}
