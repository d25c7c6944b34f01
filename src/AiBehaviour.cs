/*
 * Moves a civilian between randomly chosen objects tagged Waypoint, stops for a while now and
 * then, and plays its death once isDead is set. Start finds the waypoints and rolls the first
 * target, the number of arrivals before a stop, and the pause length. LateUpdate then moves the
 * civilian, counts arrivals and starts StopAndWait when the count reaches stopNum; ResetVariables
 * re-arms walking with new rolls. canWalk is shared by movement and animation, and
 * HandleAnimations turns isDead into DieNow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AiBehaviour : MonoBehaviour
{
    public GameObject[] Ai;
    public GameObject[] waypoints;
    AudioSource source;
    int currentWaypoint;
    Vector2 velocity;
    float randomWaitTimer;
    Animator myAnim;
    int waypointInt;
    int stopNum;
    int randomSprite;
    

    public bool isDead;
    int randomAiChoice;
    public float speed = 2.3f;

    /// <summary>
    /// Arrival radius around the target waypoint; it starts at 1 and is re-rolled between 1 and 3
    /// on each arrival.
    /// </summary>
    float accuracy = 1;
    bool lookingRight = true;
    bool canWalk = true;
    // Start is called before the first frame update
    void Start()
    {
        myAnim = GetComponent<Animator>();
        source = GetComponent<AudioSource>();
        waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
        // With int bounds the upper one is excluded, so this yields 1 and the first stop comes
        // after the first arrival.
        stopNum = Random.Range(1,2);
        randomWaitTimer = Random.Range(1f,3.2f);
        currentWaypoint = Random.Range(0,waypoints.Length);
    }

    private void LateUpdate()
    {
        if(waypoints.Length != 0)
        {
            WaypointMovement();
            HandleAnimations();
        }


    }

    private void WaypointMovement()
    {
        Vector2 currentWaypointPos = new Vector2(waypoints[currentWaypoint].transform.position.x, waypoints[currentWaypoint].transform.position.y);
        Vector2 pos = new Vector2(transform.position.x,transform.position.y);
        Vector2 dirCoordinates = currentWaypointPos - pos;

        // Facing uses the velocity from the previous call, so it turns a frame after the direction
        // changes; the zero velocity of a stop keeps the current facing.
        if(velocity.x<0 && lookingRight)
        {
            transform.localScale = new Vector2(-1,1);
            lookingRight = false;
        }
        if(velocity.x>0 && !lookingRight)
        {
            transform.localScale = new Vector2(1,1);
            lookingRight = true;
        }

        if(dirCoordinates.magnitude<accuracy)
        {
            // The new pick may repeat the waypoint just reached.
            currentWaypoint = Random.Range(0,waypoints.Length);
            accuracy = Random.Range(1f,3f);
            waypointInt = waypointInt + 1;
        }

        if(waypointInt == stopNum)
        {

            // StopAndWait sets waypointInt to 0 before its first yield, so each stop starts one
            // coroutine.
            StartCoroutine(StopAndWait());
        }

        if(canWalk)
        {
            velocity.x = dirCoordinates.x * speed;
            velocity.y = dirCoordinates.y * speed;
            // Normalising keeps the pace at speed units per second at any distance, e.g. 2.3 units
            // a second whether the target is 10 or 0.5 units away.
            transform.Translate(velocity.normalized * speed * Time.deltaTime);
        }




        

    }

    private void HandleAnimations()
    {
        // Lower objects draw in front: y = 1.234 gives 123, so order -123.
        GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(transform.position.y * 100) * -1;

        if (canWalk == true)
        {
            myAnim.SetBool("IsMoving", true);
        }
        else
        {
            myAnim.SetBool("IsMoving", false);
        }

        if(isDead)
        {
            // DieNow clears isDead before it yields, so only one death coroutine starts.
            StartCoroutine(DieNow());
        }



    }

    void ResetVariables()
    {
        canWalk = true;
        // Later stops come after 1 to 6 arrivals, as StopAndWait has set waypointInt to 0.
        stopNum = Random.Range(1, 7);
        randomWaitTimer = Random.Range(1.5f, 5f);
    }


    IEnumerator DieNow()
    {
        GetComponent<Collider2D>().enabled = false;
        isDead = false;
        source.Play();
        myAnim.SetBool("IsDead", true);
        yield return new WaitForSeconds(source.clip.length);
        Destroy(this.gameObject);

    }

    IEnumerator StopAndWait()
    {
        
        canWalk = false;
        velocity.x = 0;
        velocity.y = 0;
        waypointInt = 0;
        yield return new WaitForSeconds(randomWaitTimer);
        ResetVariables();


    }

}
