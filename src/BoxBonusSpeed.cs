/*
 * After the use delay, enables the player's speed bonus for duration seconds, then recycles the
 * box.
 */
using UnityEngine;

public class BoxBonusSpeed : BoxSupport {
	public float duration = 5;
	public override void UseCompleted() {
		PlayerManager.Instance.bonusSpeedEnable(this.duration);
		gameObject.Recycle();
	}
}
