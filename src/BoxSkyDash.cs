/*
 * After the use delay, makes the player dash, then recycles the box.
 */
using UnityEngine;

public class BoxSkyDash : BoxSupport {
	public override void UseCompleted() {
		PlayerManager.Instance.Dash();
		gameObject.Recycle();
	}
}
