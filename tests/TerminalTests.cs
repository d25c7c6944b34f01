/*
 * Exercises the terminal hacking meter: hacker progress and its slider, the slider's fill colours,
 * countering, and terminal spawning. Progress rises by 20 a second, which is 0.4 per 0.02 s frame,
 * so expected values come straight from frame counts. The completion sequence and the
 * GameManagerScript hacked count and banner are checked frame by frame after a terminal reaches
 * 100.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TerminalTests
{
    [Fact]
    public void HackerHacksATerminal()
    {
        Game.Open("2PlayerGame");
        var hacker = Game.Find<HackerBehaviour>();
        var terminal = Game.Find<TerminalBehaviour>();
        var manager = Game.Find<GameManagerScript>();
        var sprite = terminal.GetComponent<SpriteRenderer>();
        var original = sprite.sprite;
        hacker.transform.position = terminal.transform.position;
        Game.Run(1);
        Input.SetButton("HackP1", true);
        // Fifty frames of holding HackP1 give 20, which is 20 per second.
        Game.Run(50);
        Assert.Equal(20, terminal.hackingPercentage, 1);
        Game.Run(1);
        // The slider lags one frame's gain, 0.4, behind the percentage.
        Assert.Equal(terminal.hackingPercentage - 0.4f, terminal.mySlider.value, 3);
        Assert.Equal(Color.green, terminal.mySliderFill.GetComponent<Image>().color);
        Input.SetButton("HackP1", false);
        Game.Run(25);
        // With no one countering, releasing the button keeps the progress; the only gain is from
        // the extra frame, which makes 20.4.
        Assert.Equal(20.4f, terminal.hackingPercentage, 1);

        var tracker = Game.Find<TrackerBehaviour>();
        Assert.False(terminal.mySlider.gameObject.activeSelf);
        // The slider is shown with a tracker 1 unit away and hidden again at 3 units.
        tracker.transform.position = terminal.transform.position + new Vector3(1, 0, 0);
        Game.Run(1);
        Assert.True(terminal.mySlider.gameObject.activeSelf);
        tracker.transform.position = terminal.transform.position + new Vector3(3, 0, 0);
        Game.Run(1);
        Assert.False(terminal.mySlider.gameObject.activeSelf);

        Input.SetButton("HackP1", true);
        while (!terminal.hasBeenHacked) Game.Run(1);
        Input.SetButton("HackP1", false);
        Assert.Equal(100, terminal.hackingPercentage);
        Assert.Same(terminal.hackedSprite, sprite.sprite);
        // After completion the sprite flips back to the original, with nothing counted yet. About
        // seven frames later it shows hacked, the sound plays once and the count becomes 1.
        Game.Run(95);
        Assert.Same(original, sprite.sprite);
        Assert.Equal(0, GameManagerScript.hackedTerminalCount);
        Game.Run(7);
        Assert.Same(terminal.hackedSprite, sprite.sprite);
        Assert.Equal(1, terminal.GetComponent<AudioSource>().playCount);
        Assert.Equal(1, GameManagerScript.hackedTerminalCount);
        Assert.Equal("x1", manager.terminalText.text);
        Assert.True(manager.anim.GetBool("TerminalWasHacked"));
        // The banner flag clears within 150 frames, and the count is not raised again.
        Game.Run(150);
        Assert.False(manager.anim.GetBool("TerminalWasHacked"));
        Assert.Equal(1, GameManagerScript.hackedTerminalCount);
    }

    [Fact]
    public void TerminalColoursAndCountering()
    {
        Game.Open("2PlayerGame");
        var terminal = Game.Find<TerminalBehaviour>();
        var fill = terminal.mySliderFill.GetComponent<Image>();
        // The colour bands run green up to 33, yellow at 50, and red from 66 upward.
        foreach (var (percentage, colour) in new[] { (50f, Color.yellow), (80f, Color.red), (66f, Color.red), (10f, Color.green), (33f, Color.green) })
        {
            terminal.hackingPercentage = percentage;
            Game.Run(1);
            Assert.Equal(colour, fill.color);
        }

        terminal.isBeingCountered = true;
        terminal.hackingPercentage = 40;
        // Countering drains 10 a second, taking 40 down to 30 over 50 frames.
        Game.Run(50);
        Assert.Equal(30, terminal.hackingPercentage, 1);
        terminal.isBeingHacked = true;
        // While hacking, the net gain is still 20 a second, so countering does not slow an active
        // hack.
        Game.Run(50);
        Assert.Equal(50, terminal.hackingPercentage, 1);
        terminal.isBeingHacked = false;
        terminal.hackingPercentage = 1;
        Game.Run(50);
        // Draining stops at 0 and does not go below it, and a hacked terminal at 100 is not
        // drained.
        Assert.Equal(0, terminal.hackingPercentage);
        terminal.hasBeenHacked = true;
        terminal.hackingPercentage = 100;
        Game.Run(50);
        Assert.Equal(100, terminal.hackingPercentage);
    }

    [Fact]
    public void SixTerminalsAtDistinctSpawnPoints()
    {
        Game.Open("2PlayerGame", 0);
        var points = Game.Find<TerminalSpawners>().terminalSpawnPoints.Select(p => p.position).ToList();
        Game.Run(1);
        var placed = Object.FindObjectsOfType<TerminalBehaviour>().Select(t => t.transform.position).ToList();
        Assert.Equal(6, placed.Count);
        // Six terminals must sit at six different spawn points, with none sharing a point.
        Assert.Equal(6, placed.Distinct().Count());
        Assert.All(placed, p => Assert.Contains(p, points));
    }
}
