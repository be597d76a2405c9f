/*
 * A weapon box that fires a horizontal row of fireAmount projectiles, 250 units above the attack
 * point and fireDeley seconds apart. The box is recycled after the last one.
 */
using UnityEngine;
using System.Collections;

public class BoxThunder : BoxWeapon {
	public int fireAmount = 5;
	public float fireDeley = 0.2f;
	public int fireSpace = 50;
	
	public override void FireCompleted() {
		StartCoroutine(FireThunder());
	}
	
	private IEnumerator FireThunder() {
		// With the defaults, the offsets are -100, -50, 0, 50 and 100. The row is centred on the
		// attack point and is not mirrored when the player faces the other way.
		int x = -100;
		for(int i = 1; i <= fireAmount; i++) {
			var obj = firePrefab.Spawn(LevelManager.Instance.fireParent, new Vector3(PlayerManager.Instance.attackPoint.position.x + x, PlayerManager.Instance.attackPoint.position.y + 250, 0), PlayerManager.Instance.attackPoint.rotation);
			obj.launch(PlayerManager.Instance.transform.localScale.x);
			yield return new WaitForSeconds(fireDeley);
			x += fireSpace;
		}
		gameObject.Recycle();
	}
}
