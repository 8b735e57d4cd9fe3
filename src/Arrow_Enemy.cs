/*
 * An enemy that falls straight down at a constant speed and can only be killed by an "Arrow"
 * contact, which plays a sound, adds a point and clears the shared miss counter. A "Sword" or
 * "Spell" contact instead shows child for one second and counts a miss in scoreSO, which can raise
 * textReady for Player_Controller.
 */
using UnityEngine;

public class Arrow_Enemy : MonoBehaviour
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
      // The velocity is set again every physics step, so outside pushes cannot change the fall
      // speed for long.
      rb.velocity= new Vector3(0,-speed *Time.deltaTime,0);  
    }
    private void OnCollisionEnter2D(Collision2D col) 
    {
        
        // A collider has one tag, so at most one of these branches runs per contact.
        if(col.gameObject.tag=="Arrow")
        {
            AudioSource.PlayClipAtPoint(death, transform.position);
            scoreSO.score++;
            scoreSO.textReady=false;
            scoreSO.displayText=0;
            Destroy(gameObject);
        }
        if(col.gameObject.tag=="Sword")
        {
            timer=1f;
            child.SetActive(true);
            scoreSO.displayText++;
            // For example, with score 2 and displayText 2, a third Sword hit makes it 3 > 2, so
            // textReady turns on.
            if(scoreSO.displayText>2&&scoreSO.score<5)
            {
                 scoreSO.textReady=true;
            }
        }
        if(col.gameObject.tag=="Spell")
        {
            timer=1f;
            child.SetActive(true);
            scoreSO.displayText++;
            if(scoreSO.displayText>3&&scoreSO.score<5)
            {
                 scoreSO.textReady=true;
            }
        }
    }
    void OnCollisionStay2D(Collision2D other)
    {
    }
}
