// The engine's part, done once: builds a small map scene in code, as a scene file would hold it, runs frames,
// clicks the building once and prints what the game showed. The game's log lines print as they come.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // Deleting the prefs file first makes each run start from empty prefs; File.Delete does
        // nothing when the file is missing.
        EngineHost.PrefsPath = Path.Combine(Path.GetTempPath(), "example-playerprefs.json");
        File.Delete(EngineHost.PrefsPath);

        // The scene stays inactive while it is built, so no component wakes before the whole tree
        // is in place; switching it on below wakes them together.
        var scene = new GameObject("Scene");
        scene.SetActive(false);

        var assistants = Child(scene, "Assistants");
        assistants.AddComponent<ProfileAssistant>();
        assistants.AddComponent<MapEventAssistant>();
        assistants.AddComponent<SessionAssistant>();
        assistants.AddComponent<AchievAssistant>();
        assistants.AddComponent<ControlAssistant>();
        assistants.AddComponent<MapCutScene>();
        var content = assistants.AddComponent<ContentAssistant>();

        // The sign is a prefab outside the scene: ContentAssistant finds it by the name "Sign",
        // and GetItem activates each copy it makes.
        var sign = new GameObject("Sign");
        sign.SetActive(false);
        var signAnimator = sign.AddComponent<Animator>();
        signAnimator.state = "Hidden";
        signAnimator.nextStates = new[] { "Hide>Hidden" };
        sign.AddComponent<SignSprite>();
        Child(sign, "SignImage").AddComponent<SpriteRenderer>();
        content.prefabs.Add(sign);

        var camera = Child(scene, "MapCamera").AddComponent<Camera>();

        var ui = Child(scene, "UI");
        ui.AddComponent<UIAssistant>();
        var clouds = ui.AddComponent<DialogCloudAssistant>();
        // An inactive template for clouds that point down, the direction Building.ShowDialogCloud
        // asks for.
        var template = Child(ui, "Cloud_Down");
        template.SetActive(false);
        template.AddComponent<DialogCloud>();
        Child(template, "Text").AddComponent<TextMeshProUGUI>();
        // UIAssistant finds pages by their object names; the voucher list starts hidden.
        Child(ui, "LevelList").AddComponent<CPanel>();
        Child(ui, "LevelListUIVouchers").AddComponent<CPanel>().gameObject.SetActive(false);
        var buyPage = Child(ui, "BuyBuilding");
        buyPage.AddComponent<CPanel>();
        var purchaser = Child(buyPage, "BuyBuildings");
        // The button is made first because BuildingPurchaser wires itself to it in Awake by
        // searching its children, inactive ones included.
        Child(purchaser, "BuyButton").AddComponent<Button>();
        purchaser.AddComponent<BuildingPurchaser>();
        buyPage.SetActive(false);

        var map = Child(scene, "LevelMap").AddComponent<LevelMap>();
        map.mapCamera = camera;
        // Five main-path buttons for levels 1 to 5, placed 2 units apart upward: y = 2, 4, 6, 8,
        // 10.
        for (int i = 1; i <= 5; i++)
        {
            var button = Child(map.gameObject, "LevelButton").AddComponent<LevelButton>();
            button.levelNumber = i;
            button.transform.position = new Vector3(0, 2 * i, 0);
        }

        // The building's state is read from the profile under the object name "Workshop".
        var workshop = Child(map.gameObject, "Workshop");
        workshop.transform.position = new Vector3(3, 4, 0);
        workshop.AddComponent<Animator>();
        var building = workshop.AddComponent<OpenLevelBuilding>();
        // The building becomes visible from level 1, activates at 3 and opens levels up to 5. The
        // reward entry "2" has no colon, so it parses as path 0, number 2.
        building.LevelToVisible.Number = 1;
        building.LevelToActivate.Number = 3;
        building.OpenLevelsTo = 5;
        building.RewardLevels = new[] { "2" };
        building.PriceItems.Add(new InventoryItemInfo { ItemID = "gold", Count = 100 });
        building.RewardItems.Add(new InventoryItemInfo { ItemID = "voucher", Count = 1 });
        // Each cloud message is a localization key; an inactive building shows the Unavailable
        // text.
        building.CloudMessage_Unavailable.key = "building_unavailable";
        building.CloudMessage_Levels.key = "building_levels";
        building.CloudMessage_OneLevel.key = "building_one_level";
        building.CloudMessage_Items.key = "building_items";
        building.CloudMessage_OneItem.key = "building_one_item";

        // Activation runs every Awake and sets the assistants' main fields; LevelMap.Start then
        // reads the profile into the buttons and the building.
        scene.SetActive(true);
        UIAssistant.main.ShowPage("LevelList", true);
        EngineHost.Run(1f);
        // The cast prints the state's name instead of its number, e.g. Inactive for 0.
        Console.WriteLine("> click on " + workshop.name + " (state " + (BuildingState)building.State + ")");
        // The click reaches Building.OnClick through MapCutScene.MapObjectClicked only while the
        // building takes clicks; the next run gives the cloud time to appear.
        EngineHost.Click(workshop);
        EngineHost.Run(1f);
        // Prints each text label found under the cloud container.
        foreach (var text in clouds.DialogContainer.GetComponentsInChildren<TextMeshProUGUI>())
            Console.WriteLine("> cloud shows: " + text.text);
    }

    /// <summary>
    /// Makes a named object under the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }
}
