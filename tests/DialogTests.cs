/*
 * Exercises dialog clouds and DialogManager inside a TestScene: queued clouds show one at a time
 * and turn pages on click, and the manager places its localized entries at the portrait or
 * landscape anchor. It also checks that a one-time set stays finished across restarts through its
 * profile key, and that nothing shows off the main menu. Every test begins with TestScene.NewGame,
 * so preferences start empty. Manager builds a fresh scene and must run before ShowMenu, which
 * starts that scene and opens MainMenu. HideCloud clicks the single shown cloud and runs 0.04 s of
 * frames so the next cloud can appear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogTests : SceneTest
{
    TestScene scene;
    /// <summary>
    /// Each string becomes one page, a DialogCloudInfo carrying that message.
    /// </summary>
    static List<DialogCloudInfo> Pages(params string[] texts) => texts.Select(t => new DialogCloudInfo { Message = t }).ToList();

    [Fact]
    public void CloudsShowOneAtATimeAndTurnPagesOnClick()
    {
        TestScene.NewGame();
        scene = new TestScene();
        scene.Clouds.ShowWindowAnimationName = "Open";
        scene.Start();
        var finished = 0;
        scene.Clouds.OnFinishEvent += () => finished++;
        // Three dialogs are queued but only the first is shown. The count is therefore 3 while the
        // text reads "one" and the second cloud stays inactive.
        var first = scene.Clouds.ShowDialog(DialogCloudDirection.Down, Pages("one", "two"));
        var second = scene.Clouds.ShowDialog(DialogCloudDirection.Up, Pages("three"));
        scene.Clouds.ShowDialog(DialogCloudDirection.Up, Pages("four"));
        Assert.Equal(("Cloud_Down(Clone)", "Open"), (first.name, first.ShowWindowAnimationName));
        Assert.Equal((3, "one", false), (scene.Clouds.GetDialogCount(), scene.CloudText, second.gameObject.activeSelf));

        // The first click turns to page "two". A click on the last page ends the dialog, and after
        // one step the queued "three" appears with finished at 1.
        EngineHost.Click(first.gameObject);
        Assert.Equal("two", scene.CloudText);
        EngineHost.Click(first.gameObject);
        EngineHost.Step();
        Assert.Equal((1, 2, "three"), (finished, scene.Clouds.GetDialogCount(), scene.CloudText));

        // HideAllClouds raises OnFinishEvent for each remaining queued dialog, so finished goes
        // from 1 to 3 for the two left and the count drops to 0.
        scene.Clouds.HideAllClouds();
        EngineHost.Step();
        Assert.Equal((3, 0), (finished, scene.Clouds.GetDialogCount()));
        // The scene holds only Cloud_Down and Cloud_Up templates, so a Left cloud returns null and
        // logs "Dialog Left".
        Assert.Null(scene.Clouds.ShowDialog(DialogCloudDirection.Left, Pages("four")));
        Assert.True(TestScene.Logged("Dialog Left"));
    }

    /// <summary>
    /// Entry i gets a Down anchor at (100·i, 500) for portrait and an Up anchor at (100·i, 900) for
    /// landscape, both under MainMenu. A non-empty saveKey also turns ShowOneTime on.
    /// </summary>
    DialogManager Manager(bool autoContinue, bool loop, string saveKey = "")
    {
        scene = new TestScene();
        var menu = scene.Ui.transform.Find("MainMenu").gameObject;
        var manager = menu.AddComponent<DialogManager>();
        (manager.AutoStart, manager.AutoContinue, manager.Loop) = (true, autoContinue, loop);
        (manager.ShowOneTime, manager.ProfileSaveKey) = (saveKey != "", saveKey);
        manager.DialogInfoList = new[] { "menu_welcome", "menu_play" }.Select((key, i) => new DialogManager.DialogInfo
        {
            Message = new LocalizedField { key = key },
            AnchorPortrait = Anchor(menu, DialogCloudDirection.Down, new Vector3(100 * i, 500)),
            AnchorLandscape = Anchor(menu, DialogCloudDirection.Up, new Vector3(100 * i, 900)),
        }).ToArray();
        return manager;
    }

    DialogObjectAttributes Anchor(GameObject parent, DialogCloudDirection direction, Vector3 position)
    {
        var anchor = scene.Add<DialogObjectAttributes>("Anchor", parent);
        anchor.CloudDirection = direction;
        anchor.transform.position = position;
        return anchor;
    }

    void ShowMenu()
    {
        scene.Start();
        UIAssistant.main.ShowPage("MainMenu", true);
        EngineHost.Step();
    }

    void HideCloud()
    {
        EngineHost.Click(scene.ShownClouds.Single().gameObject);
        EngineHost.Run(0.04f);
    }

    [Fact]
    public void DialogManagerShowsItsEntriesAtTheirAnchorsOneByOne()
    {
        TestScene.NewGame();
        var manager = Manager(autoContinue: true, loop: true);
        var events = new List<string>();
        manager.OnStartDialogs.AddListener(() => events.Add("start"));
        manager.OnFinishDialogs.AddListener(() => events.Add("finish"));
        // A width of 2400 against the scene's height of 1920 gives landscape, so the Up anchor at
        // y 900 is used.
        Screen.width = 2400;
        ShowMenu();
        var cloud = scene.ShownClouds.Single();
        Assert.Equal(("Welcome back to the map!", "Cloud_Up(Clone)", 900f), (scene.CloudText, cloud.name, cloud.transform.position.y));

        HideCloud();
        // The second entry's anchor sits at x 100 (100·1).
        Assert.Equal(("Tap Play to go on.", 100f), (scene.CloudText, scene.ShownClouds.Single().transform.position.x));
        // Back in portrait, Loop wraps the list to the first entry, now at its Down anchor. While
        // looping, OnStartDialogs has fired once and OnFinishDialogs never.
        Screen.width = 1080;
        HideCloud();
        Assert.Equal(("Welcome back to the map!", "Cloud_Down(Clone)"), (scene.CloudText, scene.ShownClouds.Single().name));
        Assert.Equal(new[] { "start" }, events);

        // With both flags off, the run stops after the last entry and OnFinishDialogs fires once.
        manager.Loop = manager.AutoContinue = false;
        manager.ShowDialog();
        HideCloud();
        Assert.Equal("Tap Play to go on.", scene.CloudText);
        HideCloud();
        Assert.Equal(new[] { "start", "finish" }, events);
    }

    [Fact]
    public void AOneTimeSetIsNotShownAgainOnceItFinished()
    {
        TestScene.NewGame();
        // Both runs share one preferences file. Run 0 shows a cloud and clicks both entries away.
        // Run 1, after Restart, shows nothing and fires OnCancelDialogs once.
        for (int run = 0; run < 2; run++)
        {
            TestScene.Restart();
            var manager = Manager(autoContinue: true, loop: false, saveKey: "MenuHelp");
            var cancelled = 0;
            manager.OnCancelDialogs.AddListener(() => cancelled++);
            ShowMenu();
            Assert.Equal((run == 0 ? 1 : 0, run), (scene.ShownClouds.Length, cancelled));
            if (run == 0) { HideCloud(); HideCloud(); }
        }
    }

    [Fact]
    public void NothingShowsOffTheMainMenuAndAnEntryWithoutAnchorLogsAnError()
    {
        TestScene.NewGame();
        var manager = Manager(autoContinue: false, loop: false);
        // The scene starts on LevelList, and ShowDialog there puts up no cloud.
        scene.Start();
        manager.ShowDialog();
        EngineHost.Step();
        Assert.Empty(scene.ShownClouds);

        // Without a portrait anchor on the first entry, opening MainMenu in portrait shows nothing
        // and logs an error.
        manager.DialogInfoList[0].AnchorPortrait = null;
        UIAssistant.main.ShowPage("MainMenu", true);
        EngineHost.Step();
        Assert.Empty(scene.ShownClouds);
        Assert.True(TestScene.Logged("Error: "));
    }
}
