/*
 * Floating text or effect that rises at speed units per second and recycles itself after duration
 * seconds. OnDisable resets the timer so a pooled copy gets its full lifetime again. With the
 * defaults it rises 100 units over 1 second.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	private float durationTime;
	public float speed = 100f;
	public float duration = 1f;
	
	void OnEnable() {
		
	}
	
	void OnDisable() {
		durationTime = 0f;
	}
	
	void Update() {
		transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
		durationTime += Time.deltaTime;
		if(durationTime >= duration) {
			gameObject.Recycle();
		}
	}
}
