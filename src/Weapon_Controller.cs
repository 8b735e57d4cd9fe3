/*
 * Shows the sprite for the weapon number that Player_Controller sets, and each frame rotates it to
 * point at the cursor. The hammer and staff also flip in Y depending on which side the cursor is
 * on. Any number other than 1 to 3 leaves the sprite and rotation unchanged.
 */
using UnityEngine;

public class Weapon_Controller : MonoBehaviour
{
    public int weapon; 
    private SpriteRenderer sr;
     Vector3 direction;
     float angle;
    public Sprite hammer;
    public Sprite bow;
    public Sprite staff;
    // Start is called before the first frame update
    void Start()
    {
        sr=GetComponent<SpriteRenderer>();
        // Starts at 1 to match Player_Controller's attackType.
        weapon =1;
    }

    // Update is called once per frame
    void Update()
    {
        switch(weapon)
        {
            case 1:
            sr.sprite=hammer;
            direction=Input.mousePosition-Camera.main.WorldToScreenPoint(transform.position);
            angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
            // The 180-degree offset is applied to every weapon. For example, with the cursor
            // straight to the right, angle is 0 and the sprite turns to 180.
            transform.rotation = Quaternion.AngleAxis(angle+180,Vector3.forward);
            // A cursor to the left (above 90 or below -90) keeps the sprite unflipped, and a
            // cursor to the right flips it.
            if(angle>90 || angle < -90)
            {
                
                sr.flipY=false;
            }
            else
            {
                sr.flipY=true;
            }
            break;
            case 2:
            // The bow never flips in Y, so the flip the hammer or staff left is reset.
            sr.flipY=false;
            sr.sprite=bow;
            direction=Input.mousePosition-Camera.main.WorldToScreenPoint(transform.position);
            angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle+180,Vector3.forward);
            break;
             case 3:
            sr.sprite=staff;
            direction=Input.mousePosition-Camera.main.WorldToScreenPoint(transform.position);
            angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle+180,Vector3.forward);
            // The same left/right flip rule as the hammer.
            if(angle>90 || angle < -90)
            {
                
                sr.flipY=false;
            }
            else
            {
                sr.flipY=true;
            }
            break;
        }
    }
}
