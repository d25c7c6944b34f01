/*
 * Drives the hacker and trackers in the 2- and 3-player scenes by setting input axes and buttons,
 * then stepping fixed 0.02 s frames. The expected numbers follow from frame counts: 50 frames are
 * one second, so a speed of 2.3 units a second gives a shift of 2.3. Each test reopens its scene
 * through Game.Open, which reseeds Random and resets input, so no test depends on the one before
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void PlayerMovesWithItsOwnAxes()
    {
        Game.Open("2PlayerGame");
        var hacker = Game.Find<HackerBehaviour>();
        var tracker = Game.Find<TrackerBehaviour>();
        Vector2 start = tracker.transform.position, hackerStart = hacker.transform.position;
        // HorizontalP2 belongs to the tracker, and the hacker must not move, which shows that each
        // player reads only its own axes.
        Input.SetAxis("HorizontalP2", -1);
        Game.Run(51);
        // Fifty-one frames are run but the shift is 2.3, one second's worth at 0.02 s a frame, so
        // one frame adds no movement.
        Assert.Equal(start.x - 2.3f, tracker.transform.position.x, 3);
        Assert.Equal(start.y, tracker.transform.position.y);
        Assert.Equal(hackerStart, (Vector2)hacker.transform.position);
        // The sign of localScale.x gives the facing: -1 while walking left and 1 once the axis
        // turns right.
        Assert.Equal(-1, tracker.transform.localScale.x);
        Assert.True(tracker.GetComponent<Animator>().GetBool("IsMoving"));
        // The sorting order is the negated y position times 100, rounded; for example, y = 1.5
        // gives -150, so characters lower on screen draw over higher ones.
        Assert.Equal(-Mathf.RoundToInt(start.y * 100), tracker.GetComponent<SpriteRenderer>().sortingOrder);
        Input.SetAxis("HorizontalP2", 1);
        Game.Run(1);
        Assert.Equal(1, tracker.transform.localScale.x);
        Input.SetAxis("HorizontalP2", 0);
        Game.Run(1);
        Assert.False(tracker.GetComponent<Animator>().GetBool("IsMoving"));

        // At 200 frames a second, four to a physics step, it still walks speed units a second.
        start = tracker.transform.position;
        Input.SetAxis("HorizontalP2", 1);
        // Two hundred steps of 0.005 s make one second; the check uses one decimal place because
        // physics runs once every four of these frames.
        for (int i = 0; i < 200; i++) Engine.Step(0.005f);
        Assert.Equal(start.x + 2.3f, tracker.transform.position.x, 1);
    }

    [Fact]
    public void HackerStartsAtARandomSpawnPoint()
    {
        var chosen = new HashSet<Vector3>();
        for (int seed = 0; seed < 10; seed++)
        {
            // Zero frames are run so the tracker's scene placement can be read before any update
            // moves anything.
            Game.Open("2PlayerGame", 0, seed);
            var hacker = Game.Find<HackerBehaviour>();
            var tracker = Game.Find<TrackerBehaviour>();
            var placed = tracker.transform.position;
            Game.Run(1);
            Assert.Contains(hacker.transform.position, hacker.spawnPos.Select(p => p.position));
            // Only the hacker is repositioned on its first frame; the tracker stays where the
            // scene put it.
            Assert.Equal(placed, tracker.transform.position);
            chosen.Add(hacker.transform.position);
        }
        // Ten seeds must give more than one spawn point, so the choice depends on Random.
        Assert.True(chosen.Count > 1);
    }

    [Fact]
    public void HackerCyclesDisguisesAndFlashes()
    {
        Game.Open("2PlayerGame");
        var hacker = Game.Find<HackerBehaviour>();
        var ids = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            // Press holds the button for one frame and releases it for one, so each pass triggers
            // a single disguise change.
            Game.Press("AbilityP1");
            ids.Add(hacker.GetComponent<Animator>().GetInteger("PlayerSpriteID"));
        }
        // Starting from ID 1, the IDs wrap after 3: the presses give 2, 3, then back to 1, then 2.
        Assert.Equal(new[] { 2, 3, 1, 2 }, ids);
        Assert.Equal(4, hacker.GetComponent<AudioSource>().playCount);

        var sprite = hacker.GetComponent<SpriteRenderer>();
        // The button stays held, yet the colour returns to white within three more frames, so the
        // flash is time-limited.
        Input.SetButton("FlashColorP1", true);
        Game.Run(1);
        Assert.Equal(hacker.myFlashColor, sprite.color);
        Game.Run(3);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void TrackerGrabsACivilian()
    {
        Game.Open("2PlayerGame");
        var tracker = Game.Find<TrackerBehaviour>();
        // Putting the tracker on a civilian's position puts that civilian within reach of the
        // grab.
        tracker.transform.position = Game.Find<AiBehaviour>().transform.position;
        Input.SetButton("GrabP2", true);
        Game.Run(1);
        var dead = Object.FindObjectsOfType<AiBehaviour>().Where(c => c.GetComponent<Animator>().GetBool("IsDead")).ToList();
        Assert.Single(dead);
        Assert.False(dead[0].GetComponent<Collider2D>().enabled);
        Assert.Equal(1, dead[0].GetComponent<AudioSource>().playCount);
        Assert.Equal(1, tracker.CivisKilled);
        // Each kill lowers the heart fill by 1/CivisICanKill; with a limit of 4, one kill would
        // leave 0.75.
        Assert.Equal(1 - 1 / tracker.CivisICanKill, tracker.heartImage.fillAmount, 5);
        Assert.True(tracker.heartImage.enabled);
        // The body remains for 25 frames after the grab frame and is gone within 6 more, which
        // leaves 8 of the 9 civilians.
        Game.Run(25);
        Assert.Equal(9, Object.FindObjectsOfType<AiBehaviour>().Length);
        Game.Run(6);
        Assert.Equal(8, Object.FindObjectsOfType<AiBehaviour>().Length);
        Game.Run(45);
        Assert.False(tracker.heartImage.enabled);
    }

    [Fact]
    public void TrackerOutOfLivesIsCountedOutOnce()
    {
        Game.Open("3PlayerGame");
        var tracker = Game.Find<TrackerBehaviour>();
        // The kill count is set straight to the limit, with no grabs, to trigger the out-of-lives
        // path.
        tracker.CivisKilled = (int)tracker.CivisICanKill;
        Game.Run(3);
        Assert.False(tracker.gameObject.activeSelf);
        // 3PlayerGame starts with two trackers, so the count must fall by only one across three
        // frames, to 1, and the round keeps running.
        Assert.Equal(1, GameManagerScript.trackerCount);
        Assert.Equal("3PlayerGame", Game.Scene);
    }

    [Fact]
    public void TrackerGrabsTheHacker()
    {
        Game.Open("3PlayerGame");
        var hacker = Game.Find<HackerBehaviour>();
        var trackers = Object.FindObjectsOfType<TrackerBehaviour>();
        // The trackers flank the hacker 0.2 units to either side, so all three bodies overlap.
        trackers[0].transform.position = hacker.transform.position + new Vector3(0.2f, 0, 0);
        trackers[1].transform.position = hacker.transform.position - new Vector3(0.2f, 0, 0);
        Game.Run(1);
        var hackerCollider = hacker.GetComponent<Collider2D>();
        // Tracker–hacker and tracker–tracker collisions must be ignored after one frame, so the
        // players pass through each other.
        Assert.True(Physics2D.GetIgnoreCollision(trackers[0].GetComponent<Collider2D>(), hackerCollider));
        Assert.True(Physics2D.GetIgnoreCollision(trackers[0].GetComponent<Collider2D>(), trackers[1].GetComponent<Collider2D>()));
        Input.SetButton("GrabP2", true);
        Game.Run(1);
        Assert.True(hacker.GetComponent<Animator>().GetBool("IsDead"));
        Assert.Equal(1, hacker.GetComponent<AudioSource>().playCount);
        Assert.Equal("TrackerWinScene", Game.Scene);
    }
}
