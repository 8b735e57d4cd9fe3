/*
 * A physics-driven shot that destroys itself on its first collision or when its lifespan runs out.
 * Launch sets that lifespan by type.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    Rigidbody2D rigidbody2d;
    private float lifespan=1;
    public AudioClip LightningClip;

    /// <summary>
    /// Awake runs inside Instantiate, so the rigidbody is ready when Launch is called right after
    /// spawning.
    /// </summary>
    void Awake()
    {
        rigidbody2d=GetComponent<Rigidbody2D>();
    }
    void Update()
    {
        lifespan-=Time.deltaTime;
        if(lifespan<0)
            Destroy(gameObject);
    }
    public void Launch(Vector2 direction, float force, int Type)
    {
        rigidbody2d.AddForce(direction*force);
        // Any type other than 1 or 2 keeps the default of one second.
        switch(Type)
        {
            case 1:
            lifespan=5;
            break;

            case 2:
            lifespan=2;
            break;
        }
    }
    private void OnCollisionEnter2D(Collision2D other) 
    {
            Destroy(gameObject);
    }
}
