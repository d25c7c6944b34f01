/*
 * Gives the hacking player its hooks, which PlayerBehaviour's Update calls each frame for a
 * transmitter. Trigger callbacks set isAbleToHack; holding the hack button then marks the terminal
 * under a short circle cast as being hacked, and releasing it clears that mark. The ability button
 * cycles a disguise that HandleAnimations passes to the animator, the flash button tints the
 * sprite briefly, and isDead, set by a tracker's grab, ends the match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HackerBehaviour : PlayerBehaviour
{

    bool isAbleToHack;
    public bool isHacking;
    public bool isDead;
    public int disguiseID = 1;
    public Color myFlashColor;
    
    public override void Hacking()
    {
        
        if(isDead)
        {
            StartCoroutine(DieNow());
            GameManagerScript.hackerIsAlive = false;
        }
        
        if(isAbleToHack)
        {
            

            // Hacking may begin only inside a HackingArea, but isHacking stays true while the
            // button is held.
            if (Input.GetButton(hack))
            {
                isHacking = true;
            }


            if(Input.GetButtonUp(hack))
            {
                isHacking = false;
                RaycastHit2D hit = CircleCastOthers(0.2f);

                if(hit.collider!= null)
                {
                    if (hit.collider.tag == "HackingArea")
                    {
                        // The collider tagged HackingArea has to carry the TerminalBehaviour, or
                        // GetComponent returns null here.
                        hit.collider.GetComponent<TerminalBehaviour>().isBeingHacked = false;
                    }
                }
            }
        }

        if(isHacking)
        {
            RaycastHit2D hit = CircleCastOthers(0.1f);
            
            if(hit.collider != null)
            {
                if (hit.collider.tag == "HackingArea")
                {
                    hit.collider.GetComponent<TerminalBehaviour>().isBeingHacked = true;

                }
            }
            else
            {
                return;
            }

        }

    }

    public override void Ability()
    {
        if (Input.GetButtonDown(ability))
        {
            source.Play();
            // Presses cycle 1, 2, 3, then back to 1 through the wrap below.
            disguiseID = disguiseID + 1;

        }

        if(disguiseID >= 4)
        {
            disguiseID = 1;
        }
        else if(disguiseID <= 0)
        {
            disguiseID = 3;
        }

    }

    public override void HandleAnimations()
    {
        
        GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(transform.position.y * 100) * -1;

        if (velocity.x < 0 && lookingRight)
        {
            transform.localScale = new Vector2(-1, 1);
            lookingRight = false;
        }
        if (velocity.x > 0 && !lookingRight)
        {
            transform.localScale = new Vector2(1, 1);
            lookingRight = true;
        }

        if (Input.GetAxisRaw(Horizontal) != 0 || Input.GetAxisRaw(Vertical) != 0)
        {
            myAnim.SetBool("IsMoving", true);

        }
        else
        {
            myAnim.SetBool("IsMoving", false);
        }

        myAnim.SetInteger("PlayerSpriteID", disguiseID);


    }


    public override void FlashColor()
    {
        if(Input.GetButtonDown(flash))
        {
            StartCoroutine(FlashPlayerColor());
        }
    }

    IEnumerator FlashPlayerColor()
    {
        // The tint lasts 0.05 s and is then set to white, not to the colour held before.
        mySprite.color = myFlashColor;

        yield return new WaitForSeconds(0.05f);

        mySprite.color = Color.white;

    }

    IEnumerator DieNow()
    {
        // The lines after this still run in this frame, as the coroutine goes on until its first
        // yield.
        SceneManager.LoadScene("TrackerWinScene");
        GetComponent<Collider2D>().enabled = false;
        isDead = false;
        source.Play();
        myAnim.SetBool("IsDead", true);
        GameManagerScript.hackerIsAlive = false;
        yield return new WaitForSeconds(0.4f);
        yield return StartCoroutine(SwitchScene());

    }

    IEnumerator SwitchScene()
    {
        yield return new WaitForSeconds(0.2f);

        GameManagerScript.hackerIsAlive = false;

    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Tracker")
        {
            // After the first contact the hacker and that tracker pass through each other.
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), other.gameObject.GetComponent<Collider2D>());
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "HackingArea")
        {
            isAbleToHack = true;
        }
        else
        {
            // Entering any trigger not tagged HackingArea turns hacking off, while OnTriggerStay2D
            // turns it on again for each frame spent in a HackingArea.
            isAbleToHack = false;
        }
        
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if(other.gameObject.tag == "HackingArea")
        {
            isAbleToHack = true;
        }
    }
}
