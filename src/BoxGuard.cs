/*
 * After the use delay, turns on the player's guard for duration seconds, then recycles the box.
 */
using UnityEngine;

public class BoxGuard : BoxSupport {
	public float duration = 5;
	
	public override void UseCompleted() {
		PlayerManager.Instance.guardEnable(this.duration);
		gameObject.Recycle();
	}
}
