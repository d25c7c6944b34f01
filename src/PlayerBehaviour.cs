using UnityEngine;

/// <summary>
/// Shared input, movement and sprite handling for every player; subclasses override the virtual
/// hooks.
/// </summary>
public class PlayerBehaviour : MonoBehaviour
{
    protected AudioSource source;
    protected Rigidbody2D rb;
    protected Vector2 velocity;
    public bool isTransmitter;
    protected Animator myAnim;
    public float speed = 2.3f;
    protected bool lookingRight = true;
    protected string hack;
    protected string grab;
    protected string ability;
    protected string Horizontal;
    protected string Vertical;
    protected string flash;

    public int playerNum;
    public Transform[] spawnPos;

    protected SpriteRenderer mySprite;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        myAnim = GetComponent<Animator>();
        mySprite = GetComponent<SpriteRenderer>();
        if (source == null)
        {
            source = GetComponent<AudioSource>();
        }

        if (isTransmitter)
        {
            // Only the hacker is moved to a random spawn point, so it is not found by its start
            // position.
            transform.position = spawnPos[Random.Range(0, spawnPos.Length)].position;
        }

        // Input axis and button names are built from playerNum, so the Input Manager needs entries
        // such as "HackP1".
        hack = "HackP" + playerNum;
        grab = "GrabP" + playerNum;
        ability = "AbilityP" + playerNum;
        Horizontal = "HorizontalP" + playerNum;
        Vertical = "VerticalP" + playerNum;
        flash = "FlashColorP" + playerNum;

    }

    // Update is called once per frame
    void Update()
    {
        PlayerMovement();


        // Each player gets either hacking or grabbing, chosen by isTransmitter.
        if (isTransmitter)
        {
            Hacking();
        }
        else
        {
            Grabbing();
        }

        FlashColor();
        Ability();
    }

    void PlayerMovement()
    {

        velocity.x = Input.GetAxisRaw(Horizontal) * speed;
        velocity.y = Input.GetAxisRaw(Vertical) * speed;
        // The physics moves the body at this velocity, however many frames a step takes, and walls
        // still block it; diagonal input is not normalised and moves faster.
        rb.velocity = velocity;


        HandleAnimations();
    }

    public virtual void Ability()
    {
    }

    public virtual void Hacking()
    {
    }

    public virtual void Grabbing()
    {
    }

    public virtual void FlashColor()
    {
    }

    // A zero-direction circle cast starts inside the player's own collider, so that one is passed
    // over and the first other collider that the circle overlaps is hit.
    protected RaycastHit2D CircleCastOthers(float radius)
    {
        foreach (RaycastHit2D hit in Physics2D.CircleCastAll(transform.position, radius, Vector2.zero))
        {
            if (hit.collider.gameObject != gameObject)
            {
                return hit;
            }
        }
        return new RaycastHit2D();
    }

    public virtual void HandleAnimations()
    {
        // Lower objects draw in front; a y of 2.5 gives order -250.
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

    }

    
}
