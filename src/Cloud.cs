/*
 * Scrolls along x at speed units per second and recycles itself once its local x drops below -750.
 */
using UnityEngine;
using PathologicalGames;

public class Cloud : MonoBehaviour {

	public float speed = 100f;
	void Update () {
		transform.position = new Vector3 (transform.position.x + speed*Time.deltaTime, transform.position.y, transform.position.z);
		if(transform.localPosition.x < -750){
			gameObject.Recycle();
		}
	}
}
