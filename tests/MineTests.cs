/*
 * Tests MineBuilding and UpgradeMinePopup. Build adds the UpgradeMine page with Wood and Gem
 * panels, each holding three level images and three labels. It also places a Sawmill wood mine
 * with prices 0, 100, 200 and counts 1, 2, 3, and saves the given building state and gold.
 * Clicking a bought mine opens the popup. UpgradeMine then spends gold and closes it, or opens the
 * coin shop when gold is short.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class MineTests : SceneTest
{
    TestScene scene;
    MineBuilding mine;
    UpgradeMinePopup popup;

    void Build(int state, int gold)
    {
        TestScene.NewGame();
        scene = new TestScene();
        var page = scene.Ui.transform.Find("UpgradeMine").gameObject;
        popup = page.AddComponent<UpgradeMinePopup>();
        foreach (var type in new[] { "Wood", "Gem" })
        {
            var panel = scene.Add("Upgrade" + type, page);
            var images = scene.Add("Building", panel);
            for (int level = 1; level <= 3; level++) scene.Add("Level" + level, images);
            foreach (var label in new[] { "CountFromLabel", "CountToLabel", "PriceLabel" }) scene.Add<TextMeshProUGUI>(label, panel);
        }
        mine = scene.Building<MineBuilding>("Sawmill", Vector3.zero);
        (mine.MineType, mine.Prices, mine.ItemCounts) = (BuildingResourceType.Wood, new[] { 0, 100, 200 }, new[] { 1, 2, 3 });
        scene.Start(p => { p.buildings["Sawmill"].State = state; p["gold"] = gold; });
    }

    /// <summary>
    /// Labels joins every label's text under the popup in order. Shown gives 1 or 0 for each level
    /// image of a panel.
    /// </summary>
    string Labels => string.Join(" ", popup.GetComponentsInChildren<TextMeshProUGUI>().Select(l => l.text));
    string Shown(string panel) => string.Join(" ", popup.transform.Find(panel).Find("Building").Cast<Transform>().Select(t => t.gameObject.activeSelf ? 1 : 0));

    [Fact]
    public void ABoughtMineOpensItsUpgradePopupAndUpgradesWithEnoughGold()
    {
        Build(3, 150);
        EngineHost.Click(mine.gameObject);
        // At upgrade level 1 the labels read count 1 to 2 for Prices[1] = 100, and only Level1 is
        // visible. The Gem panel is hidden for a wood mine.
        Assert.Equal(("UpgradeMine", "1 2 100", "1 0 0"), (UIAssistant.main.GetCurrentPage(), Labels, Shown("UpgradeWood")));
        Assert.False(popup.transform.Find("UpgradeGem").gameObject.activeSelf);

        // Waits out the popup's 0.4 s opening, since UpgradeMine does nothing during it.
        EngineHost.Run(0.4f);
        popup.UpgradeMine();
        // 150 − 100 leaves 50 gold, and the popup returns to LevelList.
        Assert.Equal((50, "LevelList"), (ProfileAssistant.main.RealLocalProfile["gold"], UIAssistant.main.GetCurrentPage()));
        // At upgrade level 3 a click no longer opens the popup. The saved level is still 2, so
        // this in-memory edit never reached the device.
        ProfileAssistant.main.RealLocalProfile.buildings["Sawmill"].UpgradeLevel = 3;
        EngineHost.Click(mine.gameObject);
        Assert.Equal("LevelList", UIAssistant.main.GetCurrentPage());
        TestScene.Restart();
        Assert.Equal(2, UserProfileUtils.ReadLocalProfileFromDevice().buildings["Sawmill"].UpgradeLevel);
    }

    [Fact]
    public void WithoutEnoughGoldTheCoinShopShowsWhatIsMissing()
    {
        // With 50 gold against a price of 100, the coin shop opens with Price 100 and the counter
        // shows the 50 missing. ShowPreviousPage returns to the popup.
        Build(3, 50);
        EngineHost.Click(mine.gameObject);
        EngineHost.Run(0.4f);
        popup.UpgradeMine();
        var missing = scene.Ui.GetComponentInChildren<GoldEnoughCounter>();
        Assert.Equal((100, "win_BuyCoins", "50"), (GoldEnoughCounter.Price, UIAssistant.main.GetCurrentPage(), missing.GetComponent<TextMeshProUGUI>().text));
        UIAssistant.main.ShowPreviousPage();
        Assert.Equal("UpgradeMine", UIAssistant.main.GetCurrentPage());
    }

    [Fact]
    public void UpgradeDoesNothingDuringAnimationWithoutBuildingOrForAMineNotBought()
    {
        // State 1 means not bought, so clicking keeps LevelList. The page is then forced open.
        Build(1, 500);
        EngineHost.Click(mine.gameObject);
        Assert.Equal("LevelList", UIAssistant.main.GetCurrentPage());
        UIAssistant.main.ShowPage("UpgradeMine");
        popup.SetBuilding(mine);
        // The three calls run during the opening animation, for an unbought mine, and with no
        // building. None of them spends gold or raises the level.
        mine.State = 3;
        popup.UpgradeMine();
        EngineHost.Run(0.4f);
        mine.State = 1;
        popup.UpgradeMine();
        popup.SetBuilding(null);
        popup.UpgradeMine();
        Assert.Equal((500, 1), (ProfileAssistant.main.RealLocalProfile["gold"], mine.UpgradeLevel));
    }
}
