using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives the tracking player its grab hook, which PlayerBehaviour's Update calls each frame for a
/// non-transmitter. A grab casts a circle of radius 1: hitting the hacker sets its isDead, and
/// hitting a civilian kills it and uses up a share of the heart meter. Once CivisKilled reaches
/// CivisICanKill, the tracker takes itself out of GameManagerScript's trackerCount and deactivates.
/// </summary>
public class TrackerBehaviour : PlayerBehaviour
{

    public float CivisICanKill = 5;
    Collider2D myCollider;

    public int CivisKilled;

    public Image heartImage;
    float imageFillAmount = 1;

    public bool singlePlayer;

    public override void Grabbing()
    {
        // Each kill removes this share of the heart: with 5 allowed kills, 0.2.
        float dividedAmount = 1/CivisICanKill;


        if(CivisKilled == CivisICanKill)
        {
            GameManagerScript.trackerCount -= 1;
            // Deactivation stops this Update, so the count drops once.
            gameObject.SetActive(false);
        }

        if(Input.GetButtonDown(grab))
        {
            RaycastHit2D hit = CircleCastOthers(1);


            if (hit.collider != null)
            {
                if (hit.collider.tag == "Hacker")
                {
                    hit.collider.GetComponent<HackerBehaviour>().isDead = true;
                    GameManagerScript.hackerIsAlive = false;
                } else if(hit.collider.tag == "Ai")
                {
                    hit.collider.GetComponent<AiBehaviour>().isDead = true;
                    CivisKilled = CivisKilled + 1;
                    heartImage.fillAmount -= dividedAmount;
                    // Overlapping calls can hide the heart early, as the first one to end disables
                    // it.
                    StartCoroutine(ShowUI());


                }
                else
                {
                    return;
                }
            }
        }
    }

    IEnumerator ShowUI()
    {
        heartImage.enabled = true;
        yield return new WaitForSeconds(1.5f);
        heartImage.enabled = false;
    }


    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Tracker")
        {
            // Trackers pass through each other after their first contact.
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), other.gameObject.GetComponent<Collider2D>());
        }
    }
}
