/*
 * Drives an enemy that reacts to being left of the player. UpdateAI jumps whenever isSpace is set
 * or the enemy is airborne, and CheckTarget calls Escape and Flip(1) if the enemy is left of the
 * player or distance goes negative. When locked on, it backs away while attacking with either a
 * basic shot or a jump skill. After each attack it may pause for 1.5 to 3 seconds through Stop and
 * isStop.
 */
using UnityEngine;
using PathologicalGames;

public class Xanxus : EnemyManager
{
	public Transform attackEffectPoint;
	public Effect attackEffectPrefab;

	[Header("Jump Attack")]
	public float skill1Anime = 0.5f;
	public float skill1Delay = 0.5f;
	public Transform skill1Point;
	public Fire skill1Prefab;	
	protected float skill1DelayTime;
	public Transform skill1EffectPoint;


	public bool isStop = false;
	protected override void UpdateAI(){
		base.UpdateAI ();
		// Jump is called every tick while airborne. The low-height and jump-delay checks inside
		// it, not this condition, limit how often force is added.
		if(isSpace || !isOnGround){
			Jump ();
		}
		if(isEscape){
			Move (1f,moveSpeed*2f);
			return;
		}
		CheckTarget ();
		if (!LockTarget () || isStop) {
			Move ();
		} else {
			MoveBack (moveSpeed);
			if(isReadyAttack() && !isEscape){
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
	}
	void CheckTarget(){
		if (distance < 0) {
			Escape(2.5f,true);
			Flip(1);
			speedMultiple = 1;
		}
		if (transform.position.x < PlayerManager.Instance.transform.position.x) {
			Escape(2.5f,true);
			Flip(1);
			speedMultiple = 1;
		}
		if(distance > 50){
			if(transform.position.x < PlayerManager.Instance.transform.position.x){
				rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
				rigidbody2D.AddForce (Vector2.up * 500f * 100f);
				jumpDelayTime = 1.5f;
			}
		}
	}
	/// <summary>
	/// Below local y 25 a push is added on every call regardless of jumpDelayTime. The delayed push
	/// can land in the same call, so both increments of nextAttackTime may apply together.
	/// </summary>
	void Jump(){
		if (transform.localPosition.y < 25f) {
			rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
			rigidbody2D.AddForce (Vector2.up * 550f * 100f);
			jumpDelayTime = 1.5f;	
			nextAttackTime++;
		}
		if(!isJumpDelay ()){
			rigidbody2D.velocity = new Vector2 (rigidbody2D.velocity.x, 0);
			rigidbody2D.AddForce(Vector2.up * 450f *100f);
			jumpDelayTime = 1.5f;						
			nextAttackTime++;
		}			
	}
	
	void AttackTarget(){
		if (animationWait)
			return;
		// Random.Range(1,8) gives 1 to 7, so the jump skill is tried on 3 rolls in 7. Other rolls,
		// or a skill still cooling down, go to the basic attack.
		switch (Random.Range(1,8)) {
		case 1:			
		case 2:			
		case 3:			
			if(skill1DelayTime > 0f){
				break;
			}
			Skill1();
			return;
		}
		if (!isAttackDelay()) {
			Attack ();			
		}
	}
	/// <summary>
	/// An n of 0 zeroes horizontal speed; either way the state becomes RUN on the ground and JUMP
	/// in the air.
	/// </summary>
	protected override void Move (float n = 0, float speed = 1)
	{
		if (n == 0f) {
			speedVX = 0f;			
			chState ((isOnGround ? states.RUN : states.JUMP));			
		} else {
			speedVX = speed * speedMultiple * n;
			chState ((isOnGround ? states.RUN : states.JUMP));			
		}
	}
	
	public override void AttackCompleted ()
	{
		attackEffectPrefab.Spawn(gameObject.transform,attackEffectPoint.localPosition,attackPoint.rotation).setDirection (1f);
		attackPrefab.Spawn(LevelManager.Instance.fireParent,attackPoint.position,attackPoint.rotation).launch(transform.localScale.x,0);
		
		attackDelayTime = attackDelay;
		Invoke("Stop",0.1f);
	}

	public override void Skill1 ()
	{
		base.Skill1 ();
		Invoke ("Skill1Completed",skill1Anime);
		rigidbody2D.AddForce(Vector2.up * 300f * 100f);
		jumpDelayTime = 1f;	
	}
	
	public override void Skill1Completed ()
	{
		attackEffectPrefab.Spawn(LevelManager.Instance.effectParent,skill1EffectPoint.position,attackPoint.rotation).setDirection(1f);
		skill1Prefab.Spawn(LevelManager.Instance.fireParent,skill1Point.position,skill1Point.rotation).launch(transform.localScale.x,0);		
		skill1DelayTime = skill1Delay;		
		Invoke("Stop",0.1f);
	}

	public override void DamageCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		base.DamageCompleted (sprite, clip);
	}

	void Stop(){		
		// A 30% chance. While isStop holds, UpdateAI calls Move() with no arguments, which zeroes
		// horizontal speed, until StopCompleted clears the flag.
		if (Random.Range (0, 100) < 30) {
			isStop = true;
			Invoke("StopCompleted",Random.Range(1.5f,3f));
		}
	}

	void StopCompleted(){
		isStop = false;
	}
}
