using UnityEngine;

/// <summary>
/// Exposes `hp` to whoever collects it, returned as a float.
/// </summary>
public class Plaster : Item {
	public int hp = 1;
	
	public float getHp() {
		return hp;
	}
}
