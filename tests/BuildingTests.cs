/*
 * Scenario tests for map buildings. Each test begins with TestScene.NewGame, builds a scene of
 * level buttons and buildings, and starts it with an edit to the profile. It then drives the
 * engine with EngineHost.Run, EngineHost.Step and EngineHost.Click, checking the saved profile,
 * animator states, cloud texts, signs and the current UI page. Build and Waiting set up the shared
 * workshop case used by the first four tests; the others assemble their own scenes. The durations
 * passed to Run decide which stage of each timed sequence the assertions see, so changing a delay
 * in the game code usually means changing these numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingTests : SceneTest
{
    TestScene scene;
    OpenLevelBuilding workshop;

    /// <summary>A workshop visible from level 3 and built from level 5 for 100 gold, with rewards on levels 4 and 6.</summary>
    void Build(System.Action<UserProfile> profile, string[] tutorial = null)
    {
        // The profile delegate goes to scene.Start with the finished scene. A tutorial, when
        // given, becomes one CallMapTutorial set whose single scenario step is a child of the
        // workshop and targets it.
        scene = new TestScene();
        // Buttons for levels 1 to 8 cover both reward levels and OpenLevelsTo 7.
        for (int i = 1; i <= 8; i++) scene.Button(i);
        workshop = scene.Building<OpenLevelBuilding>("Workshop", new Vector3(4, 6, 0));
        // The buying test calls Purchase on LevelMap.main.mapBuildings[1] and then reads the
        // Forge's saved state, so the Forge is expected at index 1, after the workshop.
        scene.Building<OpenLevelBuilding>("Forge", Vector3.zero);
        // Level 3 shows the building and level 5 lets it be bought. The first test's clouds quote
        // these numbers ("levels from 3 to 5") and the reward levels ("levels 4 to 6").
        workshop.LevelToVisible.Number = 3;
        workshop.LevelToActivate.Number = 5;
        workshop.OpenLevelsTo = 7;
        workshop.RewardLevels = new[] { "4", "6" };
        workshop.PriceItems.Add(new InventoryItemInfo { ItemID = "gold", Count = 100 });
        workshop.RewardItems.Add(new InventoryItemInfo { ItemID = "voucher", Count = 1 });
        workshop.CloudMessage_Levels.key = "building_levels";
        workshop.CloudMessage_Items.key = "building_items";
        if (tutorial != null)
        {
            var action = scene.Add<MapScenarioActionMap>("Step", workshop.gameObject);
            action.targetObj = workshop.gameObject;
            workshop.gameObject.AddComponent<CallMapTutorial>().tutorialArray = new[] { new CallMapTutorial.TutorialSet { tutTypeInfoParams = tutorial } };
            workshop.GetComponent<CallMapTutorial>().tutorialArray[0].actions.Add(action);
        }
        scene.Start(profile);
    }

    /// <summary>
    /// Puts the player on level 5, the workshop's LevelToActivate, with levels 4 to 6 staged.
    /// </summary>
    static void Waiting(UserProfile p)
    {
        p.last_open_level = p.current_level = 5;
        // The building is saved as Visible, yet the second test reads Waiting right after Build,
        // so starting the scene is expected to move it on once its level is reached.
        p.buildings["Workshop"].State = (int)BuildingState.Visible;
        foreach (var level in new[] { 4, 5, 6 }) p.levels[UserProfile.LevelKey(0, 0, level)].Stage = 1;
    }

    BuildingSign Sign => workshop.GetComponent<BuildingSign>();
    /// <summary>
    /// Reads the first SpriteRenderer under the workshop, which the tests expect to be the sign's.
    /// </summary>
    string SignSprite => workshop.GetComponentInChildren<SpriteRenderer>().sprite.name;

    [Fact]
    public void OpenLevelBuildingAppearsAndShowsItsLevelsInACloud()
    {
        TestScene.NewGame();
        Build(p => p.last_open_level = p.current_level = 2);
        Assert.Equal((int)BuildingState.Inactive, workshop.State);

        // Crossing from level 2 to 3 reaches LevelToVisible. Both the saved state and the Animator
        // are checked only after the following step.
        Building.CheckAllBuildingStates(2, 3);
        EngineHost.Step();
        Assert.Equal((int)BuildingState.Visible, ProfileAssistant.main.RealLocalProfile.buildings["Workshop"].State);
        Assert.Equal("Visible", workshop.GetComponent<Animator>().state);
        EngineHost.Click(workshop.gameObject);
        Assert.Equal("Collect the rewards on levels 4 to 6.", scene.CloudText);

        ProfileAssistant.main.RealLocalProfile.levels[UserProfile.LevelKey(0, 0, 4)].Stage = 1;
        ProfileAssistant.main.RealLocalProfile.levels[UserProfile.LevelKey(0, 0, 6)].Stage = 1;
        // The staged reward levels are written to the device before Restart, so the second Build
        // starts from that saved profile with only current_level changed. The cloud then asks for
        // levels 3 to 5 instead of the rewards.
        UserProfileUtils.WriteLocalProfileOnDevice();
        TestScene.Restart();
        Build(p => p.current_level = 3);
        EngineHost.Click(workshop.gameObject);
        Assert.Equal("Pass the levels from 3 to 5 to build it.", scene.CloudText);
    }

    [Fact]
    public void OpenLevelBuildingCallsThePlayerWithARedSignThatTurnsGreen()
    {
        TestScene.NewGame();
        Build(Waiting);
        Assert.Equal((int)BuildingState.Waiting, ProfileAssistant.main.RealLocalProfile.buildings["Workshop"].State);
        EngineHost.Step();
        // ZXInteraction is off before the click and on during the sequence it starts, which after
        // 1.1 has moved the camera over the workshop at (4, 6) with z at -10.
        Assert.False(ZXInteraction.IsOn);
        EngineHost.Click(workshop.gameObject);

        EngineHost.Run(1.1f);
        Assert.Equal(new Vector3(4, 6, -10), TestScene.CameraPosition);
        Assert.True(ZXInteraction.IsOn);
        Assert.Equal((BuildingSign.SignType.Red, "red"), (Sign.CurrentType, SignSprite));

        EngineHost.Run(1.6f);
        // Gold reaches the price of 100 partway through. After 4 more the sign is expected to be
        // green, the GoToBuilding event gone and LevelList the page again.
        ProfileAssistant.main.RealLocalProfile["gold"] = 100;
        EngineHost.Run(4f);
        Assert.Equal((BuildingSign.SignType.Green, "green"), (Sign.CurrentType, SignSprite));
        Assert.False(MapEventAssistant.main.EventExists(MapEventNames.GoToBuilding));
        Assert.Equal("LevelList", UIAssistant.main.GetCurrentPage());
    }

    [Fact]
    public void BuyingOpenLevelBuildingOpensItsLevelsAndFliesTheVoucher()
    {
        TestScene.NewGame();
        // 150 gold against the price of 100 leaves the 50 checked after buying.
        Build(p => { Waiting(p); p["gold"] = 150; });
        var activeClicks = 0;
        workshop.ActiveClickEvent.AddListener(() => activeClicks++);
        EngineHost.Run(2f);
        EngineHost.Click(workshop.gameObject);
        EngineHost.Run(1.1f);
        Assert.Equal("BuyBuilding", UIAssistant.main.GetCurrentPage());

        EngineHost.Click(scene.BuyButton.gameObject);
        var profile = ProfileAssistant.main.RealLocalProfile;
        // At the moment of buying the test expects the price taken, state 3 saved, last_open_level
        // raised to OpenLevelsTo 7 and the voucher granted. levelButtons[5] is still closed at
        // this point.
        Assert.Equal((50, 3, 7, 1), (profile["gold"], profile.buildings["Workshop"].State, profile.last_open_level, profile["voucher"]));
        Assert.False(LevelMap.main.levelButtons[5].IsOpen);
        EngineHost.Run(1f);
        // One flyer is on screen after a second. After 6 more it is gone, levelButtons[6] is open,
        // levelButtons[5] is current and LevelList is the only CPanel left.
        Assert.Equal(1, IconFlyer.FlyerCount);

        EngineHost.Run(6f);
        Assert.True(LevelMap.main.levelButtons[6].IsOpen && LevelMap.main.levelButtons[5].IsCurrent);
        Assert.Equal((0, "LevelList"), (IconFlyer.FlyerCount, UIAssistant.main.GetComponentsInChildren<CPanel>().Single().name));
        Assert.Equal((int)BuildingState.Active, workshop.State);
        // The purchase is counted once, as a single achievement entry with progress 1.
        Assert.Equal(1, AchievAssistant.main.Progress.Values.Single());
        EngineHost.Click(workshop.gameObject);
        Assert.Equal(1, activeClicks);
        // Purchase on the Forge is expected to write to the device at once, since its state is
        // read back from there without a restart.
        LevelMap.main.mapBuildings[1].Purchase();
        Assert.Equal(3, UserProfileUtils.ReadLocalProfileFromDevice().buildings["Forge"].State);
    }

    [Fact]
    public void ATutorialForTheStateAndAnchorPlaysBeforeTheSign()
    {
        TestScene.NewGame();
        // With the building in Waiting and tutorial params "Waiting" and "After", the cut scene
        // plays at 1.2 while the sign is still None.
        Build(Waiting, new[] { "Waiting", "After" });
        EngineHost.Run(1.2f);
        Assert.True(MapCutScene.isPlaying);
        Assert.Equal(BuildingSign.SignType.None, Sign.CurrentType);

        EngineHost.Run(1f);
        // A click on the workshop ends the cut scene and the red sign follows one step later.
        // CanShowTutorial(0) then returns false for the played set.
        EngineHost.Click(workshop.gameObject);
        EngineHost.Step();
        Assert.False(MapCutScene.isPlaying);
        Assert.Equal(BuildingSign.SignType.Red, Sign.CurrentType);
        Assert.False(workshop.GetComponent<CallMapTutorial>().CanShowTutorial(0));
    }

    [Fact]
    public void AirStationPurchaseSavesFliesTheVoucherThenShowsItsAwardPage()
    {
        TestScene.NewGame();
        scene = new TestScene();
        var station = scene.Building<AirStation>("AirStation", new Vector3(2, 2, 0));
        station.PriceItems.Add(new InventoryItemInfo { ItemID = "gold", Count = 100 });
        station.PriceItems.Add(new InventoryItemInfo { ItemID = "mana", Count = 5 });
        station.RewardItems.Add(new InventoryItemInfo { ItemID = "voucher", Count = 1 });
        // Mana 4 against a price of 5, so the first Purchase is expected to take nothing: gold
        // stays 100 and the saved state is 1.
        scene.Start(p => { p["gold"] = 100; p["mana"] = 4; });
        var profile = ProfileAssistant.main.RealLocalProfile;
        station.Purchase();
        Assert.Equal((100, 1), (profile["gold"], profile.buildings["AirStation"].State));

        // With mana at 5 both prices are met and both are spent to 0, and FirstTraveling is set.
        // The voucher flight runs on the LevelListUIVouchers page, and after 4 more the
        // Award_AirStation page follows.
        profile["mana"] = 5;
        station.Purchase();
        EngineHost.Run(1f);
        Assert.Equal((0, 0, true), (profile["gold"], profile["mana"], profile.FirstTraveling));
        Assert.Equal((1, "LevelListUIVouchers"), (IconFlyer.FlyerCount, UIAssistant.main.GetCurrentPage()));
        EngineHost.Run(4f);
        Assert.Equal("Award_AirStation", UIAssistant.main.GetCurrentPage());

        EngineHost.Click(station.gameObject);
        Assert.Equal("SelectMap", UIAssistant.main.GetCurrentPage());
        // A fresh scene with no profile edits still reads state 3 and FirstTraveling, so the
        // purchase was saved to the device.
        TestScene.Restart();
        new TestScene().Start();
        profile = ProfileAssistant.main.RealLocalProfile;
        Assert.Equal((3, true), (profile.buildings["AirStation"].State, profile.FirstTraveling));
    }

    [Fact]
    public void QuestBuildingFromItsAppearanceToItsCompletion()
    {
        TestScene.NewGame();
        scene = new TestScene();
        for (int i = 1; i <= 6; i++) scene.Button(i);
        // Level4's first stage is level 4, the one the altar plays. The quest's reward count is
        // checked on this level.
        var level = scene.Add<Level>("Level4");
        level.FirstStageProfile.levelNumber = 4;
        var altar = scene.Building<AltarBuilding>("Altar", new Vector3(-4, 0, 0));
        altar.PlayLevelNumber.Number = 4;
        var quest = scene.Building<QuestBuilding>("Quest", new Vector3(4, 4, 0));
        quest.LevelToActivate.Number = 3;
        quest.OpenLevelsTo = 6;
        quest.QuestCharacter = altar;
        // The reward prefab's map object is its child named Chest.
        quest.RewardPrefab = scene.Add<RewardPrefab>("Reward");
        quest.RewardPrefab.MapPrefab = scene.Add("Chest", quest.RewardPrefab.gameObject).transform;
        var action = scene.Add<MapScenarioActionMap>("Step");
        action.targetObj = altar.gameObject;
        // The "Unlock" and "Before" tutorial's single step targets the altar, not the quest.
        quest.gameObject.AddComponent<CallMapTutorial>().tutorialArray = new[] { new CallMapTutorial.TutorialSet { tutTypeInfoParams = new[] { "Unlock", "Before" } } };
        quest.GetComponent<CallMapTutorial>().tutorialArray[0].actions.Add(action);
        scene.Start(p => p.last_open_level = p.current_level = 2);
        var profile = ProfileAssistant.main.RealLocalProfile;

        // Moving from level 2 to 3 reaches the quest's LevelToActivate: it is saved as state 4 and
        // records one Quest reward on Level4.
        Building.CheckAllBuildingStates(2, 3);
        Assert.Equal(4, profile.buildings["Quest"].State);
        Assert.Equal(1, level.Rewards["Quest"]);
        // The Unlock tutorial plays first with the quest Idle. Clicking the altar ends it, and
        // after 1.2 the quest plays Show. After 0.6 more the ShowQuestBuilding event is gone.
        EngineHost.Run(1.1f);
        Assert.True(MapCutScene.isPlaying);
        Assert.Equal("Idle", quest.GetComponent<Animator>().state);
        EngineHost.Click(altar.gameObject);
        EngineHost.Run(1.2f);
        Assert.Equal("Show", quest.GetComponent<Animator>().state);
        EngineHost.Run(0.6f);
        Assert.False(MapEventAssistant.main.EventExists(MapEventNames.ShowQuestBuilding));

        // The first cloud is dismissed. Clicking the quest then shows exactly one cloud, and
        // clicking that cloud moves the camera to the altar at (-4, 0) with z at -10.
        EngineHost.Click(scene.ShownClouds.Single().gameObject);
        EngineHost.Step();
        EngineHost.Click(quest.gameObject);
        Assert.Single(scene.ShownClouds);
        EngineHost.Click(scene.ShownClouds.Single().gameObject);
        EngineHost.Run(1.1f);
        Assert.Equal(new Vector3(-4, 0, -10), TestScene.CameraPosition);

        // Completing the quest and rechecking is expected to save quest state -1 and altar state 3
        // and raise last_open_level to OpenLevelsTo 6. Quest Hide comes first and altar Done
        // follows 0.6 later.
        profile.buildings["Quest"].Completed = true;
        Building.CheckAllBuildingStates(2, 3);
        EngineHost.Step();
        Assert.Equal((-1, 3, 6), (profile.buildings["Quest"].State, profile.buildings["Altar"].State, profile.last_open_level));
        Assert.Equal("Hide", quest.GetComponent<Animator>().state);
        EngineHost.Run(0.6f);
        Assert.Equal("Done", altar.GetComponent<Animator>().state);
        EngineHost.Run(4.5f);
        // After 4.5 more levelButtons[5] is open while level 3 stays the current one.
        Assert.True(LevelMap.main.levelButtons[5].IsOpen);
        Assert.Equal(3, LevelMap.main.levelButtons.Single(b => b.IsCurrent).levelNumber);
    }

    [Fact]
    public void SignShowsFromHiddenHidesOnlyFromIdleAndChangesAfterASecond()
    {
        TestScene.NewGame();
        scene = new TestScene();
        var sign = scene.Add<BuildingSign>("House");
        scene.Start();
        // Hide called during the Show animation does nothing, so the type stays Green.
        sign.Show(BuildingSign.SignType.Green);
        var animator = sign.GetComponentInChildren<Animator>();
        EngineHost.Step();
        Assert.Equal(("Show", "green"), (animator.state, sign.GetComponentInChildren<SpriteRenderer>().sprite.name));
        sign.Hide();
        Assert.Equal(BuildingSign.SignType.Green, sign.CurrentType);

        // After 0.6 the sign has finished showing. ChangeSign then hides it first, clearing the
        // type to None, and shows the red sprite one second later.
        EngineHost.Run(0.6f);
        sign.ChangeSign(BuildingSign.SignType.Red);
        EngineHost.Step();
        Assert.Equal(("Hide", BuildingSign.SignType.None), (animator.state, sign.CurrentType));
        EngineHost.Run(1f);
        Assert.Equal(("Show", "red"), (animator.state, sign.GetComponentInChildren<SpriteRenderer>().sprite.name));
    }
}
