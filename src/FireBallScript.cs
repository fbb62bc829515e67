/*
 * When it hits a Tile_Brick collider, takes one life from that brick's TitleBrickBreak and
 * destroys the fireball.
 */
using UnityEngine;

public class FireBallScript : MonoBehaviour
{

    void OnCollisionEnter(Collision col)
    {
    	if(col.collider.tag =="Tile_Brick")
    	{
    		TitleBrickBreak brick = col.gameObject.GetComponent<TitleBrickBreak>();
    		
    		brick.ChangeCountLife(-1);
    		
    		Destroy(gameObject);
    	}
    }
    
}
