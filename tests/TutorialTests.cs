/*
 * Tests MapCutScene scenarios and the cutscene helpers. Build points the MapCutScene's UIGroup at
 * the UI canvas group. Action appends an action of type T aimed at a target, so a scenario's
 * actions run in the order they are added. Map actions move the camera to the target's camera
 * settings and let only that target be clicked. UI actions lock the map and raise the target's
 * sorting until it is clicked or toggled. The other tests cover the pointer, mirror scaling and
 * ScenarioAction cloning.
 */
using UnityEngine;
using UnityEngine.UI;
using Berry.Utils;
using Xunit;

public class TutorialTests : SceneTest
{
    TestScene scene;

    void Build()
    {
        TestScene.NewGame();
        scene = new TestScene();
        scene.Root.GetComponentInChildren<MapCutScene>(true).UIGroup = scene.Ui.GetComponent<CanvasGroup>();
    }

    T Action<T>(MapScenario scenario, GameObject target) where T : MapScenarioActionBase
    {
        var action = scene.Add<T>("Action");
        action.targetObj = target;
        scenario.actions.Add(action);
        return action;
    }

    [Fact]
    public void MapActionsAimTheCameraAndLetOnlyTheirTargetBeClicked()
    {
        Build();
        var altar = scene.Building<AltarBuilding>("Altar", new Vector3(6, 0, 0));
        var other = scene.Building<AltarBuilding>("Other", new Vector3(0, 6, 0));
        // Aim is a child at local (0, 2) of the altar at (6, 0), so the camera goes to (6, 2) with
        // zoom 3 and keeps z at −10.
        var aim = scene.Add<MapCutScenaCameraSettings>("Aim", altar.gameObject);
        aim.transform.localPosition = new Vector3(0, 2, 0);
        aim.Zoom = 3;
        var group = scene.Add<MapCutScenaCameraSettings>("Group", scene.Map.gameObject);
        group.transform.position = new Vector3(-8, 0, 0);
        group.Zoom = 4;
        var uiButton = scene.Add<Button>("Play", scene.Ui);
        var uiClicks = 0;
        uiButton.onClick.AddListener(() => uiClicks++);
        var scenario = new MapScenario();
        Action<MapScenarioActionMap>(scenario, altar.gameObject);
        // The second target sits under Group at (−8, 0), which has zoom 4.
        var button = Action<MapScenarioActionMap>(scenario, scene.Add<LevelButton>("LevelButton(Clone)", group.gameObject).gameObject).targetObj;
        scene.Start();
        var finished = false;
        MapCutScene.main.OnFinishScenarioEvent += () => finished = !MapCutScene.isPlaying;

        MapCutScene.main.PlayScenario(scenario);
        // While the first action runs, clicks on the UI button and on the other building do
        // nothing, and no cloud appears.
        EngineHost.Run(1.1f);
        Assert.Equal((new Vector3(6, 2, -10), 3f), (TestScene.CameraPosition, LevelMap.main.mapCamera.orthographicSize));
        EngineHost.Click(uiButton.gameObject);
        EngineHost.Click(other.gameObject);
        Assert.Equal((0, 0), (uiClicks, scene.ShownClouds.Length));

        // Clicking the target drops it from the clickable list and moves on to the next action.
        EngineHost.Click(altar.gameObject);
        EngineHost.Step();
        Assert.DoesNotContain(altar.gameObject, MapCutScene.main.clickableMapObjList);
        EngineHost.Run(1.1f);
        Assert.Equal((new Vector3(-8, 0, -10), 4f), (TestScene.CameraPosition, LevelMap.main.mapCamera.orthographicSize));
        // A level button that is not the target leaves the scenario playing.
        EngineHost.Click(scene.Button(1).gameObject);
        EngineHost.Step();
        Assert.True(MapCutScene.isPlaying);
        // Clicking the target ends the scenario. OnFinishScenarioEvent already sees isPlaying
        // false, and UI clicks work again.
        EngineHost.Click(button);
        EngineHost.Step();
        Assert.True(finished);
        EngineHost.Click(uiButton.gameObject);
        Assert.Equal(1, uiClicks);
    }

    [Fact]
    public void UIActionsRaiseTheirTargetAndReportOneClickOrToggle()
    {
        Build();
        var panel = scene.Add("Panel", scene.Ui);
        var play = scene.Add<Button>("Play", panel);
        var other = scene.Add<Button>("Other", panel);
        var toggle = scene.Add<Toggle>("Sound", panel);
        var scenario = new MapScenario();
        var first = Action<MapScenarioActionUI>(scenario, play.gameObject);
        // The target gets order 50 while its step runs and 5 afterwards.
        first.data.sortingLayersDuringTutorSet.Add(new MapScenarioData.SortingLayerItem { gameObj = play.gameObject, sortingLayer = 50 });
        first.data.sortingLayersAfterTutorSet.Add(new MapScenarioData.SortingLayerItem { gameObj = play.gameObject, sortingLayer = 5 });
        Action<MapScenarioActionUI>(scenario, toggle.gameObject);
        var otherClicks = 0;
        other.onClick.AddListener(() => otherClicks++);
        scene.Start();

        // The UI action locks the map and gives its target an overriding Canvas at order 50 plus a
        // GraphicRaycaster.
        MapCutScene.main.PlayScenario(scenario);
        EngineHost.Step();
        Assert.True(MapCutScene.main.isMapLocked);
        Assert.Equal((true, 50), (play.GetComponent<Canvas>().overrideSorting, play.GetComponent<Canvas>().sortingOrder));
        Assert.NotNull(play.GetComponent<GraphicRaycaster>());
        EngineHost.Click(other.gameObject);
        EngineHost.Click(play.gameObject);
        EngineHost.Step();
        Assert.Equal((0, 5), (otherClicks, play.GetComponent<Canvas>().sortingOrder));
        Assert.False(play.GetComponent<CanvasGroup>().ignoreParentGroups);

        // Toggling the last target ends the scenario and unlocks the map, so Other is clickable
        // again.
        EngineHost.Click(toggle.gameObject);
        EngineHost.Step();
        Assert.False(MapCutScene.isPlaying || MapCutScene.main.isMapLocked);
        EngineHost.Click(other.gameObject);
        Assert.Equal(1, otherClicks);
    }

