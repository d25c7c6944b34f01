/*
 * Builds, when the engine loads a scene, the objects that scene holds: the main menu's panels and
 * event system, a round for two to four players, or else a screen with only an event system. A
 * round wires its parts through their fields. The spawners get civilian and terminal templates
 * that are kept out of the scene, each tracker gets a hidden heart image that follows it, and the
 * manager gets the trackers, the hacker and its UI. Objects are made in the order the engine later
 * updates them, which is why the hacker comes after the trackers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds what each scene that the scripts load holds, from the project's own classes, with the
/// fields their inspector would set. There are no scene files; sprites and sounds are blank.
/// </summary>
public static class Scenes
{
    public static void Build(string scene)
    {
        // A name ending in Game gives a round: Game itself has two players, and any other such
        // name takes its first character as the count, so a name beginning with 3 gives three.
        if (scene == "MainMenu") MainMenu();
        else if (scene.EndsWith("Game")) Round(scene == "Game" ? 2 : scene[0] - '0');
        else Buttons("MainMenuButton");
    }

    static EventSystem Buttons(string firstButton)
    {
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        // The first-selected button is a bare object, which the EventSystem selects when it
        // starts.
        events.firstSelectedGameObject = new GameObject(firstButton);
        events.gameObject.AddComponent<InterfaceInteractions>().ES = events;
        return events;
    }

    static void MainMenu()
    {
        Buttons("PlayButton");
        new GameObject("InstructionsButton");
        var menu = new GameObject("Menu").AddComponent<MainMenuUI>();
        menu.Buttons1 = new GameObject("Buttons1");
        menu.buttons2 = new GameObject("Buttons2");
        menu.Instructions = new GameObject("Instructions");
    }

    static Transform Point(string name, float x, float y)
    {
        var point = new GameObject(name);
        point.transform.position = new Vector2(x, y);
        return point.transform;
    }

    /// <summary>
    /// Pairs every x with every y, x first: xs {-6, 0, 6} and ys {-3, 3} give six points, (-6, -3),
    /// (-6, 3), (0, -3) and so on.
    /// </summary>
    static Transform[] Grid(string name, float[] xs, float[] ys) => xs.SelectMany(x => ys.Select(y => Point(name, x, y))).ToArray();

    static void Round(int players)
    {
        // The tag is what lets Camera.main find this camera.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        foreach (var waypoint in Grid("Waypoint", new[] { -6f, 0, 6 }, new[] { -3f, 3 })) waypoint.gameObject.tag = "Waypoint";

        var civilians = new GameObject("AiSpawner").AddComponent<AiSpawner>();
        civilians.AiGameObjs = new[] { Civilian("Civilian A"), Civilian("Civilian B") };
        civilians.randomSpawnPoints = Grid("Civilian spawn", new[] { -4f, 4 }, new[] { -2f, 2 });
        civilians.maxNumberAi = 10;

        var terminals = new GameObject("TerminalSpawners").AddComponent<TerminalSpawners>();
        terminals.terminal = Terminal();
        terminals.terminalSpawnPoints = Grid("Terminal spawn", new[] { -7f, -2.5f, 2.5f, 7 }, new[] { -3.5f, 3.5f }).ToList();

        var trackers = new List<Transform>();
        // Tracker n starts at corner[n - 2], so trackers 2 to 4 use the three corners, and the
        // hacker is player 1.
        var corner = new[] { new Vector2(8.5f, -4.5f), new Vector2(8.5f, -2.5f), new Vector2(6.5f, -4.5f) };
        for (int n = 2; n <= players; n++)
        {
            var tracker = Player<TrackerBehaviour>("Tracker", n, corner[n - 2].x, corner[n - 2].y);
            tracker.CivisICanKill = 3;
            tracker.heartImage = new GameObject("Heart " + n).AddComponent<Image>();
            tracker.heartImage.enabled = false;
            var follow = tracker.heartImage.gameObject.AddComponent<SliderFollow>();
            follow.target = tracker.transform;
            follow.Yoffset = 0.8f;
            follow.IsfollowingObjectConstantly = true;
            trackers.Add(tracker.transform);
        }

        // Made after the trackers, so the hacker's Update sees a grab in the frame it happens.
        var hacker = Player<HackerBehaviour>("Hacker", 1, 0, 0);
        hacker.isTransmitter = true;
        hacker.spawnPos = Grid("Hacker spawn", new[] { -6f, -3, 0 }, new[] { 0f });
        hacker.myFlashColor = Color.red;

        var manager = new GameObject("GameManager").AddComponent<GameManagerScript>();
        manager.gameObject.AddComponent<AudioSource>();
        manager.trackersPos = trackers;
        manager.hackerPos = hacker.transform;
        var counter = new GameObject("Terminal counter");
        manager.terminalText = counter.AddComponent<Text>();
        manager.anim = counter.AddComponent<Animator>();
        manager.timerImage = new GameObject("Timer").AddComponent<Image>();
        var caution = new GameObject("Caution");
        manager.CautionImage = caution.AddComponent<Image>();
        manager.gettingCloseAnim = caution.AddComponent<Animator>();
    }

    static GameObject Body(string name, string tag, float radius)
    {
        var body = new GameObject(name) { tag = tag };
        body.AddComponent<CircleCollider2D>().radius = radius;
        body.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        body.AddComponent<AudioSource>().clip = new AudioClip { length = 0.6f };
        return body;
    }

    static GameObject Civilian(string name)
    {
        var civilian = Body(name, "Ai", 0.3f);
        civilian.AddComponent<Animator>();
        civilian.AddComponent<AiBehaviour>();
        // Taken out of the scene, so the template itself is never updated or found; only the
        // copies made by Instantiate run.
        return Engine.Prefab(civilian);
    }

    static GameObject Terminal()
    {
        var terminal = Body("Terminal", "HackingArea", 1.2f);
        // A trigger, so touching it sends trigger messages rather than collision ones.
        terminal.GetComponent<Collider2D>().isTrigger = true;
        var behaviour = terminal.AddComponent<TerminalBehaviour>();
        behaviour.hackedSprite = new Sprite { name = "Hacked terminal" };
        behaviour.TimeModifier = 20;
        behaviour.mySlider = new GameObject("Progress bar").AddComponent<Slider>();
        // Parenting puts the bar and its fill into the template, so Prefab keeps them out of the
        // scene too. Instantiate then copies them and points the copy's mySlider and mySliderFill
        // at the copies.
        behaviour.mySlider.transform.SetParent(terminal.transform);
        behaviour.mySliderFill = new GameObject("Fill");
        behaviour.mySliderFill.AddComponent<Image>();
        behaviour.mySliderFill.transform.SetParent(behaviour.mySlider.transform);
        return Engine.Prefab(terminal);
    }

    /// <summary>
    /// The new() constraint is needed because AddComponent creates T itself.
    /// </summary>
    static T Player<T>(string tag, int playerNum, float x, float y) where T : PlayerBehaviour, new()
    {
        var player = Body(tag + " " + playerNum, tag, 0.3f);
        player.transform.position = new Vector2(x, y);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        var behaviour = player.AddComponent<T>();
        behaviour.playerNum = playerNum;
        return behaviour;
    }
}
