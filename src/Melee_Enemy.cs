/*
 * An enemy that falls straight down at a constant speed. Its own collision handler never destroys
 * it, and a "Sword" contact does nothing here. An "Arrow" or "Spell" contact shows child for one
 * second and counts a miss in scoreSO, which can raise textReady for Player_Controller.
 */
using UnityEngine;

public class Melee_Enemy : MonoBehaviour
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
        if(col.gameObject.tag=="Sword")
        {
            
        }
        if(col.gameObject.tag=="Arrow")
        {
            timer=1f;
            child.SetActive(true);
            scoreSO.displayText++;
            // Arrows need three misses (displayText above 2) and spells four, and only while the
            // score is below 5.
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
