/*
 * Drives the shop, the settings toggles, the save file, ads, analytics and the top reset through
 * their public entry points, and checks both live state and the JSON save on disk. Each test
 * starts from Load, which builds the scene and runs one frame. It then presses buttons or sets
 * toggles as a player would, stepping the engine where an effect needs a frame. SaveFile parses
 * the file again on every call, so each check sees only what has been written so far. Two tests
 * call Engine.Reset and Load again, then expect the values saved before the reset.
 */
using System.IO;
using System.Linq;
using Fancy.Mob;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop, settings, saves, ads and analytics, each driven from its start.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Single throws if the container holds no entry, or more than one entry, with that top name. A
    /// renamed or duplicated top therefore fails here rather than at a later assertion.
    /// </summary>
    static SelectTuoluoItem Item(string tuoluoName) =>
        Status.selectTuoluoPannel.selectedTuoluoItemContainer.GetComponentsInChildren<SelectTuoluoItem>()
            .Single(i => i.tuoluoScriptableObject.tuoluoName == tuoluoName);

    static ConfigPannel Config => Status.configPannel.GetComponent<ConfigPannel>();

    [Fact]
    public void ShopMovesTheCameraPreviewsBuysAndEquipsTops()
    {
        Scene scene = Load();
        scene.shopOpenButton.onClick.Invoke();
        Assert.True(scene.nearCamera.gameObject.activeSelf);
        Assert.True(Status.selectTuoluoPannel.animator.GetBool("isOpen"));

        // The starting gold is 0, as the first-run test shows, so b9 can't be bought and the alert
        // appears. After a 2.1 second run it is hidden again, so it shows for at most that long.
        Item("b9").buyButton.onClick.Invoke();
        Assert.True(Status.alertText.gameObject.activeSelf);
        Assert.Equal("金币不足", Status.alertText.text);
        Engine.Run(2.1f);
        Assert.False(Status.alertText.gameObject.activeSelf);

        // 250 gold less the price leaves 50, so b3 costs 200. The test treats b3 as index 2 of
        // Status.tuoluos. One purchase writes both Gold and the b3 flag in the unlock map, and the
        // shop entry swaps its buy button for an equip button.
        Status.gold = 250;
        Item("b3").buyButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal(50, Status.gold);
        Assert.True(Status.tuoluos[2].isObtained);
        Assert.Equal(50, (int)SaveFile()["Gold"]);
        Assert.True((bool)SaveFile()["TuoluoUnLockInfo"]["b3"]);
        Assert.True(Item("b3").equipButton.gameObject.activeSelf);
        Assert.False(Item("b3").buyButton.gameObject.activeSelf);

        // Turning on a toggle switches the player's top at once and hides the model at index 0 of
        // Player.tuoluos. Only the later equip is checked against the save.
        Item("b2").toggle.isOn = true;
        Assert.Equal("b2", Player.currentTuoluo.name);
        Assert.False(Player.tuoluos[0].activeSelf);

        // Equipping b3 marks it in use after one frame. Closing the shop hides the near camera,
        // and the player ends on the equipped b3 rather than the b2 previewed last.
        Item("b3").equipButton.onClick.Invoke();
        Engine.Step();
        Assert.True(Item("b3").inUse.activeSelf);
        scene.shopCloseButton.onClick.Invoke();
        Assert.False(scene.nearCamera.gameObject.activeSelf);
        Assert.Equal("b3", (string)SaveFile()["SelectedTuoluoName"]);
        Assert.Equal("b3", Player.currentTuoluo.name);
    }

    [Fact]
    public void MuteToggleMutesEverySourceAndShakeToggleSwitchesVibration()
    {
        Load();
        AudioSource[] sources = Audio.GetComponentsInChildren<AudioSource>();
        // The toggle reads as sound on: isOn false mutes every source gathered above, isOn true
        // unmutes them all, and background music keeps playing.
        Config.muteToggle.isOn = false;
        Assert.All(sources, s => Assert.True(s.mute));
        Config.muteToggle.isOn = true;
        Assert.All(sources, s => Assert.False(s.mute));
        Assert.True(Audio.bgmPlayer.isPlaying);

        // vibrateCount only rises when Vibrate reaches the device. With shake off the call adds
        // nothing; with it on, one call adds exactly one.
        Config.ShakeToggle.isOn = false;
        Status.Vibrate();
        Assert.Equal(0, Handheld.vibrateCount);
        Config.ShakeToggle.isOn = true;
        Status.Vibrate();
        Assert.Equal(1, Handheld.vibrateCount);

        // Both choices are saved, and a start on that save (Mute true) restores them.
        Config.muteToggle.isOn = false;
        Config.ShakeToggle.isOn = false;
        // Mute is stored as the inverse of its toggle, so toggle off saves Mute true, while
        // CanVibrate follows its toggle directly.
        Assert.True((bool)SaveFile()["Mute"]);
        Assert.False((bool)SaveFile()["CanVibrate"]);
        // The save file outlives Engine.Reset, so the next Load restores both toggles, mutes the
        // new audio sources and blocks vibration.
        Engine.Reset();
        Load();
        Assert.False(Config.muteToggle.isOn);
        Assert.False(Config.ShakeToggle.isOn);
        Assert.All(Audio.GetComponentsInChildren<AudioSource>(), s => Assert.True(s.mute));
        Status.Vibrate();
        Assert.Equal(0, Handheld.vibrateCount);
    }

    [Fact]
    public void FirstRunWritesDefaultsAndTheNextStartRestoresThem()
    {
        Load();
        // Load alone writes the whole file with default values, before any save call is made.
        JObject save = SaveFile();
        Assert.Equal("Player", (string)save["PlayerName"]);
        Assert.Equal(0, (int)save["Gold"]);
        Assert.Equal(50, (int)save["NextExp"]);
        Assert.True((bool)save["CanVibrate"]);
        Assert.False((bool)save["Mute"]);
        Assert.Equal("b1", (string)save["SelectedTuoluoName"]);
        Assert.Empty((JObject)save["TuoluoUnLockInfo"]);

        // The file is edited and rewritten in the same JSON shape. The next Load must then read
        // every key back, including a float BestDestroyPercent and a nested unlock flag for b2.
        save["Gold"] = 300;
        save["Level"] = 3;
        save["BestScore"] = 99;
        save["BestDestroyPercent"] = 0.5f;
        save["CanVibrate"] = false;
        save["Mute"] = true;
        save["SelectedTuoluoName"] = "b2";
        save["TuoluoUnLockInfo"]["b2"] = true;
        File.WriteAllText(Path.Combine(saveFolder, "save"), save.ToString());
        Engine.Reset();
        Load();

        Assert.Equal(300, Status.gold);
        Assert.Equal(3, Status.level);
        Assert.Equal(99, Status.bestScore);
        Assert.Equal(0.5f, Status.bestDestroyPercent);
        Assert.False(Config.ShakeToggle.isOn);
        Assert.False(Config.muteToggle.isOn);
        Assert.True(Audio.bgmPlayer.mute);
        // Only b2 is unlocked in the file, and the top at index 2 stays locked, so the unlock map
        // is applied by name.
        Assert.True(Status.tuoluos[1].isObtained);
        Assert.False(Status.tuoluos[2].isObtained);
        Assert.Equal("b2", Player.currentTuoluo.name);
        Status.Vibrate();
        Assert.Equal(0, Handheld.vibrateCount);
    }

    [Fact]
    public void EachSaveRewritesOnlyItsOwnKeys()
    {
        Load();
        SaveLoad saveLoad = Status.saveLoad;
        Status.gold = 7;
        Status.selectedTuoluoName = "b4";
        Status.bestScore = 8;
        Status.bestDestroyPercent = 0.25f;
        Status.playerName = "阿强";
        (System.Action save, string[] keys)[] saves =
        {
            (() => saveLoad.SaveConfig(true, false), new[] { "Mute", "CanVibrate" }),
            (saveLoad.SaveSelectedTuoluoName, new[] { "SelectedTuoluoName" }),
            (() => saveLoad.SaveUnlockedTuoluo("b5"), new[] { "TuoluoUnLockInfo" }),
            (saveLoad.SaveGold, new[] { "Gold" }),
            (() => saveLoad.SaveExpAndLevel(2, 30, 80), new[] { "Level", "CurrentExp", "NextExp" }),
            (saveLoad.SaveBestCoreAndBestDestroyPercent, new[] { "BestScore", "BestDestroyPercent" }),
            (saveLoad.SaveName, new[] { "PlayerName" }),
        };
        // Each save call is bracketed by a read of the file before and after it. A key must change
        // exactly when it is in that call's list. The values set above, and the arguments passed,
        // differ from the defaults, so each listed key really changes. Only keys already in the
        // file before the call are walked, so a key a save adds is not checked.
        foreach (var (save, keys) in saves)
        {
            JObject before = SaveFile();
            save();
            JObject after = SaveFile();
            foreach (JProperty p in before.Properties())
                Assert.Equal(keys.Contains(p.Name), !JToken.DeepEquals(p.Value, after[p.Name]));
        }
    }

    [Fact]
    public void WatchedAdsPayOutAndNoLoadedAdPaysNothing()
    {
        Scene scene = Load();
        // Presses all four reward buttons. The hp button is followed by a 1.1 second run and the
        // rest by one frame, before any check is made.
        void ClickAll()
        {
            scene.trippleHpButton.onClick.Invoke();
            Engine.Run(1.1f);
            scene.trippleGoldButton.onClick.Invoke();
            Item("b5").unLockWithAds.onClick.Invoke();
            scene.goldButton.onClick.Invoke();
            Engine.Step();
        }
        // With a video watched but no ad loaded, nothing pays out: hp stays at 24, the gold text
        // at 10, b5 stays locked and gold stays 0.
        FancyMob.videoWatched = true;
        ClickAll();
        Assert.Equal(24, Game.currentHp);
        Assert.Equal("10", scene.goldText.text);
        Assert.False(Status.tuoluos[4].isObtained);
        Assert.Equal(0, Status.gold);

        // Once an ad is loaded as well, triple hp turns 24 into 72 and triple gold turns 10 into
        // 30. The ad unlock saves b5, and the gold button pays 500, which is also saved.
        FancyMob.adLoaded = true;
        ClickAll();
        Assert.Equal(72, Game.currentHp);
        Assert.Equal("30", scene.goldText.text);
        Assert.True(Status.tuoluos[4].isObtained);
        Assert.True((bool)SaveFile()["TuoluoUnLockInfo"]["b5"]);
        Assert.Equal(500, Status.gold);
        Assert.Equal(500, (int)SaveFile()["Gold"]);
    }

    [Fact]
    public void BannerIsShownWhenAvailable()
    {
        Load();
        FancyMob.adLoaded = true;
        // FancyMob.shown records each ad shown. Only its last entry is checked, so any entries
        // recorded earlier don't matter.
        AdsManager.instance.UI_ShowBanner();
        Assert.Equal("Banner", FancyMob.shown.Last());
    }

    [Fact]
    public void UmengStartsWithItsKeyAndChannel()
    {
        // Load alone starts analytics; the test reads back the key and channel the game passed in.
        Load();
        Assert.True(Umeng.Analytics.started);
        Assert.Equal("YOUR_UMENG_APP_KEY", Umeng.Analytics.appKey);
        Assert.Equal("Taptap", Umeng.Analytics.channelId);
    }

    [Fact]
    public void ResetObtainsOnlyB1()
    {
        // Each top starts with isObtained set opposite to the expected result, so Reset must write
        // it either way. Of the names tried, only b1 ends obtained.
        foreach (var (name, obtained) in new[] { ("b1", true), ("b2", false), ("", false) })
        {
            TuoluoScriptableObject top = ScriptableObject.CreateInstance<TuoluoScriptableObject>();
            top.tuoluoName = name;
            top.isObtained = !obtained;
            top.Reset();
            Assert.Equal(obtained, top.isObtained);
        }
    }
}
