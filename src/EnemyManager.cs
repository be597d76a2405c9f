/*
 * Drives a 2D enemy that targets the object tagged Player. Each physics step it checks ground and
 * free space, applies the horizontal speed queued by Move, and, while the target is within sight
 * range, runs the subclass AI and counts down its delay timers. Animation changes go through
 * chState, which locks out further changes while a locking clip plays, until the animator's
 * completion callback clears animationWait. Player projectiles arriving through the trigger call
 * Damage, which can knock back, slow or kill the enemy; death plays the die clip and then recycles
 * the object.
 */
using UnityEngine;
using System.Collections;

public class EnemyManager : MonoBehaviour {
	/// <summary>
	/// States from ATK onward set animationWait in chState, so only a forced change can replace
	/// them before their clip completes; IDLE, RUN and JUMP can be replaced at any time.
	/// </summary>
	protected enum states {IDLE,RUN,JUMP,ATK,SKILL1,SKILL2,SKILL3,SKILL4,UNTI,ESCAPE,WARP,DAMAGE,DIE,};
	
	// UI
	[SerializeField] protected tk2dSpriteAnimator animator     =null;
	[SerializeField] protected EnemyHealthBar healthBar        =null;

	/// <summary>
	/// True while a locking clip plays; cleared by the animator completion callback or by a forced
	/// chState.
	/// </summary>
	protected bool animationWait = false;
				
	//Status
	protected bool isAlive = true;
	[Header("Status")]
	[SerializeField] protected float MaxHp  =100;
	[SerializeField] protected float hp     =100;
	[SerializeField] protected int   def    =1;
	[SerializeField] protected int   exp    =5;
	[SerializeField] protected float moveSpeed=1;
	
	protected Transform target;
	/// <summary>
	/// Horizontal speed queued by Move for the next physics step; FixedUpdate applies it and then
	/// zeroes it, so Move must be called every step to keep walking.
	/// </summary>
	protected float speedVX    =0;
	protected float distance   =0;
	
	//Multiple
	[Header("Multiple")]
	[SerializeField] protected float speedMultiple=1;

	//Range
	[Header("Range")]
	[SerializeField] protected float fireRange   =1.2f;
	[SerializeField] protected float sightRange  =10;

	//Delay
	[Header("Delay")]
	[SerializeField] protected float damageDelay =0.1f;
	[SerializeField] protected float moveDelay   =0.1f;

	protected float damageDelayTime=0;
	protected float moveDelayTime  =0;
	protected float jumpDelayTime  =0;

	//Mode
	[Header("Mode")]
	public bool isEscape          =false;
	public bool isKnockedBack     =false;

	//Ground Check
	[Header("On Ground Check")]
	public LayerMask GroundLayer;
	public Transform GroundCheck;
	public bool isOnGround        =false;

	//Space Check
	[Header("Space Check")]
	public LayerMask SpaceLayer;
	public Transform SpaceCheck;
	public bool isSpace           =false;

	//Next Attack Time
	[Header("Next Attack Time")]
	[SerializeField] protected float minNextAtkTime=0.5f;
	[SerializeField] protected float maxNextAtkTime=1.5f;
	
	/// <summary>
	/// Seconds until isReadyAttack returns true; OnEnable sets it to 1, so a freshly enabled enemy
	/// waits one second before its first attack.
	/// </summary>
	protected float nextAttackTime=0.0f;

	//Basic Attack
	[Header("Basic Attack")]
	[SerializeField] protected Transform attackPoint;
	[SerializeField] protected Fire attackPrefab;
	[SerializeField] protected float attackAnime=0.5f;
	[SerializeField] protected float attackDelay=0.5f;
	
	protected float attackDelayTime=0;


	//State
	protected states state = states.IDLE;
	
	
	
	protected virtual void Awake () {
		// Without a Player-tagged object the enemy destroys itself, because Sight and the movement
		// helpers all read target.
		GameObject player =GameObject.FindWithTag("Player");
		if(player==null){
			Debug.Log("No Target Player");
			Destroy(gameObject);
			return;
		}
		target =player.transform;
	}

	protected virtual void Start () {
	}
	
	/// <summary>
	/// Runs on every enable, including re-enables after OnDisable, and restores the living state
	/// and the default completion callback that Damage or Die may have replaced.
	/// </summary>
	protected virtual void OnEnable(){
		isAlive=true;
		collider2D.enabled =true;

		animator.AnimationCompleted =animationCompleted;

		chState(states.IDLE);
	
		nextAttackTime=1.0f;
	}
	
