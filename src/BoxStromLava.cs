/*
 * A weapon box that fires a row of fireAmount projectiles ahead of the player, fireDeley seconds
 * apart. Each shot is fireSpace farther out than the one before. The box is recycled after the
 * last one.
 */
using UnityEngine;
using System.Collections;

public class BoxStromLava : BoxWeapon {
	public int fireAmount = 5;
	public float fireDeley = 0.2f;
	public int fireSpace = 50;
	
	public override void FireCompleted() {
		StartCoroutine(FireLava());
	}
	
	private IEnumerator FireLava() {
		int x = 250;
		for(int i = 1; i <= fireAmount; i++) {
			// The offset is added when the player's x scale is exactly 1 and subtracted otherwise,
			// at a fixed height of 15. With the defaults, shots land 250, 300, 350, 400 and 450
			// units out.
			var obj = firePrefab.Spawn(LevelManager.Instance.fireParent, new Vector3(PlayerManager.Instance.attackPoint.position.x + (PlayerManager.Instance.transform.localScale.x == 1 ? x : -x ), 15, 0), PlayerManager.Instance.attackPoint.rotation);
			obj.launch(PlayerManager.Instance.transform.localScale.x);
			yield return new WaitForSeconds(fireDeley);
			x += fireSpace;
		}
		gameObject.Recycle();
	}
}
