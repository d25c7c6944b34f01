// The start: does the engine's part through the stand-in in stubs/. Scenes builds what each scene
// holds; this program presses the players' buttons as they would, steps the frames and prints what
// the scripts did, read from their own state. Usage: dotnet run --project example -- [2|3|4]
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Equal to the stub's fixed physics step, so each Step runs exactly one physics step, and Play's
// time limits are counted in these frames.
const float frame = 0.02f;
int players = args.Length > 0 ? int.Parse(args[0]) : 2;
// Holds the last text printed for each label, so Show prints a label only when its value changes.
var shown = new Dictionary<string, string>();
// Set once the round is loaded; Step calls it after every frame spent in that round.
Action watch = null;
// Null until the round loads, so Play steps nothing and watch is not called before then.
string round = null;

Engine.sceneBuilder = Scenes.Build;
Engine.Open("MainMenu");
// The first frame runs Start, which is when the stub's EventSystem selects its first button;
// reading the selection before this frame would find null.
Step();
var menu = Object.FindObjectOfType<MainMenuUI>();
var events = Object.FindObjectOfType<EventSystem>();
Say($"{Scene()}: {Panels()} shown, {events.currentSelectedGameObject.name} selected");
events.SetSelectedGameObject(GameObject.Find("InstructionsButton"));
Step();
events.SetSelectedGameObject(null);
// A frame after clearing lets the scene's scripts act on the empty selection before it is read
// back.
Step();
Say($"a click beside the buttons clears the selection; selected again: {events.currentSelectedGameObject.name}");
menu.InstructionsSwitch();
Say($"Instructions: {Panels()} shown");
menu.SwitchToMainButtons();
Say($"back: {Panels()} shown");
menu.SwitchToPlayButtons();
Say($"Play: {Panels()} shown");
(players == 4 ? menu.FourPlayer : players == 3 ? (Action)menu.ThreePlayer : menu.TwoPlayer)();
// LoadScene takes effect only at the end of a frame, so the round is the active scene after this
// Step.
Step();
round = Scene();
// Objects made during a frame first start in the next one, so these two frames start the round's
// objects and anything they make in their first frame.
Step();
Step();

var hacker = Object.FindObjectOfType<HackerBehaviour>();
var trackers = Object.FindObjectsOfType<TrackerBehaviour>();
var terminals = Object.FindObjectsOfType<TerminalBehaviour>();
var manager = Object.FindObjectOfType<GameManagerScript>();
var civilian = Object.FindObjectOfType<AiBehaviour>();
Say($"{round} loaded: {Object.FindObjectsOfType<AiBehaviour>().Length} civilians, {terminals.Length} terminals at {string.Join(" ", terminals.Select(Pos))}");
Say($"the hacker stands at {Pos(hacker)}, one of its spawn points {string.Join(" ", hacker.spawnPos.Select(Pos))}; trackers at {string.Join(" ", trackers.Select(Pos))}");

// The terminal nearest the hacker's start is the one it walks to and hacks.
var target = terminals.OrderBy(t => Distance(hacker, t)).First();
watch = () =>
{
    Show("warning level", manager.gettingCloseAnim.GetInteger("Level"));
    Show("warning sound plays", manager.GetComponent<AudioSource>().playCount);
    Show("the hacker's terminal: sprite", target.GetComponent<SpriteRenderer>().sprite.name);
    Show("the hacker's terminal: progress bar shown", target.mySlider.gameObject.activeSelf);
    Show("terminals hacked", $"{GameManagerScript.hackedTerminalCount}, counter text \"{manager.terminalText.text}\", TerminalWasHacked {manager.anim.GetBool("TerminalWasHacked")}");
    Show("civilians left", Object.FindObjectsOfType<AiBehaviour>().Length);
    Show("trackers left", GameManagerScript.trackerCount);
    foreach (var t in trackers)
        Show($"tracker {t.playerNum}", $"civilians grabbed {t.CivisKilled}, heart fill {t.heartImage.fillAmount:F2}, heart shown {t.heartImage.enabled}, in the round {t.gameObject.activeSelf}");
};
Action walking = () => Say($"hacker {State(hacker)}; a civilian {State(civilian)}; timer bar {manager.timerImage.fillAmount:F3}");
// One offset per tracker, so up to three trackers stand around the terminal rather than on it.
var offsets = new[] { new Vector2(-1, -0.8f), new Vector2(1, -0.8f), new Vector2(0, 1) };
// The single & and All's ToList make every Steer run each frame; with && or a plain All, some
// players' axes would stop being updated once one Steer returned false.
Play(() => Steer(hacker, target.transform.position) & All(trackers.Select((t, i) => Steer(t, (Vector2)target.transform.position + offsets[i]))), walking);
Say($"the hacker reaches the terminal at {Pos(target)}: {State(hacker)}");

