/*
 * Drives the player character. Each frame Update reads the axis input, cycles through three
 * weapons, fires the current one under a cooldown and faces the sprite toward the cursor.
 * FixedUpdate applies the movement. The hammer scores directly by destroying enemies inside a
 * circle, while the bow and staff spawn Projectile objects aimed at the cursor. attackType and
 * Weapons.weapon are changed together so the held sprite matches the attack. Noob_Text follows
 * scoreSO.textReady.
 */
using UnityEngine;

public class Player_Controller : MonoBehaviour
{
    private Rigidbody2D rb;
    private float horizontal;
    public float speed;
    private int attackType;
    public Transform swingPos;
    public float swingRange;
    public LayerMask enemies;
    public GameObject RangeProjectile;
    public GameObject SpellProjectile;
    public GameObject Noob_Text;
    private float shootTimer;
    private float noobTimer;
    private SpriteRenderer sr;
    public Weapon_Controller Weapons;
    public ScoreSO scoreSO;
    private Animator anim;

    Vector3 direction;
    float angle =0;
    AudioSource As;
    public AudioClip BowAttack;
    public AudioClip SpellAttack;
    public AudioClip MeleeAttack;
    public AudioClip SwitchWeapon;
    public AudioClip death;
    // Start is called before the first frame update
    void Start()
    {
        rb=GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        As=GetComponent<AudioSource>();
        // 1 is hammer, 2 is arrow and 3 is spell. This matches Weapon_Controller, whose weapon
        // also starts at 1.
        attackType=1;
        Noob_Text.SetActive(false);
    }
   

    // Update is called once per frame
    void Update()
    {
        horizontal=Input.GetAxis("Horizontal");
        if(horizontal==0)
        {
            anim.SetBool("isRunning",false);
        }
        else
        {
            anim.SetBool("isRunning",true);
        }

        if(Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Space))
        {
            As.PlayOneShot(SwitchWeapon);
            // Cycles 1→2→3→1. Setting shootTimer to -1 lets the new weapon fire at once.
            if(attackType==3)
            {
                Weapons.weapon=1;
                attackType=1;
            }
            else
            {
                Weapons.weapon+=1;
                attackType+=1;
            }
            shootTimer=-1;
        }
        shootTimer-=Time.deltaTime;
        if(Input.GetMouseButtonDown(0) && shootTimer<=0)
        {
            // The cooldown is 0.2 seconds for arrow and spell, but case 1 overrides it to 0.5
            // seconds for the hammer.
            shootTimer=0.2f;
            switch(attackType)
            {
                case 1:
                shootTimer=0.5f;
                SwingHammer();
                break;

                case 2:
                LaunchArrow();
                break;

                case 3:
                LaunchSpell();
                break;
            }
        }
        direction=Input.mousePosition-Camera.main.WorldToScreenPoint(transform.position);
        angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
        // Atan2 gives -180..180 degrees, so a magnitude above 90 means the cursor is left of the
        // player.
        if(angle>90 || angle < -90)
        {
            sr.flipX = false;
        }
        else
        {
            sr.flipX = true;
        }

        noobTimer=noobTimer-Time.deltaTime;
        // Noob_Text is visible exactly while textReady is true. Enemies set textReady, and any
        // kill clears it.
        if(scoreSO.textReady==true)
        {
            noobTimer=3.0f;
            Noob_Text.SetActive(true);
        }
        else
        {
            noobTimer=-1f;
            Noob_Text.SetActive(false);
        }

        if(noobTimer<0)
        {
            scoreSO.textReady=false;
            Noob_Text.SetActive(false);
        }
    }

    void FixedUpdate()
    {
      // The axis value in -1..1 scales speed, and y is kept so gravity still acts.
      rb.velocity= new Vector2(horizontal*speed*Time.deltaTime,rb.velocity.y);  
    }

    void LaunchArrow()
    {
        As.PlayOneShot(BowAttack);
        GameObject projectileObject=Instantiate(RangeProjectile, rb.position, Quaternion.identity);
           Projectile projectile=projectileObject.GetComponent<Projectile>(); 
            Vector2 direction = Input.mousePosition-Camera.main.WorldToScreenPoint(transform.position);
            float angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
            projectileObject.transform.rotation = Quaternion.AngleAxis(angle,Vector3.forward);
            direction.Normalize();
            // direction is normalized, so the force is set only by 1000. Type 1 gives the
            // projectile a 5-second lifespan.
            projectile.Launch(direction,1000,1);
        
    }
    void LaunchSpell()
    {
         As.PlayOneShot(SpellAttack);
        GameObject projectileObject=Instantiate(SpellProjectile, rb.position, Quaternion.identity);
           Projectile projectile=projectileObject.GetComponent<Projectile>(); 
            Vector2 direction = Input.mousePosition-Camera.main.WorldToScreenPoint(transform.position);
            float angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
            projectileObject.transform.rotation = Quaternion.AngleAxis(angle,Vector3.forward);
            direction.Normalize();
            // Spells push harder (1500) but live 2 seconds as type 2.
            projectile.Launch(direction,1500,2);   
    }
    void SwingHammer()
    {
        As.PlayOneShot(MeleeAttack);
        // Every collider on the enemies layer within swingRange of swingPos counts as a kill. For
        // example, two enemies in range add 2 to the score and play the death sound twice.
        Collider2D[] hitEnemies=Physics2D.OverlapCircleAll(swingPos.position,swingRange,enemies);
        for(int i=0;i<hitEnemies.Length;i++)
        {
            As.PlayOneShot(death);
            scoreSO.score++;
            scoreSO.textReady=false;
            scoreSO.displayText=0;
            Destroy(hitEnemies[i].gameObject);
        }
        anim.SetTrigger("Attack");
    }
    /// <summary>
    /// Draws the hammer's reach in the editor when the object is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(swingPos.position,swingRange);
    }

    /// <summary>
    /// Same cycle as the Tab/Space handler in Update, but without the switch sound.
    /// </summary>
    public void  SwitchWeapons()
    {
        if(attackType==3)
            {
                Weapons.weapon=1;
                attackType=1;
            }
            else
            {
                Weapons.weapon+=1;
                attackType+=1;
            }
            shootTimer=-1;
    }
}
