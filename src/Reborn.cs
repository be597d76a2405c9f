/*
 * Drives an enemy that approaches, then on a weighted roll uses a grenade throw, a bazooka shot, a
 * fire burst or a basic shot. Each skill finishes through a Completed method Invoked after its
 * animation time. Each Completed method spawns Fire projectiles, restarts that skill's cooldown
 * and schedules RebornEscape, which may launch the body upward, set a jump delay and call Escape.
 * While escaping, UpdateAI moves away at 1.5 times moveSpeed and calls Jump every tick.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using PathologicalGames;

public class Reborn : EnemyManager
{
	[Header("Grenade Attack")]
	public float skill1Anime = 0.5f;
	public float skill1Delay = 0.5f;
	public Transform skill1Point;
	public Fire skill1Prefab;	
	protected float skill1DelayTime;
	public float minThrowForce;
	public float maxThrowForce;

	[Header("Bazuka Attack")]
	public float skill2Anime = 0.5f;
	public float skill2Delay = 0.5f;
	public Transform skill2Point;
	public Fire skill2Prefab;
	protected float skill2DelayTime;

	[Header("Fire Attack")]
	public float skill3Anime = 0.5f;
	public float skill3Delay = 0.5f;
	public Transform skill3Point;
	public Fire skill3Prefab;
	public Transform skill3EffectPoint;
	public Effect skill3EffectPrefab;
	protected float skill3DelayTime;

	protected override void UpdateAI(){

		base.UpdateAI ();
		if(isEscape){
			MoveToFar (moveSpeed*1.5f);
			Jump ();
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
	
	protected override void UpdateDataTime ()
	{
		base.UpdateDataTime();
		if(skill1DelayTime > 0f){
			skill1DelayTime-=Time.fixedDeltaTime;
		}
		if(skill2DelayTime > 0f){
			skill2DelayTime-=Time.fixedDeltaTime;
		}
		if(skill3DelayTime > 0f){
			skill3DelayTime-=Time.fixedDeltaTime;
		}
	}

	/// <summary>
	/// These are two independent checks. Below local y -15 the body gets an upward push on every
	/// call, and a second push comes whenever the jump delay has run out; both can fire in one
	/// call. Scaling by mass makes the resulting acceleration the same for any rigidbody mass.
	/// </summary>
	void Jump(){
		if (transform.localPosition.y < -15f) {
			rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
			rigidbody2D.AddForce (Vector2.up * 400f * 100 * rigidbody2D.mass);
		}
		if(!isJumpDelay ()){
			rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
			rigidbody2D.AddForce(Vector2.up * 400f *100 * rigidbody2D.mass);
			jumpDelayTime = 1.5f;						
		}			
	}
	
	void AttackTarget(){
		if (animationWait)
			return;
		// Random.Range(1,11) gives 1 to 10: 1 to 3 is the grenade (30%), 4 to 5 the bazooka (20%)
		// and 6 to 7 the fire burst (20%). Rolls of 8 to 10, or a skill still on cooldown, fall
		// through to the basic attack.
		switch (Random.Range(1,11)) {
		case 1:			
		case 2:			
		case 3:			
			if(skill1DelayTime > 0f){
				break;
			}
			Skill1 ();
			return;
		case 4:			
		case 5:
			if(skill2DelayTime > 0f){
				break;
			}
			Skill2 ();
			return;
		case 6:			
		case 7:
			if(skill3DelayTime > 0f){
				break;
			}
			Skill3 ();
			return;
		}
		if (!isAttackDelay()) {
			Attack ();								
		}
	}

	public override void AttackCompleted ()
	{
		attackPrefab.Spawn(LevelManager.Instance.fireParent,attackPoint.position,attackPoint.rotation).launch(transform.localScale.x,0);
		
		attackDelayTime = attackDelay;
		Invoke("RebornEscape",0.5f);
	}

	public override void Skill1 ()
	{
		base.Skill1 ();
		Invoke ("Skill1Completed",skill1Anime);
	}

	public override void Skill1Completed ()
	{
		skill1Prefab.Spawn(LevelManager.Instance.fireParent,skill1Point.position,skill1Point.rotation).launch(transform.localScale.x,Random.Range(minThrowForce,maxThrowForce) * 100);		
		skill1DelayTime = skill1Delay;
		Invoke("RebornEscape",0.5f);
	}

	public override void Skill2 ()
	{
		base.Skill2 ();
		Invoke ("Skill2Completed",skill2Anime);
	}

	public override void Skill2Completed ()
	{
		skill2Prefab.Spawn(LevelManager.Instance.fireParent,skill2Point.position,skill2Point.rotation).launch(transform.localScale.x,0);		
		skill2DelayTime = skill2Delay;
		Invoke("RebornEscape",0.5f);
	}

	public override void Skill3 ()
	{
		base.Skill3 ();
		Invoke ("Skill3Completed",skill3Anime);
	}

	public override void Skill3Completed ()
	{
		StartCoroutine (Skill3Multi ());
	}

	IEnumerator Skill3Multi(){
		// The flame effect is parented to this body at the effect point's local position, so it
		// follows the enemy. setDirection(1) leaves it unflipped, so it takes its facing from the
		// parent's scale.
		skill3EffectPrefab.Spawn (gameObject.transform,skill3EffectPoint.localPosition,skill3Point.rotation).setDirection(1);
		// The upper bound is drawn again on every check, so at least five and at most ten shots
		// fire, 0.1 s apart.
		for(int i=1;i<Random.Range(6,12);i++) {
			skill3Prefab.Spawn(LevelManager.Instance.fireParent,skill3Point.position,skill3Point.rotation).launch(transform.localScale.x,0);						
			attackDelayTime = attackDelay;
			yield return new WaitForSeconds(0.1f);
		}				
		skill3DelayTime = skill3Delay;
		Invoke("RebornEscape",0.5f);
	}

	public override void DamageCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		base.DamageCompleted (sprite, clip);
		RebornEscape ();
	}

	void RebornEscape(){
		if (Random.Range (0, 100) < 20) {
			rigidbody2D.AddForce (Vector2.up * 500f * 100 * rigidbody2D.mass);
			jumpDelayTime = 1.5f;
			Escape (Random.Range(2,5));
			Flip (0f);
		}
	}
}