Action hacking = () => Say($"progress {target.hackingPercentage:F1}, slider {target.mySlider.value:F1}, fill {target.mySliderFill.GetComponent<UnityEngine.UI.Image>().color}");
Input.SetButton("HackP1", true);
// A report every 0.5 s, which is every 25 frames.
Play(() => target.hackingPercentage >= 40, hacking, 0.5f);
Input.SetButton("HackP1", false);
Say("Hack released");
// Never done, so this runs exactly one second with the button up: 50 frames, with reports after
// frames 25 and 50.
Play(() => false, hacking, 0.5f, 1);
Input.SetButton("HackP1", true);
Say("Hack held again");
Play(() => target.hasBeenHacked, hacking, 0.5f);
Input.SetButton("HackP1", false);
// Waits for the manager's static count to see the hack; the wait also ends if the round ends or
// after 60 s.
Play(() => GameManagerScript.hackedTerminalCount > 0);
Say($"the terminal's sound plays: {target.GetComponent<AudioSource>().playCount}");
Play(() => !manager.anim.GetBool("TerminalWasHacked"));

for (int i = 0; i < 3; i++)
{
    // Each pass is one fresh press, which GetButtonDown reports once.
    Press("AbilityP1");
    Say($"Ability: disguise {hacker.disguiseID}, PlayerSpriteID {hacker.GetComponent<Animator>().GetInteger("PlayerSpriteID")}, sound plays {hacker.GetComponent<AudioSource>().playCount}");
}
Press("FlashColorP1");
Say($"FlashColor: sprite {hacker.GetComponent<SpriteRenderer>().color}");
// Never done: n runs from 1 to 3, since 3 × 0.02 ≤ 0.06 + 0.0001 and 4 × 0.02 is not, so exactly
// three frames pass.
Play(() => false, null, 1, 0.06f);
Say($"0.06 s later: sprite {hacker.GetComponent<SpriteRenderer>().color}");

// Picks the hacker's spawn point farthest from the terminal.
var away = hacker.spawnPos.OrderBy(p => Distance(target, p)).Last();
Play(() => Steer(hacker, away.position), walking);
Say($"the hacker moves away from the terminal: {State(hacker)}");

if (trackers.Length > 1)
{
    var tracker = trackers[1];
    // The second tracker keeps grabbing its nearest civilian until its own object is deactivated.
    Play(() => Grabs(tracker, NearestCivilian(tracker), !tracker.gameObject.activeSelf));
}
var first = trackers[0];
// The first tracker grabs until it has one civilian.
Play(() => Grabs(first, NearestCivilian(first), first.CivisKilled > 0));
var follow = first.heartImage.GetComponent<SliderFollow>();
// This is where the heart would stand on screen if it followed the tracker, to compare with where
// it actually stands.
var point = Camera.main.WorldToScreenPoint(first.transform.position + new Vector3(follow.Xoffset, follow.Yoffset, 0));
Say($"the heart stands at {Pos(first.heartImage)}, the camera's screen point over tracker {first.playerNum} is {(Vector2)point}; "
    + $"civilians dying: {Object.FindObjectsOfType<AiBehaviour>().Count(c => c.GetComponent<Animator>().GetBool("IsDead"))}");
Play(() => !first.heartImage.enabled);
// Brings the tracker within 0.3 of the hacker; the next Step lets physics see the contact.
Play(() => Steer(first, hacker.transform.position, 0.3f));
Step();
Say($"tracker {first.playerNum} reaches the hacker and passes through it: IgnoreCollision {Physics2D.GetIgnoreCollision(first.GetComponent<Collider2D>(), hacker.GetComponent<Collider2D>())}");
// Never done, so the grabbing goes on until the round ends and the scene changes, or 60 s pass.
Play(() => Grabs(first, hacker, false));
Say($"tracker {first.playerNum} grabs the hacker: IsDead {hacker.GetComponent<Animator>().GetBool("IsDead")}, sound plays {hacker.GetComponent<AudioSource>().playCount}");
// The round is over, so its state is no longer printed.
watch = null;
Say($"{Scene()} loaded");

