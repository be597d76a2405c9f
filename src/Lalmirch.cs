/*
 * Drives an enemy whose attack ends in a slide. AttackCompleted starts AttackMulti, which sets
 * isSlide, makes the collider a trigger and zeroes gravity, then fires six effect-and-projectile
 * pairs before putting all three back. While isSlide holds, UpdateAI skips targeting and keeps
 * moving in the facing direction, turning when isSpace is set.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using PathologicalGames;

public class Lalmirch : EnemyManager
{
	public Effect attackEffectPrefab;
	public bool isSlide = false;

	float gravityScale;

	protected override void UpdateAI(){
		base.UpdateAI ();
		if(isSlide){
			if(isSpace){
				Flip (0);
			}
			Move (transform.localScale.x,moveSpeed);
			return;
		}

		if(!LockTarget()){
			PointTarget ();			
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
	
	public override void AttackCompleted ()
	{
		StartCoroutine (AttackMulti ());
	}

	IEnumerator AttackMulti(){
		if (Random.Range (0, 100) < 50) {
			Flip(0);
		}
		isSlide = true;
		collider2D.isTrigger = true;
		// The gravity scale is saved here so that both the end of the loop and OnDisable can
		// restore it.
		gravityScale = rigidbody2D.gravityScale;
		rigidbody2D.gravityScale = 0f;
		for (int i=1;i<7;i++) {
			attackEffectPrefab.Spawn(gameObject.transform,attackPoint.localPosition,attackPoint.rotation).setDirection(1f);
			yield return new WaitForSeconds (0.1f);
			// Projectiles spawn 1000 units above the body. Six passes at 0.2 s each make the slide
			// last about 1.2 s.
			attackPrefab.Spawn (LevelManager.Instance.fireParent, new Vector3(transform.position.x,transform.position.y+1000,transform.position.z), attackPoint.rotation).launch(transform.localScale.x,0);
			yield return new WaitForSeconds (0.1f);
		}

		attackDelayTime = attackDelay;
		isSlide = false;
		collider2D.isTrigger = false;
		rigidbody2D.gravityScale = gravityScale;
	}

	/// <summary>
	/// A Lalmirch recycled mid-slide gets back what the end of AttackMulti puts back.
	/// </summary>
	protected override void OnDisable(){
		base.OnDisable ();
		if(isSlide){
			isSlide = false;
			collider2D.isTrigger = false;
			rigidbody2D.gravityScale = gravityScale;
		}
	}

	void AttackEffect(){
		attackEffectPrefab.Spawn (LevelManager.Instance.fireParent,attackPoint.position,attackPoint.rotation).setDirection (transform.localScale.x);
	}
}
