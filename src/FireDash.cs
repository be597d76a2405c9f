/*
 * Doesn't force a horizontal velocity. It only recycles itself once duration has elapsed.
 */
using UnityEngine;

public class FireDash : Fire {
	
	protected override void Update() {
		durationTime += Time.deltaTime;
		if(durationTime >= duration) {
			gameObject.Recycle();
		}
	}
	
}
