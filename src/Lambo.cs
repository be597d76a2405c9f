/*
 * Drives an enemy that approaches until LockTarget holds, then picks one of three skills or a
 * basic throw. Each skill method plays its base animation, then Invokes its Completed method after
 * skillNAnime seconds. The Completed step spawns Fire projectiles and starts that skill's
 * cooldown, which UpdateDataTime counts down by the fixed time step. After firing or being hit,
 * the enemy may retreat through an escape helper; while isEscape holds, UpdateAI only moves away
 * at 1.5 times moveSpeed.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Lambo : EnemyManager
{
	[SerializeField] protected float minThrowForce;
	[SerializeField] protected float maxThrowForce;

	[Header("Bazuka Attack")]
	public float skill1Anime = 0.5f;
	public float skill1Delay = 0.5f;
	public Transform skill1Point;
	public Fire skill1Prefab;

	protected float skill1DelayTime;

	[Header("Bazuka Up Attack")]
	public float skill2Anime = 0.5f;
	public float skill2Delay = 0.5f;
	public Transform skill2Point;
	public Fire skill2Prefab;
	protected float skill2DelayTime;

	[Header("Missile Attack")]
	public float skill3Anime = 0.5f;
	public float skill3Delay = 0.5f;
	public Transform skill3Point;
	public Fire skill3Prefab;
	protected float skill3DelayTime;

	protected override void UpdateAI(){
		base.UpdateAI ();
		if(isEscape){
			MoveToFar (moveSpeed*1.5f);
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
		if (skill1DelayTime > 0f) {
			// Each timer is lowered only while positive, so it stops at or just below zero, and
			// the > 0 checks in AttackTarget then treat the skill as ready.
			skill1DelayTime-=Time.fixedDeltaTime;
		}
		if (skill2DelayTime > 0f) {
			skill2DelayTime-=Time.fixedDeltaTime;
		}
		if (skill3DelayTime > 0f) {
			skill3DelayTime-=Time.fixedDeltaTime;
		}
	}
	
	void AttackTarget(){
		if (animationWait)
			return;

		// Random.Range(int,int) excludes the upper bound, so this yields 1, 2 or 3. A skill still
		// cooling down falls through to the basic attack.
		switch (Random.Range(1,4)) {
		case 1:
			if(skill1DelayTime > 0f){
				break;
			}
			Skill1 ();
			return;
		case 2:
			if(skill2DelayTime > 0f){
				break;
			}
			Skill2 ();
			return;
		case 3:
			if(skill3DelayTime > 0f){
				break;
			}
			Skill3 ();
			return;
		}
		// isAttackDelay gates this path on its own, so a call can end with no attack at all.
		if (!isAttackDelay()) {
			Attack ();
		}
	}

	public override void AttackCompleted ()
	{
		// Throw force is a random value between the two serialized limits, scaled by 100. The
		// basic attack's cooldown restarts only once the projectile has launched.
		attackPrefab.Spawn(LevelManager.Instance.fireParent,attackPoint.position,attackPoint.rotation).launch(transform.localScale.x,Random.Range (minThrowForce, maxThrowForce) * 100);
		
		attackDelayTime = attackDelay;
		Invoke("LamboEscape",0.5f);
	}

	public override void Skill1 ()
	{
		base.Skill1 ();
		Invoke ("Skill1Completed",skill1Anime);
	}

	public override void Skill1Completed ()
	{
		skill1Prefab.Spawn(LevelManager.Instance.fireParent,skill1Point.position,skill1Point.rotation).launch(transform.localScale.x,0);		
		skill1DelayTime = skill1Delay;		
		Invoke("LamboEscape",0.5f);
	}

	public override void Skill2 ()
	{
		base.Skill2 ();
		Invoke ("Skill2Completed",skill2Anime);
	}

	public override void Skill2Completed ()
	{
		skill2Prefab.Spawn(LevelManager.Instance.fireParent,skill2Point.position,skill2Point.rotation).launch(transform.localScale.x,Random.Range (minThrowForce, maxThrowForce) * 150);		
		skill2DelayTime = skill2Delay;
		Invoke ("Skill2Escape",0.5f);
	}

	public void Skill2Escape(){
		Escape(Random.Range(2,4),true);
		Flip (0f);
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
		// The bound Random.Range(3,6) is drawn again on every check. Passes 1 and 2 always run,
		// and passes 3 and 4 run only on a high enough draw: two to four shots, 0.15 s apart.
		for(int i=1;i<Random.Range(3,6);i++) {
			skill3Prefab.Spawn(LevelManager.Instance.fireParent,skill3Point.position,skill3Point.rotation).launch(transform.localScale.x,Random.Range (minThrowForce, maxThrowForce) * 20);						
			// Resetting attackDelayTime on every shot keeps the basic attack blocked for the whole
			// burst.
			attackDelayTime = attackDelay;
			yield return new WaitForSeconds(0.15f);
		}				
		skill3DelayTime = skill3Delay;
		Invoke("LamboEscape",0.5f);
	}

	public override void DamageCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		base.DamageCompleted (sprite, clip);
		LamboEscape2 ();
	}
	
	void LamboEscape(){
		// A 20% chance (0 to 19 of 0 to 99) of Escape with Random.Range(1,3), that is 1 or 2.
		// LamboEscape2 draws 2 or 3 and passes true.
		if (Random.Range (0, 100) < 20) {
			Escape (Random.Range(1,3));
			Flip (0f);
		}
	}
	
	void LamboEscape2(){
		if (Random.Range (0, 100) < 20) {
			Escape (Random.Range(2,4),true);
			Flip (0f);
		}
	}
}
