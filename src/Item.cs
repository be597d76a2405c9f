/*
 * Base class for pooled pickups. Touching the player or a guard shows the effect and spawns the
 * sound. An active pickup is recycled as soon as it leaves the view. Subclasses override these
 * hooks to change when each happens.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	public GameObject effectPrefab;
	public AudioSource effectSound;
	
	protected virtual void Start() {
		
	}
	
	protected virtual void OnEnable() {
		
	}
	
	protected virtual void OnDisable() {
		
	}

	protected virtual void OnBecameInvisible()
	{
		// Only an active object is recycled here.
		if (this.gameObject.activeSelf) {
			gameObject.Recycle();
		}
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D obj)
	{
		// Player and Guard contacts are handled the same way.
		if(obj.gameObject.tag == "Player") {
			showEffect();
			playSound();
		} else if(obj.gameObject.tag == "Guard") {
			showEffect();
			playSound();
		}
	}
	
	protected virtual void playSound() {
		// The sound is placed at the origin under soundParent, not at the pickup.
		effectSound.Spawn(LevelManager.Instance.soundParent, new Vector3(), transform.rotation);
	}
	
	protected virtual void showEffect() {
		// The effect is spawned under the player's transform, so it follows the player.
		effectPrefab.Spawn(PlayerManager.Instance.transform, new Vector3(0, 0, 0), Quaternion.identity);
	}
}
