/*
 * Covers round-level behaviour: civilian wandering and spawning, the round timer, the win rules,
 * the proximity warning and the heart marker that tracks a tracker. Tests drive the static
 * GameManagerScript counters directly, after the scene's first frame, so that the scene's own
 * start values are replaced rather than restored. Timings are counted in 0.02 s frames, with
 * Game.Open already having run its default two.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void CiviliansWanderAndPause()
    {
        Game.Open("2PlayerGame");
        var civilians = Object.FindObjectsOfType<AiBehaviour>();
        var starts = civilians.Select(c => (Vector2)c.transform.position).ToList();
        Game.Run(10);
        var walked = civilians.Select((c, i) => (Vector2)c.transform.position - starts[i]).ToList();
        // Every civilian must have covered the full 10 × 0.02 × speed in the 10 frames; the first
        // civilian's speed is used for all of them.
        Assert.All(walked, w => Assert.Equal(10 * 0.02f * civilians[0].speed, w.magnitude, 3));
        // Each civilian's localScale.x must match the sign of its horizontal travel, so it faces
        // the way it walks.
        Assert.Equal(walked.Select(w => (float)System.Math.Sign(w.x)), civilians.Select(c => c.transform.localScale.x));
        var civilian = civilians[0];
        var animator = civilian.GetComponent<Animator>();
        Assert.True(animator.GetBool("IsMoving"));
        // Frames are stepped one at a time, up to 1000, until this civilian pauses; the loop after
        // the hold waits the same way for it to resume.
        for (int i = 0; i < 1000 && animator.GetBool("IsMoving"); i++) Game.Run(1);
        Vector2 paused = civilian.transform.position;
        Game.Run(20);
        Assert.Equal(paused, (Vector2)civilian.transform.position);
        for (int i = 0; i < 1000 && !animator.GetBool("IsMoving"); i++) Game.Run(1);
        Game.Run(1);
        Assert.NotEqual(paused, (Vector2)civilian.transform.position);

        // Over a round's first minute, no pause is cut short: each lasts the shortest wait, 1 s.
        Game.Open("2PlayerGame");
        civilians = Object.FindObjectsOfType<AiBehaviour>();
        var still = new int[civilians.Length];
        // 3000 frames are 60 s. The counter still[i] holds how many frames in a row civilian i has
        // not moved. For example, a civilian that moves again after 30 still frames fails, because
        // a pause must last at least 50 frames, which is one second.
        for (int f = 0; f < 3000; f++)
        {
            var before = civilians.Select(c => (Vector2)c.transform.position).ToList();
            Game.Run(1);
            for (int i = 0; i < civilians.Length; i++)
            {
                bool moved = !before[i].Equals((Vector2)civilians[i].transform.position);
                Assert.False(moved && still[i] > 0 && still[i] < 50);
                still[i] = moved ? 0 : still[i] + 1;
            }
        }
    }

    [Fact]
    public void CiviliansStandStillWithoutWaypoints()
    {
        // No frames run before the waypoints are disabled, so the civilians find none when they
        // start.
        Game.Open("2PlayerGame", 0);
        foreach (var waypoint in GameObject.FindGameObjectsWithTag("Waypoint")) waypoint.SetActive(false);
        Game.Run(2);
        var spots = Object.FindObjectsOfType<AiBehaviour>().Select(c => c.transform.position).ToList();
        Game.Run(20);
        Assert.Equal(spots, Object.FindObjectsOfType<AiBehaviour>().Select(c => c.transform.position));
        Assert.All(Object.FindObjectsOfType<AiBehaviour>(), c => Assert.False(c.GetComponent<Animator>().GetBool("IsMoving")));
    }

    [Fact]
    public void SpawnerPlacesCivilians()
    {
        Game.Open("2PlayerGame", 1);
        var spawner = Game.Find<AiSpawner>();
        var civilians = Object.FindObjectsOfType<AiBehaviour>();
        // The spawner places one civilian fewer than maxNumberAi, each at one of its spawn points.
        Assert.Equal(spawner.maxNumberAi - 1, civilians.Length);
        Assert.All(civilians, c => Assert.Contains(c.transform.position, spawner.randomSpawnPoints.Select(p => p.position)));
        // The sorted distinct civilian names must equal the AiGameObjs names in list order, so
        // every prefab is used at least once.
        Assert.Equal(spawner.AiGameObjs.Select(p => p.name), civilians.Select(c => c.gameObject.name).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void TimerBarFillsOverTheRound()
    {
        Game.Open("2PlayerGame");
        var manager = Game.Find<GameManagerScript>();
        // Together with Open's two frames this is 50 frames, or 1 s, so the fill is 1 /
        // originalTime.
        Game.Run(48);
        Assert.Equal(50 * 0.02f / manager.originalTime, manager.timerImage.fillAmount, 5);
    }

    [Theory]
    [InlineData(4, true, 1, 120, "HackerWinScene")]
    [InlineData(0, false, 1, 120, "TrackerWinScene")]
    [InlineData(0, true, 0, 120, "HackerWinScene")]
    [InlineData(3, true, 1, 1, "HackerWinScene")]
    [InlineData(2, true, 1, 1, "TrackerWinScene")]
    public void RoundEndsByItsRules(int hacked, bool hackerAlive, int trackers, float time, string winner)
    {
        // The rows test four end conditions: four hacked terminals, a dead hacker, and no trackers
        // left each end the round at once, and with a 1 s timer three terminals are a hacker win
        // while two are a tracker win.
        Game.Open("2PlayerGame", 0);
        Game.Find<GameManagerScript>().originalTime = time;
        Game.Run(1);
        GameManagerScript.hackedTerminalCount = hacked;
        GameManagerScript.hackerIsAlive = hackerAlive;
        GameManagerScript.trackerCount = trackers;
        // With 120 s the outcome must come within one frame. With 1 s the round is still running
        // at 26 frames (0.52 s) and must be decided by 56 frames (1.12 s).
        Game.Run(time > 1 ? 1 : 25);
        if (time <= 1)
        {
            Assert.Equal("2PlayerGame", Game.Scene);
            Game.Run(30);
        }
        Assert.Equal(winner, Game.Scene);
    }

    /// <summary>
    /// Level puts both trackers at the given x offset from the hacker, 0.5 units above and below,
    /// so each is √(d² + 0.25) away, about 4.03 for d = 4. It then steps one frame and reads the
    /// warning animator's level.
    /// </summary>
    static int Level(float distance)
    {
        var hacker = Game.Find<HackerBehaviour>();
        var trackers = Object.FindObjectsOfType<TrackerBehaviour>();
        var at = hacker.transform.position + new Vector3(distance, 0, 0);
        trackers[0].transform.position = at + new Vector3(0, 0.5f, 0);
        trackers[1].transform.position = at - new Vector3(0, 0.5f, 0);
        Game.Run(1);
        return Game.Find<GameManagerScript>().gettingCloseAnim.GetInteger("Level");
    }

    [Fact]
    public void WarningRisesAsTrackersCloseIn()
    {
        Game.Open("3PlayerGame");
        var sound = Game.Find<GameManagerScript>().GetComponent<AudioSource>();
        // As the trackers close in from 9 to 3 units, the level rises from 0 to 3, while the
        // warning sound plays only once.
        Assert.Equal(new[] { 0, 1, 2, 3, 3 }, new[] { 9f, 7, 5.5f, 4, 3 }.Select(Level));
        Assert.Equal(1, sound.playCount);
    }

    [Fact]
    public void WarningSoundRearmsOnlyBeyondEight()
    {
        Game.Open("3PlayerGame");
        var sound = Game.Find<GameManagerScript>().GetComponent<AudioSource>();
        // Backing off to 7 units drops the level to 1 but does not rearm the sound; only going out
        // to 9 does, so the next approach plays it again.
        Assert.Equal(new[] { 3, 3, 1, 3 }, new[] { 4f, 1, 7, 4 }.Select(Level));
        Assert.Equal(1, sound.playCount);
        Assert.Equal(new[] { 0, 3 }, new[] { 9f, 4 }.Select(Level));
        Assert.Equal(2, sound.playCount);
    }

    [Fact]
    public void HeartFollowsItsTracker()
    {
        Game.Open("2PlayerGame");
        var tracker = Game.Find<TrackerBehaviour>();
        var follow = tracker.heartImage.GetComponent<SliderFollow>();
        Input.SetAxis("VerticalP2", 1);
        Game.Run(10);
        // The heart sits at the screen point of the tracker's position plus its offsets, while the
        // tracker walks upward.
        Assert.Equal(Camera.main.WorldToScreenPoint(tracker.transform.position + new Vector3(follow.Xoffset, follow.Yoffset, 0)), follow.transform.position);
        follow.IsfollowingObjectConstantly = false;
        var kept = follow.transform.position;
        Game.Run(10);
        // With constant following off, the heart keeps its last position even though the tracker
        // keeps moving.
        Assert.Equal(kept, follow.transform.position);
    }
}
