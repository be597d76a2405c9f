/*
 * After the use delay, enables the player's jump bonus for duration seconds, then recycles the
 * box.
 */
using UnityEngine;

public class BoxBonusJump : BoxSupport {
	public float duration = 5;
	public override void UseCompleted() {
		PlayerManager.Instance.bonusJumpEnable(this.duration);
		gameObject.Recycle();
	}
}
