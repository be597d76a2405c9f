/*
 * A weapon box that drops fireAmount projectiles from high above, fireDeley seconds apart, around
 * the player's attack point. The box is recycled after the last one.
 */
using UnityEngine;
using System.Collections;

public class BoxRain : BoxWeapon {
	public int fireAmount = 1;
	public float fireDeley = 0.2f;
	
	public override void FireCompleted() {
		StartCoroutine(FireRain());
	}
	
	private IEnumerator FireRain() {
		for(int i = 1; i <= fireAmount; i++) {
			// x is -625 to 600 in steps of 25 from the attack point. y is an absolute height from
			// 625 to 725.
			var x = Random.Range(-25,25) * 25;
			var y = Random.Range(5,10) * 25 + 500;
			var obj = firePrefab.Spawn(LevelManager.Instance.fireParent, new Vector3(PlayerManager.Instance.attackPoint.position.x + x, y, 0), PlayerManager.Instance.attackPoint.rotation);
			obj.launch(PlayerManager.Instance.transform.localScale.x);
			yield return new WaitForSeconds(fireDeley);
		}
		gameObject.Recycle();
	}
}
