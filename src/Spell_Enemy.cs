/*
 * An enemy that falls straight down at a constant speed and is killed only by a "Spell" contact,
 * which plays a sound, adds a point and clears the miss counter. An "Arrow" or "Sword" contact
 * instead shows child for one second and counts a miss in scoreSO, which can raise textReady.
 */
using UnityEngine;

public class Spell_Enemy : MonoBehaviour
{
    public ScoreSO scoreSO;
    public GameObject child;
    private float timer;
    private Rigidbody2D rb; 
    public int speed;
    public AudioClip death;
    // Start is called before the first frame update
    void Start()
    {
        // A negative timer makes the first Update hide child.
        timer=-1;
        rb=GetComponent<Rigidbody2D>();
        rb.velocity= new Vector3(0,-speed *Time.deltaTime,0);
    }

    // Update is called once per frame
    void Update()
    {
        if(timer>0)
        {
            timer-=Time.deltaTime;
        }
        else
        {
            child.SetActive(false);
        }
    }
    void FixedUpdate()
    {
      // The velocity is set again every physics step, so the fall speed stays fixed.
      rb.velocity= new Vector3(0,-speed *Time.deltaTime,0);  
    }
    private void OnCollisionEnter2D(Collision2D col) 
    {
       // A collider has one tag, so at most one of these branches runs per contact.
       if(col.gameObject.tag=="Spell")
        {
            AudioSource.PlayClipAtPoint(death, transform.position);
            scoreSO.score++;
            scoreSO.textReady=false;
            scoreSO.displayText=0;
            Destroy(gameObject);
        } 
       if(col.gameObject.tag=="Arrow")
        {
            timer=1f;
            child.SetActive(true);
            scoreSO.displayText++;
            if(scoreSO.displayText>2 && scoreSO.score <5)
            {
                scoreSO.textReady=true;
            }
        }
        if(col.gameObject.tag=="Sword")
        {
            timer=1f;
            child.SetActive(true);
            scoreSO.displayText++;
            // For example, a fourth Sword miss makes displayText 4 > 3, and if the score is still
            // under 5 the text is shown.
            if(scoreSO.displayText>3&& scoreSO.score <5)
            {
                scoreSO.textReady=true;
            }
        }
        
    }
    void OnCollisionStay2D(Collision2D other)
    {
    }
}
