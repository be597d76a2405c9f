/*
 * Drives a short-lived enemy that Invoke-kills itself 12 seconds after each enable, closes in
 * until LockTarget holds, and then attacks on a random timer. Attack schedules a directional
 * effect after attackEffectAnime seconds. Both AttackCompleted and DamageCompleted lead to
 * ColonelloEscape, which may start a scripted flight up and back down.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class Colonello : EnemyManager
{
	public Effect attackEffectPrefab;
	public float attackEffectAnime = 0f;

	protected override void OnEnable(){
		base.OnEnable();
		Invoke("Die",12f);
	}
	
	protected override void UpdateAI(){
		base.UpdateAI ();
		if(isEscape){
			MoveToFar (moveSpeed+50);
			return;
		}
		if(!LockTarget()){
			PointTarget ();
			MoveToNear (moveSpeed);			
		}else{
			Move ();
			if(isReadyAttack()){
				PointTarget ();
				AttackTarget ();
				nextAttackTime = Random.Range(minNextAtkTime,maxNextAtkTime);
			}		
		}
	}
	
	void AttackTarget(){
		if (animationWait)
			return;
		if(!isAttackDelay()){
			Attack ();	
		}
		
	}
	
	public override void Attack ()
	{
		base.Attack ();
		Invoke("AttackEffect",attackEffectAnime);
	}
	
	public override void AttackCompleted ()
	{
		base.AttackCompleted ();
		
		Invoke ("ColonelloEscape",0.5f);
	}

	void AttackEffect(){
		attackEffectPrefab.Spawn (LevelManager.Instance.effectParent,attackPoint.position,attackPoint.rotation).setDirection (transform.localScale.x);
	}

	public override void DamageCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		base.DamageCompleted (sprite, clip);
		ColonelloEscape ();
	}
	void ColonelloEscape(){
		// Random.Range(0,100) gives 0 to 99, so 0 to 24 pass, a 25% chance. The Invokes then run
		// in order: an upward push at 0.25 s, a vertical stop at 1 s, a downward push at 4.25 s
		// and a stop at 5 s.
		if (Random.Range (0, 100) < 25) {
			Escape (Random.Range(5,8));
			Flip (0f);
			Invoke("FlyUp",0.25f);
			Invoke("FlyStop",1f);
			Invoke("FlyDown",4.25f);
			Invoke("FlyStop",5f);
		}
	}

	void FlyUp(){
		rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
		rigidbody2D.AddForce (Vector2.up * 150f * 100);
	}

	void FlyDown(){
		rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
		rigidbody2D.AddForce (Vector2.down * 150f * 100);
	}

	void FlyStop(){
		rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
	}
}
