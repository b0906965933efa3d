/*
 * Tests OpenLevelHelper and MapEventAssistant on the map from Build: main buttons at y = 2·number,
 * sub-levels on path 13, and a saved profile at level 12. OpenLevelsInRealProfile writes the
 * target to the saved profile. OpenLevels then animates the map opening one button at a time while
 * the local profile still shows the old level. Map events run one at a time, highest priority
 * first, and the next one starts only after the running one is removed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapCoreTests : SceneTest
{
    TestScene scene;
    OpenLevelHelper helper;
    LevelButton[] mainButtons, subButtons;

    /// <summary>A saved profile at last open level 12, a map of main buttons 1 to 16 and sub-levels 1 to 3 on path 13.</summary>
    void Build()
    {
        TestScene.NewGame();
        scene = new TestScene();
        mainButtons = Enumerable.Range(1, 16).Select(i => scene.Button(i)).ToArray();
        subButtons = Enumerable.Range(1, 3).Select(i => scene.Button(i, 13)).ToArray();
        helper = scene.Add<OpenLevelHelper>("Helper");
        scene.Start(p => { p.last_open_level = 12; p.current_level = 12; });
    }

    [Fact]
    public void OpenLevelsInRealProfileSavesTheEndResult()
    {
        Build();
        // Opening from 12 to 15 saves last_open_level 15, current_level 13 (the first new level),
        // sub-level index 3 on path 13 and 2 vouchers. All of these survive a restart.
        helper.OpenLevelsInRealProfile(15, new InventoryItemInfo { ItemID = "voucher", Count = 2 });

        TestScene.Restart();
        new TestScene().Start();
        var profile = ProfileAssistant.main.RealLocalProfile;
        Assert.Equal((15, 13, 3, 2), (profile.last_open_level, profile.current_level, profile.LastOpenLevelIndexer[13], profile["voucher"]));
    }

    [Fact]
    public void OpenLevelsOpensTheMapOneLevelAtATimeAndGoesToTheCurrentLevel()
    {
        Build();
        // The saved profile is written first. The animation then plays while the local profile
        // still reads 12.
        helper.OpenLevelsInRealProfile(15);
        helper.OpenLevels(15);
        Assert.Equal(12, ProfileAssistant.main.local_profile.last_open_level);

        // At 1.82 s level 13 is open but 14 and 15 are not. Another 0.6 s opens level 15 and
        // sub-level 1 but not sub-level 3.
        EngineHost.Run(1.82f);
        Assert.Equal(new[] { true, false, false }, mainButtons.Skip(12).Take(3).Select(b => b.IsOpen));
        EngineHost.Run(0.6f);
        Assert.True(mainButtons[14].IsOpen && subButtons[0].IsOpen && !subButtons[2].IsOpen);

        // Map interaction is off during the animation and back on afterwards. Level 13 is then
        // current, and the camera sits at its button's y, 26 (2·13). The ShowCurrentLevel event
        // has been removed.
        EngineHost.Run(0.3f);
        Assert.False(ZXInteraction.IsOn);
        EngineHost.Run(2f);
        Assert.True(subButtons[2].IsOpen && mainButtons[12].IsCurrent && ZXInteraction.IsOn);
        Assert.Equal(mainButtons[12].transform.position.y, TestScene.CameraPosition.y, 3);
        Assert.False(MapEventAssistant.main.EventExists(MapEventNames.ShowCurrentLevel));
    }

    [Fact]
    public void ATargetNotBeyondTheLastOpenLevelOpensNothing()
    {
        Build();
        helper.OpenLevelsInRealProfile(12, new InventoryItemInfo { ItemID = "voucher", Count = 1 });
        var next = false;
        // A target of 12 is not past the last open level 12, so nothing opens. The saved voucher
        // count stays 1, the queued GoToBuilding event still runs, and the local profile is the
        // real one.
        MapEventAssistant.main.AddEvent(MapEventNames.OpenLevels, p => helper.OpenLevels(12), 0, null);
        MapEventAssistant.main.AddEvent(MapEventNames.GoToBuilding, () => next = true, 0);
        EngineHost.Run(0.04f);

        var profile = ProfileAssistant.main.RealLocalProfile;
        Assert.Equal((12, 12, 1), (profile.last_open_level, profile.current_level, UserProfileUtils.ReadLocalProfileFromDevice()["voucher"]));
        Assert.True(next);
        Assert.Same(profile, ProfileAssistant.main.local_profile);
    }

    [Fact]
    public void MapEventsRunOneAtATimeByPriorityUntilRemoved()
    {
        Build();
        var order = new List<object>();
        var events = MapEventAssistant.main;
        // Priority 9 runs first, and during 0.1 s only it runs.
        events.AddEvent(MapEventNames.GoToBuilding, () => order.Add("low"), 0);
        events.AddEvent(MapEventNames.ShowCurrentLevel, order.Add, 9, "high");
        events.AddEvent(MapEventNames.FlyVauchers, () => order.Add("low2"), 0);
        EngineHost.Run(0.1f);
        Assert.Equal(new object[] { "high" }, order);

        // Each removal lets the next event run. FlyVauchers stays registered because it is never
        // removed.
        events.RemoveEvent(MapEventNames.ShowCurrentLevel, true);
        EngineHost.Step();
        events.RemoveEvent(MapEventNames.GoToBuilding, true);
        EngineHost.Step();
        Assert.Equal(new object[] { "high", "low", "low2" }, order);
        Assert.True(events.EventExists(MapEventNames.FlyVauchers));
    }
}