    [Fact]
    public void PointerFollowsItsTargetAndTurnsToItsSide()
    {
        Build();
        var cutScene = scene.Add<CutScene>("CutScene");
        cutScene.continue_button = scene.Add<Button>("Continue", cutScene.gameObject);
        cutScene.continue_button.gameObject.SetActive(false);
        var pointer = scene.Add<ZXCutScPointer>("Pointer");
        // In UI mode with PosOffset 10, the pointer sits at target + (10, 10) = (110, 210),
        // rotated 131° about z.
        pointer.PosOffset = 10;
        pointer.TargetType = ZXCutScPointer.CutScPointerTargetType.UI;
        var goal = scene.Add("Goal");
        goal.transform.position = new Vector3(100, 200);
        scene.Start();
        pointer.target = goal.transform;
        EngineHost.Step();
        Assert.Equal(new Vector3(110, 210), pointer.transform.position);
        Assert.Equal(Quaternion.Euler(0, 0, 131), pointer.transform.localRotation);

        // In Field mode with a Top pointer, the expected position works out to (742, −566), and
        // the rotation is 0.
        pointer.TargetType = ZXCutScPointer.CutScPointerTargetType.Field;
        pointer.PointerDirectionPortrait = Side.Top;
        goal.transform.position = new Vector3(1, 2);
        EngineHost.Step();
        Assert.Equal(new Vector3(540 + 192 + 10, 960 + 2 * 192 - 10 * 192 + 10), pointer.transform.position);
        Assert.Equal(Quaternion.Euler(0, 0, 0), pointer.transform.localRotation);

        // When the target goes inactive, the pointer switches to an active object with the same
        // name. It makes that object the cutscene's targetUIButtonObj and sets ignoreParentGroups
        // on it.
        var twin = scene.Add("Goal");
        goal.SetActive(false);
        EngineHost.Step();
        Assert.Equal((pointer.target, cutScene.targetUIButtonObj), (twin.transform, twin));
        Assert.True(twin.GetComponent<CanvasGroup>().ignoreParentGroups);

        Object.DestroyImmediate(twin);
        goal.SetActive(true);
        EngineHost.Step();
        Assert.Same(goal.transform, pointer.target);
        // With no active "Goal" left, the frames must still run without an exception being logged.
        goal.SetActive(false);
        EngineHost.Run(0.1f);
    }

    [Fact]
    public void MirrorScaleGrowsToALargerSourceAndFindsAnInactiveOneByName()
    {
        Build();
        var frame = scene.Add<RectTransform>("Frame").gameObject.AddComponent<ZXCutScMirrorScaleUI>();
        frame.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
        var source = scene.Add<RectTransform>("Source");
        source.sizeDelta = new Vector2(300, 100);
        frame.SourceObj = source;
        scene.Start();
        // 300 / 200 gives 1.5 on x and 100 / 100 gives 1 on y.
        frame.UpdateScale();
        Assert.Equal(new Vector3(1.5f, 1, 1), frame.transform.localScale);

        // A smaller source leaves the scale at (1.5, 1), so the frame only grows.
        source.sizeDelta = new Vector2(100, 50);
        EngineHost.Run(0.12f);
        Assert.Equal(new Vector3(1.5f, 1, 1), frame.transform.localScale);

        // An inactive source is replaced by an active one with the same name within 0.1 s.
        var twin = scene.Add<RectTransform>("Source");
        source.gameObject.SetActive(false);
        EngineHost.Run(0.1f);
        Assert.Same(twin, frame.SourceObj);
    }

    [Fact]
    public void ScenarioActionCloneSharesItsParamsAndAScenarioListBringsItsLevel()
    {
        TestScene.NewGame();
        // The clone keeps actionType but shares the param array, so writing clone.param[0] changes
        // the original too. Adding ScenarioList also brings a Level component.
        var action = new ScenarioAction { actionType = CutScene.ActionType.Click, param = new[] { "a" } };
        var clone = action.GetClone();
        clone.param[0] = "b";
        Assert.Equal((CutScene.ActionType.Click, "b"), (clone.actionType, action.param[0]));
        Assert.NotSame(action, clone);
        Assert.NotNull(new GameObject("Cut").AddComponent<ScenarioList>().GetComponent<Level>());
    }
}
