/*
 * A pickup that only exposes its sp value through getSp.
 */
using UnityEngine;

public class Flame : Item {
	public float sp = 1;
	
	public float getSp() {
		return sp;
	}
}