Step();
Object.FindObjectOfType<InterfaceInteractions>().GoToMainMenu();
// One frame loads the menu at its end, and the next starts the menu's objects.
Step();
Step();
// The old menu went with its scene, so the new one must be found.
menu = Object.FindObjectOfType<MainMenuUI>();
Say($"{Scene()} loaded: {Panels()} shown");
menu.QuitApp();
Step();
Say($"Quit: the program ends ({Engine.hasQuit})");

void Step()
{
    Engine.Step(frame);
    // Only frames spent in the round are watched, so nothing is printed for the menus.
    if (Scene() == round) watch?.Invoke();
}

string Scene() => SceneManager.GetActiveScene().name;

void Say(string line) => Console.WriteLine(line);

void Show(string what, object value)
{
    // Values are compared by their text, so a value that changes but prints the same is not shown
    // again.
    if (shown.TryGetValue(what, out var before) && before == value.ToString()) return;
    shown[what] = value.ToString();
    Say($"  {what}: {value}");
}

// Reads whichever menu the variable holds at the time, which is the new one after the return to
// the main menu.
string Panels() => string.Join(", ", new[] { menu.Buttons1, menu.buttons2, menu.Instructions }.Where(p => p.activeSelf).Select(p => p.name));

string Pos(Component c) => ((Vector2)c.transform.position).ToString();

float Distance(Component a, Component b) => ((Vector2)(a.transform.position - b.transform.position)).magnitude;

string State(Component c) => $"at {Pos(c)}, facing {c.transform.localScale.x}, IsMoving {c.GetComponent<Animator>().GetBool("IsMoving")}, sortingOrder {c.GetComponent<SpriteRenderer>().sortingOrder}";

bool All(IEnumerable<bool> each) => each.ToList().All(x => x);

// Steps frames until done, the round ends or the time is up, saying report every so often.
void Play(Func<bool> done, Action report = null, float every = 1, float seconds = 60)
{
    // done is checked before each frame, so a condition that is already true steps no frames. With
    // every = 1 a report comes each 50 frames. With seconds = 60 up to 3000 frames run, and the
    // 1e-4 absorbs float error in n × frame.
    for (int n = 1; Scene() == round && n * frame <= seconds + 1e-4f && !done(); n++)
    {
        Step();
        if (n % Math.Round(every / frame) == 0) report?.Invoke();
    }
}

// Steers a player's axes towards a point; true, with the axes released, once it is there.
bool Steer(PlayerBehaviour player, Vector2 point, float near = 0.1f)
{
    var way = point - (Vector2)player.transform.position;
    bool there = way.magnitude < near;
    // Each axis is -1, 0 or 1, and it is 0 within 0.05 of the point on that axis, so the player
    // does not overshoot back and forth; for example, way (0.3, 0.02) gives horizontal 1 and
    // vertical 0.
    Input.SetAxis("HorizontalP" + player.playerNum, there || Math.Abs(way.x) < 0.05f ? 0 : Math.Sign(way.x));
    Input.SetAxis("VerticalP" + player.playerNum, there || Math.Abs(way.y) < 0.05f ? 0 : Math.Sign(way.y));
    return there;
}

// Walks a tracker to its prey and taps Grab while it is close; true once done.
bool Grabs(TrackerBehaviour tracker, Component prey, bool done)
{
    var grab = "GrabP" + tracker.playerNum;
    // The button is held only on frames when the tracker is close and the button was not already
    // held, so it alternates down and up and each down is a fresh press; once done, it is
    // released.
    Input.SetButton(grab, !done && Steer(tracker, prey.transform.position, 0.3f) && !Input.GetButton(grab));
    return done;
}

AiBehaviour NearestCivilian(TrackerBehaviour tracker) =>
    Object.FindObjectsOfType<AiBehaviour>().Where(c => c.GetComponent<Collider2D>().enabled).OrderBy(c => Distance(c, tracker)).First();

// Holds the button for one frame so GetButtonDown sees it, then releases it for one frame so the
// next press counts as new.
void Press(string button)
{
    Input.SetButton(button, true);
    Step();
    Input.SetButton(button, false);
    Step();
}
