/*
 * Recycles the object after duration seconds enabled; OnDisable zeroes the timer so a reused
 * instance counts afresh.
 */
using UnityEngine;
using PathologicalGames;

public class Floor : MonoBehaviour
{
	public tk2dTileMap tilemap;
	public float duration;
	float durationTime;

	void OnEnable () {	
	}

	void OnDisable () {	
		durationTime = 0f;
	}
	void Update () {
		durationTime += Time.deltaTime;
		if (durationTime >= duration) {
			gameObject.Recycle();
		}
	}
}
