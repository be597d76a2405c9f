/*
 * A weapon box that fires fireAmount projectiles one at a time, fireDeley seconds apart, instead
 * of the base class's single shot. Each one lands at a random spot near the player's attack point,
 * and the box is recycled only after the last shot.
 */
using UnityEngine;
using System.Collections;

public class BoxCloudRoll : BoxWeapon {
	public int fireAmount = 1;
	public float fireDeley = 0.2f;
	
	public override void FireCompleted() {
		StartCoroutine(FireCloudRoll());
	}
	
	private IEnumerator FireCloudRoll() {
		for(int i = 1; i <= fireAmount; i++) {
			// Integer Random.Range leaves out its upper bound. So x runs from -100 to 380 in steps
			// of 20, relative to the attack point. y runs from -100 to 180 and is an absolute
			// height.
			var x = Random.Range(-5,20) * 20;
			var y = Random.Range(-5,10) * 20;
			var obj = firePrefab.Spawn(LevelManager.Instance.fireParent, new Vector3(PlayerManager.Instance.attackPoint.position.x + x, y, 0), PlayerManager.Instance.attackPoint.rotation);
			obj.launch(PlayerManager.Instance.transform.localScale.x);
			yield return new WaitForSeconds(fireDeley);
		}
		gameObject.Recycle();
	}
}
