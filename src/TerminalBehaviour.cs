/*
 * Tracks one terminal's hacking progress from 0 to 100 and shows it on a slider that appears while
 * a tracker is near. Trigger callbacks copy the hacker's isHacking into isBeingHacked each physics
 * step. Progress rises at TimeModifier per second while it is being hacked and falls at half that
 * rate while it is countered and not hacked. At 100 the terminal latches as hacked, flashes, and
 * two seconds later tells GameManagerScript through its static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TerminalBehaviour : MonoBehaviour
{
    public Slider mySlider;
    public GameObject mySliderFill;
    public float hackingPercentage;
    SpriteRenderer mySr;
    public Sprite hackedSprite;

    public bool isBeingHacked;

    public bool hasBeenHacked;

    public bool isBeingCountered;

    public float TimeModifier;

    AudioSource source;
    float waitTime;
    Sprite originalSprite;
    // Start is called before the first frame update
    void Start()
    {
        mySr = GetComponent<SpriteRenderer>();
        source = GetComponent<AudioSource>();

        originalSprite = mySr.sprite;

        mySlider.value = 0;
        hackingPercentage = 0;
        mySlider.gameObject.SetActive(false);

    }

    // Update is called once per frame
    void Update()
    {
        ManageTerminal();
        GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(transform.position.y * 100) * -1;

    }

    void ManageTerminal()
    {
        // The slider shows the value from before this frame's change.
        mySlider.value = hackingPercentage;

        if(isBeingHacked && !hasBeenHacked)
        {
            // With TimeModifier = 10 a full hack takes 10 s, and countering removes 5 per second.
            hackingPercentage += Time.deltaTime * TimeModifier;
        }
        if(isBeingCountered && hackingPercentage != 100 &&!isBeingHacked)
        {
            hackingPercentage -= Time.deltaTime * (TimeModifier/2);

        }
        if(hackingPercentage < 0)
        {
            hackingPercentage = 0;
        }
        // hasBeenHacked latches, so progress stops rising and the warning runs only once.
        if(hackingPercentage>= 100 && !hasBeenHacked)
        {
            hackingPercentage = 100;
            hasBeenHacked = true;


            StartCoroutine(Warning());
        }
        // Bands are (0,33) green, (33,66) yellow and (66,100] red; exactly 0, 33 or 66 keep the
        // previous colour.
        if(hackingPercentage > 0 && hackingPercentage < 33)
        {
            mySliderFill.GetComponent<Image>().color = Color.green;
        }
        if(hackingPercentage > 33 && hackingPercentage < 66)
        {
            mySliderFill.GetComponent<Image>().color = Color.yellow;
        }
        if(hackingPercentage > 66 && hackingPercentage <= 100)
        {
            mySliderFill.GetComponent<Image>().color = Color.red;
        }
    }

    IEnumerator ChangeSprite()
    {
        yield return new WaitForSeconds(1.5f);
        source.Play();
        mySr.sprite = hackedSprite;
        // Raising isHacked shows the banner in GameManagerScript, and the count feeds its win
        // rules.
        GameManagerScript.isHacked = true;
        GameManagerScript.hackedTerminalCount += 1;
        StopCoroutine(ChangeSprite());
    }
    IEnumerator Warning()
    {
        // The hacked sprite shows for 0.5 s as a warning, then ChangeSprite sets it for good 1.5 s
        // later.
        mySr.sprite = hackedSprite;
        yield return new WaitForSeconds(0.5f);
        mySr.sprite = originalSprite;
        yield return StartCoroutine(ChangeSprite());
        StopCoroutine(ChangeSprite());


    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Hacker")
        {
           isBeingHacked = other.gameObject.GetComponent<HackerBehaviour>().isHacking;
        }
        if(other.gameObject.tag == "Tracker")
        {
            mySlider.gameObject.SetActive(true);
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hacker")
        {
            isBeingHacked = other.gameObject.GetComponent<HackerBehaviour>().isHacking;
        }
        
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hacker")
        {
            isBeingHacked = false;
        }
        if (other.gameObject.tag == "Tracker")
        {
            mySlider.gameObject.SetActive(false);
        }
    }
}
