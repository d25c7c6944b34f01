/*
 * Keeps the match state in static fields that terminals, trackers and the hacker write, and ends
 * the match by loading a win scene. Start resets those statics, because static values outlive a
 * scene load. Each frame the timer counts down, the timer image fills, a hacked terminal shows its
 * banner, and, while trackers are listed, their spread is measured against the hacker and the win
 * rules are checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{
    public static int hackedTerminalCount;
    public static int trackerCount;
    public static bool hackerIsAlive = true;
    public List<Transform> trackersPos;
    public Transform hackerPos;
    public Text terminalText;
    public Animator anim;
    public Image CautionImage;
    public Image timerImage;

    public float originalTime = 120;
    float timer;

    public Animator gettingCloseAnim;

    public static bool isHacked;
    bool canPlayAudio = true;
    AudioSource playerInRange;
    // Start is called before the first frame update
    void Start()
    {

        playerInRange = GetComponent<AudioSource>();
        timer = originalTime;
        timerImage.fillAmount = 0;

        hackerIsAlive = true;

        trackerCount = trackersPos.Count;

        hackedTerminalCount = 0;

    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        // The image fills from 0 to 1 over originalTime seconds; with 120 it gains 1/120 each
        // second.
        timerImage.fillAmount += (1.0f / originalTime) * Time.deltaTime;


        if(isHacked)
        {
            // A new coroutine starts on every frame isHacked stays true; the earliest one clears
            // it 2 s later.
            StartCoroutine(ManageTerminals());
        }

        

        if(trackersPos.Count != 0)
        {
            ManageDistances();
            GameTracker();
        }


    }

    IEnumerator ManageTerminals()
    {
        terminalText.text = "x" + hackedTerminalCount;
        anim.SetBool("TerminalWasHacked", true);
        yield return new WaitForSeconds(2);
        isHacked = false;
        anim.SetBool("TerminalWasHacked", false);
    }

    void GameTracker()
    {
        // Rules are checked in this order: four terminals and no trackers left mean a hacker win,
        // a dead hacker means a tracker win, and at timeout three terminals win for the hacker
        // while fewer win for the trackers.
        if(hackedTerminalCount == 4)
        {
            SceneManager.LoadScene("HackerWinScene");
        }

        if(!hackerIsAlive)
        {
            SceneManager.LoadScene("TrackerWinScene");
        }

        if(trackerCount == 0)
        {
            SceneManager.LoadScene("HackerWinScene");
        }

        if (timer <= 0 && hackedTerminalCount == 3)
        {
            SceneManager.LoadScene("HackerWinScene");
        }
        else if(timer <= 0 && hackedTerminalCount < 3)
        {
            SceneManager.LoadScene("TrackerWinScene");
        }
        


    }
    Vector2 ManageDistances()
    {
        // With one tracker its position is returned and the warning level is left as it is.
        if(trackersPos.Count == 1)
        {
            return trackersPos[0].position;
        }
        else
        {
            // The centre of the box around all trackers is used, not their mean: trackers at
            // (0,0), (4,0) and (4,2) give (2,1).
            Bounds bounds = new Bounds(trackersPos[0].position,Vector2.zero);
            for(int i = 0; i < trackersPos.Count; i++)
            {
                bounds.Encapsulate(trackersPos[i].position);
            }
            Vector2 dir = bounds.center - hackerPos.position;

            // Bands are 8 and beyond for level 0, 6–8 for level 1, 5–6 for level 2 and 2–5 for
            // level 3; exactly 8, 6 or 5, and 2 or less, keep the last level.
            if(dir.magnitude>8)
            {
                gettingCloseAnim.SetInteger("Level", 0);
                canPlayAudio = true;
            }
            if(dir.magnitude<8 && dir.magnitude > 6)
            {
                gettingCloseAnim.SetInteger("Level", 1);
            }
            if(dir.magnitude<6 && dir.magnitude > 5)
            {
                gettingCloseAnim.SetInteger("Level", 2);
            }
            if(dir.magnitude < 5 && dir.magnitude > 2)
            {
                gettingCloseAnim.SetInteger("Level", 3);
                // The alarm plays once per approach and is re-armed only after the centre is again
                // over 8 units away.
                if(canPlayAudio)
                {
                    playerInRange.Play();
                    canPlayAudio = false;
                }

            }

            return bounds.center;
        }
    }

}
