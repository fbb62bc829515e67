using UnityEngine;

/// <summary>
/// Box behaviour sits on a child of the visible box: scaling and removal act on transform.parent,
/// and spawned items go under the grandparent.
/// </summary>
public class Item_Box: MonoBehaviour
{
	public float timeDestroyMushroom = 5f;
	public Vector3 mushroomOffset = new Vector3(0f, 1.4f, 0f);
	
	public enum TypeBox
	{
		Coin, PowerUp, PowerExtra, Flower_Fire, Keys
	}
	
	public TypeBox typeBox;
	
	public GameObject boxNoQuestion;
	public GameObject mushroom_PowerUp;
	public GameObject mushroom_PowerExtra;
	public GameObject Flower_Fire;
	public GameObject keys;
	
	public int count = 10;
	public float timeDestroyCoin = 0.3f;
	public float speedFlyUp = 5f;
	public GameObject coin_fly_up;
	public Vector3 offset = Vector3.up;
	private GameObject coinObj;
	private int curCount;
	
	private float maxScale = 0.5f;
	private float minScale = 1f;
	private const float ZOOM_BOX_DELTA = 0.05f;
	private bool isZoomBox;
	
	void Start()
	{
		// Get current scale.
		minScale = transform.parent.localScale.x;
		// Get number.
		count = Random.Range(1, count);
	}
	
	public void ActionBox()
	{
		switch (typeBox)
		{
		case TypeBox.Coin:
			CreateOneCoin();
			break;
			
		case TypeBox.PowerUp:
			CreatePowerUp();
			break;
			
		case TypeBox.PowerExtra:
			CreatePowerExtra();
			break;
			
		case TypeBox.Flower_Fire:
			CreateFlowerFire();
			break;
			
		case TypeBox.Keys:
			CreateKeys();
			break;
		}
		
	}
	
	// Fired when player take item.
	private void DeleteBoxItem ()
	{
		// Instantiate new box.
		GameObject newBox = Instantiate(boxNoQuestion, transform.parent.position, Quaternion.identity) as GameObject;
		// Parented to the grandparent so it survives destroying the old box's parent below.
		newBox.transform.parent = transform.parent.parent;
		
		// Destroy current box.
		Destroy(transform.parent.gameObject);
	}
	
	private void CreateOneCoin() {
		// Only one flying coin at a time; hits are ignored until it is destroyed after
		// timeDestroyCoin.
		if (coinObj) {
			return;
		}
		
		// The hit after the last coin gives none and swaps the box: count 3 means three coins,
		// then a fourth hit replaces it.
		if (curCount >= count) {
			// Delete box sprite
			Destroy(gameObject.collider);
			// Destroy is deferred to the end of the frame, so DeleteBoxItem still runs.
			Destroy(this);
			
			// Delete this and create new.
			DeleteBoxItem();
			return;
		}
		
		// Play box effect
		PlayZoomBox();
		
		curCount++;

		coinObj = Instantiate(coin_fly_up, transform.position + offset, Quaternion.identity) as GameObject;
		coinObj.transform.parent = transform.parent;
		
		// Save coin
		MarioController.instance.AddCoin();
		
		Destroy (coinObj, timeDestroyCoin);
	}
	
	private void CreatePowerUp() {
		// Play box effect
		PlayZoomBox();
		
		// Instantiate mushroom
		GameObject mushRoom = Instantiate(mushroom_PowerUp, transform.position + mushroomOffset, Quaternion.identity) as GameObject;
		// Grandparent, not parent, so the item survives DeleteBoxItem destroying the box.
		mushRoom.transform.parent = transform.parent.parent;
		
		// After seconds, mushroom will destroy.
		Destroy(mushRoom, timeDestroyMushroom);
		
		// Remove Box && collider from this object.
		Destroy(gameObject.collider);
		
		// Delete this and create new.
		DeleteBoxItem();
	}
	
	private void CreatePowerExtra() {
		// Play box effect
		PlayZoomBox();
		
		// Instantiate mushroom
		GameObject mushRoom = Instantiate(mushroom_PowerExtra, transform.position + mushroomOffset, Quaternion.identity) as GameObject;
		mushRoom.transform.parent = transform.parent.parent;
		
		// After seconds, mushroom will destroy.
		Destroy(mushRoom, timeDestroyMushroom);
		
		// Remove Box && collider from this object.
		Destroy(gameObject.collider);
		
		// Delete this and create new.
		DeleteBoxItem();
	}
	
	private void CreateFlowerFire() {
		// Play box effect
		PlayZoomBox();
		
		// Instantiate flower
		GameObject fire = Instantiate(Flower_Fire, transform.position + mushroomOffset, Quaternion.identity) as GameObject;
		fire.transform.parent = transform.parent.parent;
		
		// After seconds, flower will destroy.
		Destroy(fire, timeDestroyMushroom);
		
		// Remove Box && collider from this object.
		Destroy(gameObject.collider);
		
		// Delete this and create new.
		DeleteBoxItem();
	}
	
	private void CreateKeys() {
		// Play box effect
		PlayZoomBox();
		
		// Instantiate key
		GameObject box_Key = Instantiate(keys, transform.position + mushroomOffset, Quaternion.identity) as GameObject;
		box_Key.transform.parent = transform.parent.parent;
		
		// After seconds, key will destroy.
		Destroy(box_Key, timeDestroyMushroom);
		
		// Remove Box && collider from this object.
		Destroy(gameObject.collider);
		
		// Delete this and create new.
		DeleteBoxItem();
	}
	
	private void PlayZoomBox() {
		// Ignores hits while a zoom is running, so it is never restarted midway.
		if (isZoomBox) {
			return;
		}
		
		isZoomBox = true;
	}
	
	void Update () {
		// Check is pause game.
		if (GameManager.instance.isPause) {
			return;
		}
		
		// Update coin transform.
		if (coinObj) {
			coinObj.transform.position = new Vector3(coinObj.transform.position.x
				, coinObj.transform.position.y + speedFlyUp * Time.deltaTime
				, 0f);
		}
		
		if (isZoomBox) {
			// Grows a fixed step per frame, not per second: from 1.0 with step 0.05 it reaches 1.5
			// in about ten frames, then snaps back.
			if (transform.parent.localScale.x < minScale + maxScale) {
				transform.parent.localScale += new Vector3(ZOOM_BOX_DELTA, ZOOM_BOX_DELTA, ZOOM_BOX_DELTA);
			} else {
				transform.parent.localScale = new Vector3(minScale, minScale, minScale);
				isZoomBox = false;
			}
		}
	}
}
