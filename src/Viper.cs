/*
 * Drives a short-lived enemy that Invoke-kills itself 10 seconds after each enable and never
 * flees; instead it may warp ahead after attacks and hits. On a roll it casts one of two
 * projectile bursts with spawn points scattered around the body. Each burst coroutine sets its
 * cooldown, waits 0.25 s and then tries ViperWarp.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class Viper : EnemyManager
{
	[Header("Ice Attack")]
	public float skill1Anime = 0.5f;
	public float skill1Delay = 0.5f;
	public Fire skill1Prefab;
	protected float skill1DelayTime;

	[Header("Illusion Attack")]
	public float skill2Anime = 0.5f;
	public float skill2Delay = 0.5f;
	public Transform skill2Point;
	public Fire skill2Prefab;
	protected float skill2DelayTime;

	protected override void OnEnable(){
		base.OnEnable();
		Invoke("Die",10f);
	}

	protected override void UpdateAI(){
		base.UpdateAI ();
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
			skill1DelayTime-=Time.fixedDeltaTime;
		}
		if (skill2DelayTime > 0f) {
			skill2DelayTime-=Time.fixedDeltaTime;
		}
	}
	
	void AttackTarget(){
		if (animationWait)
			return;
		// Draws 1 to 10: 1 to 2 is the ice burst and 3 to 4 the illusion burst, 20% each. Any
		// other roll, or a skill still on cooldown, goes to the basic attack.
		switch (Random.Range(1,11)) {
		case 1:		
		case 2:		
			if(skill1DelayTime > 0f){
				break;
			}
			Skill1 ();
			return;
		case 3:	
		case 4:
			if(skill2DelayTime > 0f){
				break;
			}
			Skill2 ();
			return;
		}
		if (!isAttackDelay()) {
			Attack ();								
		}	
	}

	public override void AttackCompleted ()
	{
		base.AttackCompleted ();
		Invoke("ViperWarp",0.5f);
	}

	public override void Skill1 ()
	{
		base.Skill1 ();
		Invoke ("Skill1Completed",skill1Anime);
	}

	public override void Skill1Completed ()
	{
		StartCoroutine (Skill1Multi ());
		attackDelayTime = attackDelay;
	}

	IEnumerator Skill1Multi(){
		for(int i=1, n=Random.Range(3,6);i<n;i++) {
			// x is offset around the body by Random.Range(-8,8)*50, that is -400 to 350. y is
			// absolute: 300 plus -150 to 100, so 150 to 400 in world space.
			skill1Prefab.Spawn(LevelManager.Instance.fireParent, new Vector3(transform.position.x + Random.Range(-8,8)*50, 300 + Random.Range(-3,3)*50, transform.position.z), attackPoint.rotation).launch(transform.localScale.x,0);			
			yield return new WaitForSeconds(0.15f);
		}						
		skill1DelayTime = skill1Delay;
		yield return new WaitForSeconds (0.25f);
		ViperWarp ();
	}

	public override void Skill2 ()
	{
		base.Skill2 ();
		Invoke ("Skill2Completed",skill2Anime);
	}
	
	public override void Skill2Completed ()
	{
		StartCoroutine (Skill2Multi ());
		attackDelayTime = attackDelay;
	}

	IEnumerator Skill2Multi(){
		for(int i=1, n=Random.Range(3,6);i<n;i++) {
			// Offsets run 50 to 200 units in front of the body, signed by the facing scale, and
			// -100 to 100 vertically.
			skill2Prefab.Spawn(LevelManager.Instance.fireParent, new Vector3(transform.position.x + Random.Range(1,5)*50*transform.localScale.x, transform.position.y + Random.Range(-4,5)*25, transform.position.z), skill2Point.rotation).launch(transform.localScale.x,0);						
			yield return new WaitForSeconds(0.1f);
		}				
		skill2DelayTime = skill2Delay;
		yield return new WaitForSeconds (0.25f);
		ViperWarp ();
	}

	public override void DamageCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		base.DamageCompleted (sprite, clip);
		ViperWarp ();
	}
	
	void ViperWarp(){
		if (Random.Range (0, 100) < 20) {
			// The target x lies 900 to 1400 units toward positive x whatever the facing, over a
			// 0.3 s warp. moveDelayTime is then set to 1.
			Warp(new Vector3(transform.position.x+Random.Range(9,15)*100,transform.position.y,transform.position.z),0.3f);
			moveDelayTime = 1f;
		}
	}
}