	/// <summary>
	/// Resets health, timers and modes when the object is disabled, so the next OnEnable starts
	/// with full health and a hidden health bar set to a full ratio.
	/// </summary>
	protected virtual void OnDisable(){
		hp            =MaxHp;
		speedMultiple =1;
		damageDelayTime=0;
		moveDelayTime  =0;
		attackDelayTime=0;
		nextAttackTime =0;
		animationWait  =false;
		isEscape       =false;
		isKnockedBack  =false;

		healthBar.gameObject.SetActive(false);
		healthBar.setHp(1);
	}
	
	protected virtual void FixedUpdate() {
		if(!isAlive){
			return;
		}

		// Uses radius 20 around GroundCheck and radius 10 around SpaceCheck; isSpace is true only
		// when the enemy stands on ground with nothing of SpaceLayer at SpaceCheck, and that
		// zeroes horizontal movement below.
		isOnGround=Physics2D.OverlapCircle(GroundCheck.position, 20, GroundLayer);
		isSpace   =isOnGround && !Physics2D.OverlapCircle(SpaceCheck.position, 10, SpaceLayer) ? true:false;
				

		//MOVE
		if(!isKnockedBack){
			// During knockback the velocity is left to the applied forces; otherwise horizontal
			// speed is 0 during a move delay or when isSpace, and the queued speed in all other
			// cases, with vertical velocity kept.
			rigidbody2D.velocity =new Vector2(isMoveDelay() || isSpace?0:speedVX, rigidbody2D.velocity.y);
			speedVX =0;

		}

		//Fall
		if(transform.position.y < -250){
			Fall();
		}

		

		// Out of sight range the enemy requests IDLE and skips both the AI and the timer
		// countdown, so its delays and attack wait freeze until the target comes back within
		// range.
		if(!Sight()){
			return ;
		}


		UpdateAI();
		UpdateDataTime() ;

	}

	protected virtual void UpdateAI(){

	}

	/// <summary>
	/// The move delay shrinks by fixedDeltaTime times speedMultiple, so a slow stretches it: with
	/// moveDelay 0.1 and multiple 0.5 it lasts 0.2 s, while the other timers run on unscaled
	/// physics time.
	/// </summary>
	protected virtual void UpdateDataTime() {
		if(isDamageDelay()){
			damageDelayTime -= Time.fixedDeltaTime;
		}
		if(isMoveDelay()){
			moveDelayTime -=Time.fixedDeltaTime*speedMultiple;
		}
		if(isJumpDelay()) {
			jumpDelayTime -=Time.fixedDeltaTime;
		}
		if(isAttackDelay()) {
			attackDelayTime -=Time.fixedDeltaTime;
		}
		if(nextAttackTime > 0) {
			nextAttackTime -=Time.fixedDeltaTime;
		}
	}

