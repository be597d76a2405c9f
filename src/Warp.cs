/*
 * Runs the sprite animation only while a camera renders the object.
 */
using UnityEngine;

public class Warp : MonoBehaviour {
	public tk2dSpriteAnimator animator;
	private void OnBecameVisible() {
		animator.Play();
	}
	
	private void OnBecameInvisible() {
		animator.Stop();
	}
}
