/*
 * Base class for weapon pickups. Fire shows the effect, then calls FireCompleted after fireAnime
 * seconds. The default FireCompleted launches one firePrefab from the player's attack point.
 */
using UnityEngine;

public class BoxWeapon : Item {
	public bool boxActive;
	public Fire firePrefab;
	public float boxSp = 10.0f;
	public float fireAnime = 0.1f;
	
	protected override void OnDisable() {
		boxActive = false;
	}

	protected override void OnBecameInvisible()
	{
		// A box with boxActive set is kept when it goes off-screen. OnDisable resets the flag for
		// pooled reuse.
		if (this.gameObject.activeSelf &&
			boxActive == false) {
			gameObject.Recycle();
		}
	}
	
	protected override void OnTriggerEnter2D(Collider2D obj)
	{
		if(obj.gameObject.tag == "Player") {
			playSound();
		}
	}
	
	public virtual void Fire() {
		showEffect();
		// FireCompleted is invoked by name after fireAnime seconds, and subclasses override it to
		// fire patterns.
		this.Invoke("FireCompleted", fireAnime);
	}
	
	public virtual void FireCompleted() {
		// The player's x scale is passed as the launch direction, so the shot flies the way the
		// player faces.
		firePrefab.Spawn(LevelManager.Instance.fireParent, PlayerManager.Instance.attackPoint.position, PlayerManager.Instance.attackPoint.rotation).launch(PlayerManager.Instance.transform.localScale.x);
		gameObject.Recycle();
	}
}