	protected void animationCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		animationWait =false;
	}

	protected void showHealthbar(){
		if(!GameManager.Instance.showEnemyHealth) {
			return;
		}
		healthBar.gameObject.SetActive(true);
	}

	protected bool isAttackDelay(){
		return attackDelayTime>0;
	}

	protected bool isDamageDelay(){
		return damageDelayTime>0;
	}

	protected bool isMoveDelay(){
		return moveDelayTime>0;
	}

	protected bool isJumpDelay(){
		return jumpDelayTime>0;
	}

	protected bool isReadyAttack() {
		return nextAttackTime<=0;
	}
	
	/// <summary>
	/// Also stores the distance; beyond sightRange it requests IDLE, which is ignored while a
	/// locking clip plays.
	/// </summary>
	protected bool Sight(){
		distance =Vector3.Distance(transform.position,target.position);
		if(distance <= sightRange){
			return true;
		}
		
		chState(states.IDLE);
		return false;
	}

	protected bool LockTarget(){
		distance =Vector3.Distance(transform.position,target.position);
		if(distance <= fireRange){
			return true;
		}

		return false;
	}

	protected void PointTarget() {
		Flip(transform.position.x < target.position.x?1:-1);
	}

	/// <summary>
	/// n is a direction: 0 stops and requests IDLE, and ±1 queues speed × speedMultiple × n and
	/// requests RUN. For example, speed 2, multiple 0.5 and n -1 give a queued velocity of -1.
	/// </summary>
	protected virtual void Move(float n=0, float speed=1){
		if(n == 0) {
			speedVX =0;
			chState(states.IDLE);
		}else{
			speedVX =speed*speedMultiple*n;
			chState(states.RUN);
		}
	}

	protected void MoveToNear(float speed){
		Move(transform.position.x < target.position.x?1:-1,speed);
	}

	protected void MoveToFar(float speed){
		Move(transform.position.x > target.position.x?1:-1,speed);
	}

	protected void MoveBack(float speed){
		Move(transform.localScale.x==1?-1:1,speed);
	}

	/// <summary>
	/// Facing is the sign of localScale.x. An n of 1 or -1 sets the facing, and any other value,
	/// including the default 0, turns the enemy around; the health bar copies the resulting scale.
	/// </summary>
	protected void Flip(float n=0) {
		
		if(n == 1 || n == -1){
			transform.localScale =new Vector3(n,1,1);
		}else{
			transform.localScale =new Vector3(transform.localScale.x==1?-1:1,1,1);
		}

		healthBar.transform.localScale =transform.localScale;
	}

	/// <summary>
	/// Forces the WARP clip and moves the enemy to warpPoint after warpAnime seconds, whether or
	/// not the clip has finished by then.
	/// </summary>
	protected virtual void Warp(Vector3 warpPoint, float warpAnime){
		chState(states.WARP,true);
		StartCoroutine(WarpCompleted(warpPoint,warpAnime));
	}

	protected virtual IEnumerator WarpCompleted(Vector3 warpPoint, float warpAnime) {
		yield return new WaitForSeconds(warpAnime);
		gameObject.transform.position =warpPoint;
	}

	/// <summary>
	/// Cancelling a pending AttackCompleted means an attack interrupted by escaping fires no
	/// projectile; after duration, EscapeCompleted clears isEscape and faces the target.
	/// </summary>
	protected virtual void Escape(float duration, bool escapeAnimation=false){
		isEscape=true;

		if(escapeAnimation) {
			chState(states.ESCAPE,true);
		}else{
			chState(states.RUN,true);
		}
		
		CancelInvoke("AttackCompleted");
		Invoke ("EscapeCompleted", duration);
	}

	protected virtual void EscapeCompleted(){
		isEscape =false;
		PointTarget();
	}

	/// <summary>
	/// An n of 1 pushes right and anything else pushes left, with force scaled by 100 × mass; the
	/// upward push is skipped when gravityScale is 0. Knockback lasts knocback.x / 500 + 0.1 s, so
	/// x = 200 gives 0.5 s.
	/// </summary>
	protected virtual void KnockedBack(Vector2 knocback, float n){
		isKnockedBack =true;
		rigidbody2D.AddForce((n==1 ? Vector3.right : Vector3.left)*(knocback.x*100*rigidbody2D.mass));
		rigidbody2D.AddForce((rigidbody2D.gravityScale==0 ? Vector3.zero:Vector3.up)*(knocback.y*100*rigidbody2D.mass));
		Invoke ("KnockedBackCompleted", knocback.x/500+0.1f);
	}

	/// <summary>
	/// Ends knockback with a move delay, so the enemy pauses before walking again.
	/// </summary>
	protected virtual void KnockedBackCompleted(){
		isKnockedBack =false;
		moveDelayTime =moveDelay;
	}

	/// <summary>
	/// Each call schedules its own SlowCompleted, and the latest multiple replaces the earlier one.
	/// </summary>
	protected virtual void Slow(float multiple, float duration) {
		speedMultiple =multiple;
		Invoke("SlowCompleted",duration);
	}

	/// <summary>
	/// Only the last pending timer restores speed: slows at t=0 and t=1, each lasting 2 s, keep the
	/// multiple until t=3.
	/// </summary>
	protected virtual void SlowCompleted(){
		if(IsInvoking("SlowCompleted")){// Not Cancel Invoke, Multiple Call
			return;
		}
		speedMultiple =1;
	}



	/// <summary>
	/// Forces the ATK clip; the projectile comes from AttackCompleted after attackAnime seconds, so
	/// cancelling that invoke (Escape, Die) also cancels the shot.
	/// </summary>
	public virtual void Attack() {
		chState(states.ATK,true);
		Invoke ("AttackCompleted", attackAnime);
	}

	public virtual void AttackCompleted(){
		// Spawns the projectile under the level's fire parent at attackPoint, launches it along
		// the facing sign and then starts the attack delay.
		attackPrefab.Spawn(LevelManager.Instance.fireParent,attackPoint.position, attackPoint.rotation).launch(transform.localScale.x);
		attackDelayTime =attackDelay;
	}

	/// <summary>
	/// Hits are ignored during the damage delay, which gives a short window of immunity after each
	/// hit.
	/// </summary>
	public virtual void Damage(Fire fire) {
		if(isDamageDelay()){
			return;
		}
		chState(states.DAMAGE,true);
		
		// Defence is applied to the projectile before its damage is read, so calDamage must run
		// before getDamage.
		fire.calDamage(def);
		fire.showDamage(gameObject.transform);
		fire.showExplosion(gameObject.transform,false);
		hp -=fire.getDamage();
		healthBar.setHp(hp / MaxHp);
		
		
		if(fire.isKnockbackAttack){
			KnockedBack(fire.knockbackRange,fire.transform.localScale.x);
		}
		if(fire.isSlowAttack){
			Slow(fire.slowMultiple, fire.slowDuration);
		}

		// An enemy that survives gets a short attack delay plus the damage and move delays. At
		// zero hp or below, exp goes to the player manager and Die runs, and its CancelInvoke also
		// drops the knockback and slow timers just scheduled.
		if(hp>0){
			showHealthbar();
			attackDelayTime =0.1f;
			damageDelayTime =damageDelay;
			moveDelayTime  =moveDelay;
		}else{
			PlayerManager.Instance.receiveExp(exp);
			Die();
		}
	}

	/// <summary>
	/// Runs when the damage clip ends: unlocks chState and restores the default completion callback
	/// that chState replaced for DAMAGE.
	/// </summary>
	public virtual void DamageCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		animationWait =false;
		animator.AnimationCompleted= animationCompleted;
	}

	/// <summary>
	/// Stops motion, disables the collider and cancels every pending Invoke on this component. With
	/// isAlive false, FixedUpdate and trigger handling stop, and the completion of the die clip
	/// recycles the object.
	/// </summary>
	public virtual void Die() {
		isAlive =false;
		rigidbody2D.velocity =new Vector2(0,0);
		collider2D.enabled  =false;
		healthBar.gameObject.SetActive(false);
		speedVX =0;
		CancelInvoke();
		chState(states.DIE,true);
	}

	public virtual void DieCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		gameObject.Recycle();
	}

	/// <summary>
	/// The isAlive guard keeps Die from running twice.
	/// </summary>
	public void Fall() {
		if(!isAlive) {
			return;
		}
		Die();
	}

	/// <summary>
	/// The skill and Unti entries only request their state, unforced, so they do nothing while a
	/// locking clip plays.
	/// </summary>
	public virtual void Skill1() {
		chState(states.SKILL1);
	}

	public virtual void Skill1Completed(){}

	public virtual void Skill2() {
		chState(states.SKILL2);
	}

	public virtual void Skill2Completed(){}

	public virtual void Skill3() {
		chState(states.SKILL3);
	}

	public virtual void Skill3Completed(){}

	public virtual void Skill4() {
		chState(states.SKILL4);
	}

	public virtual void Skill4Completed(){}

	public virtual void Unti() {
		chState(states.UNTI);
	}

	public virtual void UntiCompleted(){}

	/// <summary>
	/// Requesting the current state does nothing, even when forced, so the clip is not restarted
	/// and animationWait is kept. A forced request clears the lock first; otherwise a locked
	/// animation rejects the change.
	/// </summary>
	protected void chState(states newstate, bool forced=false) {
		if(state == newstate){
			return;
		}

		if(forced){
			animationWait =false;
		}

		if(animationWait) {
			return;
		}

		states lastState =state;
		state =newstate;
		switch(state) {
			case states.IDLE:
				animator.Play("idle");
				break;
			case states.RUN:
				animator.Play("run");
				break;
			case states.JUMP:
				animator.Play("jump");
				break;
			case states.ATK:
				animator.Play("atk");
				animationWait =true;
				break;
			case states.SKILL1:
				animator.Play("skill1");
				animationWait =true;
				break;
			case states.SKILL2:
				animator.Play("skill2");
				animationWait =true;
				break;
			case states.SKILL3:
				animator.Play("skill3");
				animationWait =true;
				break;
			case states.SKILL4:
				animator.Play("skill4");
				animationWait =true;
				break;
			case states.UNTI:
				animator.Play("unti");
				animationWait =true;
				break;
			case states.ESCAPE:
				animator.Play("escape");
				animationWait =true;
				break;
			case states.WARP:
				animator.Play("warp");
				animationWait =true;
				break;
			case states.DAMAGE:
				animator.Play("damage");
				animationWait =true;
				// DAMAGE and DIE swap in their own completion callbacks, and DamageCompleted puts
				// the default one back.
				animator.AnimationCompleted =DamageCompleted;
				break;
			case states.DIE:
				animator.Play("die");
				animationWait =true;
				animator.AnimationCompleted =DieCompleted;
				break;
			default:
				state =lastState;
				break;
		}


	}
	
	/// <summary>
	/// Only objects tagged FirePlayer hurt the enemy; the projectile is removed even when Damage
	/// ignored it during the damage delay.
	/// </summary>
	protected virtual void OnTriggerEnter2D(Collider2D obj){
		if(!isAlive){
			return;
		}
		
		if(obj.gameObject.tag == "FirePlayer"){
			Fire fire =obj.gameObject.GetComponent<Fire>();
			Damage(fire);
			fire.remove();
		}
	}
	
}
