/*
 * Enemy shot that keeps the base ground check. A player shot with isDestroyAttack destroys it, and
 * hitting a Guard shows an effect without removing it.
 */
using UnityEngine;

public class FireEnemy : Fire {
	protected override void OnTriggerEnter2D(Collider2D obj) {
		base.OnTriggerEnter2D(obj);
		if (obj.gameObject.tag == "FirePlayer") {
			if (obj.gameObject.GetComponent<Fire>().isDestroyAttack) {
				showExplosion(gameObject.transform, true);
				gameObject.Recycle();
			}
		} else if (obj.gameObject.tag == "Guard") {
			showExplosion(gameObject.transform, true);
		}
	}
}
