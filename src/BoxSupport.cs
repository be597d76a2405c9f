/*
 * Base class for support pickups. Use shows the effect, then calls UseCompleted after useAnime
 * seconds by name. Subclasses override UseCompleted to apply their bonus.
 */
using UnityEngine;

public class BoxSupport : Item {
	public bool boxActive;
	public float boxSp = 10.0f;
	public float useAnime = 0.1f;
	
	protected override void OnDisable() {
		boxActive = false;
	}

	protected override void OnBecameInvisible()
	{
		// While boxActive is true, the box survives leaving the screen. OnDisable clears the flag,
		// so a pooled box starts out inactive.
		if (this.gameObject.activeSelf &&
			boxActive == false) {
			gameObject.Recycle();
		}
	}
	
	protected override void OnTriggerEnter2D(Collider2D obj)
	{
		// Only plays the sound on touch. The effect is left to Use.
		if(obj.gameObject.tag == "Player") {
			playSound();
		}
	}
	
	public virtual void Use() {
		showEffect();
		// Invoke looks the method up by name, so an override must keep exactly this name.
		this.Invoke("UseCompleted", useAnime);
	}
	
	public virtual void UseCompleted() {
		gameObject.Recycle();
	}
}
