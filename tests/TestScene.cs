using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The map scene a test plays in, built as a scene file would hold it: the assistants, the map camera, the UI
/// pages and cloud templates, the sign prefab and the level map. Objects added before Start wake with it.
/// </summary>
class TestScene
{
    public readonly GameObject Root = new GameObject("Scene");
    public readonly GameObject Ui;
    public readonly LevelMap Map;
    public readonly ContentAssistant Content;
    public readonly DialogCloudAssistant Clouds;
    public readonly Button BuyButton;

    /// <summary>A new player: no saved preferences.</summary>
    public static void NewGame()
    {
        EngineHost.PrefsPath = Path.GetTempFileName();
        File.Delete(EngineHost.PrefsPath);
        Restart();
    }

    /// <summary>The game starts again; the preferences file stays.</summary>
    public static void Restart()
    {
        EngineHost.Reset();
        CPanel.uiAnimation = 0;
        IconFlyer.FlyerCount = 0;
        MapCutScene.isPlaying = false;
        ZXInteraction.SetGlobalInteraction(true);
        Screen.width = 1080;
        Screen.height = 1920;
    }

    public TestScene()
    {
        Root.SetActive(false);
        var assistants = Add("Assistants");
        foreach (var type in new[] { typeof(ProfileAssistant), typeof(MapEventAssistant), typeof(SessionAssistant), typeof(AchievAssistant),
            typeof(ControlAssistant), typeof(MapCutScene), typeof(FieldAssistant), typeof(PoolManager), typeof(ContentAssistant) })
            assistants.AddComponent(type);
        Content = assistants.GetComponent<ContentAssistant>();
        var sign = new GameObject("Sign");
        sign.SetActive(false);
        Content.prefabs.Add(sign);
        var animator = sign.AddComponent<Animator>();
        animator.state = "Hidden";
        animator.nextStates = new[] { "Hide>Hidden" };
        var sprites = sign.AddComponent<SignSprite>();
        sprites.SuccessSprite = new Sprite { name = "green" };
        sprites.WarningSprite = new Sprite { name = "red" };
        Add<SpriteRenderer>("SignImage", sign);

        var camera = Add<Camera>("MapCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        Ui = Add("UI");
        Ui.AddComponent<CanvasGroup>();
        Ui.AddComponent<UIAssistant>();
        Clouds = Ui.AddComponent<DialogCloudAssistant>();
        foreach (var direction in new[] { "Cloud_Down", "Cloud_Up" })
        {
            var template = Add(direction, Ui);
            template.SetActive(false);
            template.AddComponent<Animator>();
            template.AddComponent<DialogCloud>();
            Add<TextMeshProUGUI>("Text", template);
        }
        foreach (var page in Enum.GetNames(typeof(PagesEnum)))
            Add<CPanel>(page, Ui).gameObject.SetActive(page == "LevelList");
        var buy = Add("BuyBuildings", Ui.transform.Find("BuyBuilding").gameObject);
        BuyButton = Add<Button>("BuyButton", buy);
        buy.AddComponent<BuildingPurchaser>();
        Add<TextMeshProUGUI>("Missing", Ui.transform.Find("win_BuyCoins").gameObject).gameObject.AddComponent<GoldEnoughCounter>();
        Map = Add<LevelMap>("LevelMap");
        Map.mapCamera = camera;
        Map.fieldCamera = camera;
    }

    public GameObject Add(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent((parent ?? Root).transform);
        return go;
    }

    public T Add<T>(string name, GameObject parent = null) where T : Component => Add(name, parent).AddComponent<T>();

    /// <summary>A level button on the map, main-path buttons two units apart.</summary>
    public LevelButton Button(int number, int path = 0)
    {
        var button = Add<LevelButton>("LevelButton" + path + "_" + number, Map.gameObject);
        button.levelNumber = number;
        button.path = path;
        button.transform.position = new Vector3(path, 2 * number, 0);
        return button;
    }

    public T Building<T>(string name, Vector3 position) where T : Building
    {
        var go = Add(name, Map.gameObject);
        go.transform.position = position;
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    /// <summary>Wakes the scene, saves the profile after the edit, and runs the first frame.</summary>
    public void Start(Action<UserProfile> profile = null)
    {
        Root.SetActive(true);
        UIAssistant.main.ShowPage("LevelList", true);
        profile?.Invoke(ProfileAssistant.main.RealLocalProfile);
        UserProfileUtils.WriteLocalProfileOnDevice();
        EngineHost.Step();
    }

    public DialogCloud[] ShownClouds => Clouds.DialogContainer.GetComponentsInChildren<DialogCloud>();
    public string CloudText => ShownClouds.Single().GetComponentInChildren<TextMeshProUGUI>().text;
    public static Vector3 CameraPosition => LevelMap.main.mapCamera.transform.position;
    public static bool Logged(string text) => EngineHost.Log.Any(line => line.Contains(text));
}

/// <summary>
/// A test fails when the game threw in a frame, a message or a coroutine, which the engine only logs.
/// </summary>
public abstract class SceneTest : IDisposable
{
    public void Dispose() => Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Exception"));
}
