/*
 * Checks the main-menu and end-screen buttons by opening a scene through Game.Open, calling the UI
 * handlers directly and then stepping frames so that scene loads take effect. Results are read
 * from the active scene name, from components found in the scene and from the Engine.hasQuit flag.
 * That flag is cleared before each quit call, so a quit from an earlier test cannot satisfy the
 * assertion.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    [Fact]
    public void MainMenuSwitchesPanels()
    {
        Game.Open("MainMenu", 1);
        var menu = Game.Find<MainMenuUI>();
        // Shown joins the names of whichever of the three panels are active, so a single name
        // proves that exactly one panel is showing; two active panels would give a comma-separated
        // pair and fail.
        string Shown() => string.Join(",", new[] { menu.Buttons1, menu.buttons2, menu.Instructions }.Where(p => p.activeSelf).Select(p => p.name));
        Assert.Equal("Buttons1", Shown());
        menu.SwitchToPlayButtons();
        Assert.Equal("Buttons2", Shown());
        menu.InstructionsSwitch();
        Assert.Equal("Instructions", Shown());
        menu.SwitchToMainButtons();
        Assert.Equal("Buttons1", Shown());
    }

    [Fact]
    public void MainMenuStartsRoundsAndQuits()
    {
        // Each tuple pairs a menu handler with its player count, and MainMenu is reopened on every
        // pass so each round starts from a fresh scene.
        foreach (var (press, players) in new (Action<MainMenuUI>, int)[] { (m => m.TwoPlayer(), 2), (m => m.ThreePlayer(), 3), (m => m.FourPlayer(), 4) })
        {
            Game.Open("MainMenu", 1);
            press(Game.Find<MainMenuUI>());
            Game.Run(3);
            Assert.Equal(players + "PlayerGame", Game.Scene);
            // The round should hold one tracker fewer than its player count, for example three
            // trackers in 4PlayerGame.
            Assert.Equal(players - 1, Object.FindObjectsOfType<TrackerBehaviour>().Length);
            // A fill above zero shows that the round timer began counting in the frames after the
            // load.
            Assert.True(Game.Find<GameManagerScript>().timerImage.fillAmount > 0);
        }
        Game.Open("MainMenu", 1);
        Engine.hasQuit = false;
        Game.Find<MainMenuUI>().QuitApp();
        Assert.True(Engine.hasQuit);
    }

    [Fact]
    public void ScreenButtonsKeepTheSelectionAndLoadScenes()
    {
        Game.Open("TrackerWinScene", 1);
        var events = Game.Find<EventSystem>();
        // A bare GameObject is enough here, because only its identity is compared by Assert.Same.
        var button = new GameObject("Button");
        events.SetSelectedGameObject(button);
        Game.Run(1);
        // After the selection is cleared, one frame must restore the last selected object, so the
        // selection is never left empty.
        events.SetSelectedGameObject(null);
        Game.Run(1);
        Assert.Same(button, events.currentSelectedGameObject);

        var buttons = Game.Find<InterfaceInteractions>();
        // Each handler is followed by one frame before the scene name is read, which gives the
        // load time to take effect.
        foreach (var (press, scene) in new (Action, string)[] { (buttons.GoToMainMenu, "MainMenu"), (buttons.GoToGame, "Game"), (buttons.GoToOptions, "Options") })
        {
            press();
            Game.Run(1);
            Assert.Equal(scene, Game.Scene);
        }
        Engine.hasQuit = false;
        buttons.QuitGame();
        Assert.True(Engine.hasQuit);
    }
}
