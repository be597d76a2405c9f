/*
 * Plays a one-shot sprite animation on each enable and recycles itself when the animation
 * completes. setDirection flips the x scale, and OnDisable resets it so a reused instance starts
 * unflipped.
 */
using UnityEngine;
using PathologicalGames;

public class Effect : MonoBehaviour
{
	public tk2dSpriteAnimator animator;

	void OnEnable () {	
		playAnimation ();
	}

	void OnDisable () {	
		transform.localScale = new Vector3(1f,1f,1f);
	}

	void animationCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		gameObject.Recycle ();
	}

	void playAnimation(){		
		animator.AnimationCompleted = animationCompleted;
		animator.StopAndResetFrame ();
		animator.Play ();
	}

	public void setDirection(float n){
		transform.localScale = new Vector3(n,1f,1f);
	}

}
