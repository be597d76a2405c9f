/*
 * After the use delay, enables the player's attack bonus for duration seconds, then recycles the
 * box.
 */
using UnityEngine;

public class BoxBonusAtk : BoxSupport {
	public float duration = 5;
	public override void UseCompleted() {
		PlayerManager.Instance.bonusAtkEnable(this.duration);
		gameObject.Recycle();
	}
}
