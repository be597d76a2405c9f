/*
 * Enables hyper mode for duration plus twice skill 0's level. With the default 10 and skill level
 * 1, that gives 12 seconds.
 */
using UnityEngine;

public class BoxSkyX : BoxSupport {
	public float duration = 10;
	
	public override void UseCompleted() {
		PlayerManager.Instance.hyperModeEnable(this.duration + (Data.PlayerSkill[0] * 2));
		gameObject.Recycle();
	}
}
