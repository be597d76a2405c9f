/*
 * Each time it is enabled, plays its explosion animation and spawns its sound under the level's
 * sound parent. It recycles itself when the animation completes.
 */
using UnityEngine;
using PathologicalGames;

public class Exp : MonoBehaviour
{
	public tk2dSpriteAnimator animator;
	public AudioSource sound;

	void OnEnable () {	
		playAnimation ();	
		playSound ();	
	}

	void animationCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		gameObject.Recycle ();
	}
	
	void playAnimation(){
		animator.AnimationCompleted = animationCompleted;
		animator.StopAndResetFrame ();
		animator.Play ();
	}
	
	void playSound(){
		sound.Spawn (LevelManager.Instance.soundParent, transform.position,transform.rotation);
	}
}
