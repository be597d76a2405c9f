/*
 * Drives the player character: it reads saved progress and one-shot boost items in Awake, then
 * runs a fixed-step loop that probes ground, enemy and wall contact, sets horizontal velocity,
 * picks the animation state and counts down the attack, damage and move timers. Input-facing
 * methods (MoveLeft, Jump, Attack, Dash, Unti, the box uses) and trigger contacts change shared
 * fields that the loop reads on its next step. Timed buffs and modes turn themselves off through
 * Invoke by method name. All animation changes go through chState, which refuses a new state while
 * a locked clip is still playing unless the call is forced.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

	public enum states {
		IDLE = 0,
		RUN = 1,
		JUMP_UP = 2,
		JUMP_DOWN = 3,
		ATK1 = 4,
		ATK2 = 5,
		ATK_AIR = 6,
		SKILL = 7,
		FLY = 8,
		DASH = 9,
		DAMAGE = 10,
		DIE = 11,
	}

	/// <summary>
	/// Assigned at the end of Awake, after status and boost items are applied.
	/// </summary>
	public static PlayerManager Instance;

	[SerializeField] private tk2dSpriteAnimator animator;

	public ProcessBar timebar;

	protected states state;
	protected states atkState;
	protected states atkEndState;

	[Header("Animation")]
	public tk2dSpriteAnimation animeNormalMode;
	public tk2dSpriteAnimation animeCrazyMode;
	public tk2dSpriteAnimation animeHyperMode;

	private bool animationWait;

	private bool isAlive = true;
	public float hpRegen;
	public float sp;
	public int exp;
	public int nextLevelExp;

	public bool moveEnable = false;
	private float speedVX;
	
	private int jumpCount;
	public float jumpPressTime;
	
	private float gravityScale;
	
	public bool isKnockedBack;
	public bool isGuard;
	public bool isFly;
	public bool isHyperMode;
	public bool isCrazyMode;

	//Effect
	[Header("Effect")]
	public GameObject effectGuard;
	public GameObject effectBonusAtk;
	public GameObject effectBonusJump;
	public GameObject effectBonusSpeed;
	public GameObject effectLevelUp;
	public GameObject popupLevelUp;

	//Status
	[Header("Status")]
	public int level = 1;
	public float MaxHp = 100;
	public float hp = 100;
	public float MaxSp = 50;
	public float spRegen = 0.01f;
	public int def = 1;
	public float moveSpeed = 500;
	public float moveMultiple = 1;
	public float jumpForce = 500;
	public float jumpMultiple = 1;
	public int jumpMax = 2;
	[Header ("Delay")]
	[SerializeField]
	public float damageDelay = 0.1f;//無敵時間
	private float damageDelayTime;
	[SerializeField]
	public float moveDelay = 0.1f;//撃たれた後の硬直時間
	private float moveDelayTime;
	public float attackAnime = 0.1f;
	public float attackDelay = 0.5f;
	public int attackMultiple = 1;
	public float dashAnime = 0.1f;
	[Header ("Unti")]
	public float untiAnime = 0.1f;
	private float timebarDuration;
	private float timebarDurationTime;
	public float untiDurationTIme = 1f;
	
	//OnGroundCheck
	[Header("On Ground Check")]
	public LayerMask GroundLayer;
	public Transform GroundCheck;
	public bool isOnGround;
	
	//EnemyTouchCheck
	[Header("Enemy Touch Check")]
	public LayerMask EnemyLayer;
	public Transform EnemyCheck;
	public bool isEnemyTouch;
	
	//HitWallCheck
	[Header("Hit Wall Check")]
	public LayerMask WallLayer;
	public Transform WallCheck;
	public bool isHitWall;

	[Header ("Basic Attack")]
	public Transform attackPoint;
	public Fire attackPrefab;
	private float attackDelayTime;
	public int attackBonus;
	public int attackBonusStatus;
	public AudioSource attackSound;

	[Header ("Dash Attack")]
	public Fire dashPrefab;
	public bool isDash;

	[Header ("Box Weapon")]
	public BoxWeapon boxWeapon;
	
	[Header ("Box Supoort")]
	public BoxSupport boxSupport;

	/// <summary>
	/// Status and boost setup must run after LoadPlayer, since both read the Data tables it fills.
	/// </summary>
	void Awake () {
		Data.LoadPlayer();
		level = Data.PlayerLevel;
		exp = Data.PlayerExp;
		initStatus ();
		initBoostsItem ();
		Instance = this;
	}

	/// <summary>
	/// Spent points add fixed steps: for example status 5 in slot 0 gives attackBonusStatus 10,
	/// status 4 in slot 1 adds 20 to MaxHp, and skill 3 in slot 1 adds 6 seconds to the special
	/// mode length.
	/// </summary>
	private void initStatus () {
		attackBonusStatus = Data.PlayerStatus[0] * 2;
		MaxHp += Data.PlayerStatus[1] * 5;
		spRegen += Data.PlayerStatus[2] * 0.002f;
		untiDurationTIme += Data.PlayerSkill[1] * 2;
	}

	/// <summary>
	/// Each owned boost is used once per run: its count is zeroed and saved straight away. A
	/// hyper-mode boost lasts 30 seconds plus 2 per skill point, so skill 3 gives 36 seconds.
	/// </summary>
	private void initBoostsItem (){
		if (Data.PlayerItem[0] > 0) {
			Data.PlayerItem[0] =  0;
			effectBonusSpeed.SetActive(true);
			moveSpeed *= 1.3f;
		}
		if (Data.PlayerItem[1] > 0) {
			Data.PlayerItem[1] =  0;
			effectBonusAtk.SetActive(true);
			attackMultiple = 2;
		}
		if (Data.PlayerItem[2] > 0) {
			Data.PlayerItem[2] =  0;
			hpRegen = 0.02f;
		}
		if (Data.PlayerItem[3] > 0) {
			Data.PlayerItem[3] =  0;
			spRegen *= 2;
		}
		if (Data.PlayerItem[4] > 0) {
			Data.PlayerItem[4] =  0;
			hyperModeEnable(30 + Data.PlayerSkill[0] * 2);
		}
		Data.SavePlayer();
	}
	
	// Use this for initialization
	void Start () {
		// Done in Start, not Awake, so HP begins full at the MaxHp that initStatus raised.
		hp = MaxHp;
		nextLevelExp = level * GameManager.Instance.levelExp;
		// The starting gravity is kept so that DashCompleted can restore it after a dash sets it
		// to 25.
		gravityScale = this.rigidbody2D.gravityScale;
		animator.AnimationCompleted = animationCompleted;
	}

	void FixedUpdate () {
		if (!isAlive) {
			return;
		}
		// Probe radii are in world units: 30 for ground, 50 for enemies and 60 for walls.
		isOnGround	= Physics2D.OverlapCircle(GroundCheck.position, 30, GroundLayer);
		isEnemyTouch = Physics2D.OverlapCircle(EnemyCheck.position, 50, EnemyLayer);
		isHitWall	= Physics2D.OverlapCircle(WallCheck.position, 60, WallLayer);
		if (!isKnockedBack) {
			// The velocity uses the speedVX left by the previous step, and it is recomputed from
			// the facing sign just after, so MoveLeft and MoveRight work through localScale rather
			// than through the value they write. Knockback skips this so the applied force is not
			// overwritten.
			this.rigidbody2D.velocity = new Vector2((isCanMove() ? speedVX : 0), this.rigidbody2D.velocity.y);
			speedVX = moveSpeed * moveMultiple * this.transform.localScale.x;
		}
		// Dropping below y = -600 counts as falling into a pit and kills the player.
		if (this.transform.position.y < -600) {
			this.Fall ();
		}
		UpdatePlayer ();
		UpdateTimebar ();
		UpdateDataTime ();

	}

	/// <summary>
	/// Runs every physics step: on the ground it asks for RUN, and in the air it asks for
	/// JUMP_DOWN, or flies in hyper mode once jumpPressTime passes 0.2. chState drops these
	/// requests while a locked clip plays. Regeneration is added per step, not per second.
	/// </summary>
	void UpdatePlayer () {
		if(isOnGround) {
			chState(states.RUN);
		} else if (isHyperMode && jumpPressTime > 0.2f) {
			Fly ();
		} else {
			chState(states.JUMP_DOWN);
		}
		restoreHP (hpRegen);
		restoreSP (spRegen);
	}

	void UpdateTimebar (){
		if (timebarDurationTime > 0) {
			timebarDurationTime -= Time.fixedDeltaTime;
			// The bar shows the remaining fraction, for example 9 of 36 seconds left gives 0.25.
			timebar.setBar(timebarDurationTime / timebarDuration);
		}
	}

	void UpdateDataTime () {
		if (isAttackDelay()) {
			attackDelayTime -= Time.fixedDeltaTime;
		}
		if (isDamageDelay()) {
			damageDelayTime -= Time.fixedDeltaTime;
		}
		if (isMoveDelay()) {
			moveDelayTime -= Time.fixedDeltaTime;
		}
	}
	/// <summary>
	/// Default clip-end handler; it unlocks chState so the loop's state requests take effect again.
	/// </summary>
	protected void animationCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		animationWait = false;
	}

	public float getHpRatio() {
		return hp / MaxHp;
	}

	public float getSpRatio() {
		return sp / MaxSp;
	}

	public bool isPlayerAlive (){
		return isAlive;
	}
	public bool isAttackDelay() {
		return attackDelayTime > 0;
	}
	public bool isDamageDelay() {
		return damageDelayTime > 0;
	}
	public bool isMoveDelay() {
		return moveDelayTime > 0;
	}
	public bool isCanMove() {
		// Movement is blocked during the post-hit stun, when disabled, against a wall, or when
		// touching an enemy while in the air.
		return isMoveDelay() || !moveEnable || isHitWall || (isEnemyTouch && !isOnGround) ? false : true;
	}

	public void restoreHP(float v){
		hp += v;
		if (hp > MaxHp) {
			hp = MaxHp; 
		}
	}

	/// <summary>
	/// SP does not build up during crazy mode.
	/// </summary>
	public void restoreSP(float v){
		if (isCrazyMode) {
			return;
		}
		sp += v;
		if (sp > MaxSp) {
			sp = MaxSp; 
		}
	}

	/// <summary>
	/// Only one level can be gained per call, and exp restarts at 0 rather than keeping the excess.
	/// The threshold grows linearly: with levelExp 100, level 3 needs 300.
	/// </summary>
	public void receiveExp(int e) {
		LevelManager.Instance.score += e;
		exp += e;
		if (exp >= nextLevelExp) {
			level++;
			exp = 0;
			nextLevelExp = level * GameManager.Instance.levelExp;
			effectLevelUp.Spawn(this.transform, new Vector3(0,-50,0),this.transform.rotation);
			popupLevelUp.Spawn(this.transform, new Vector3(0,50,0),this.transform.rotation);
			LevelManager.Instance.ui.healthBar.setLv(level);
			Data.PlayerLevel ++;
			Data.PlayerPoint ++;
			Data.PlayerExp = 0;
			Data.SavePlayer();
		}
	}

	/// <summary>
	/// Calling again restarts the timer: the pending disable is cancelled before a new one is
	/// scheduled.
	/// </summary>
	public void hyperModeEnable (float duration){
		animator.Library = animeHyperMode;
		timebar.gameObject.SetActive(true);
		timebarDuration = duration;
		timebarDurationTime = duration;
		isHyperMode = true;
		CancelInvoke ("hyperModeDisble");
		Invoke ("hyperModeDisble", duration);
	}

	public void hyperModeDisble (){
		animator.Library = animeNormalMode;
		timebar.gameObject.SetActive(false);
		isHyperMode = false;
		chState(states.IDLE);
	}

	/// <summary>
	/// Crazy mode replaces hyper mode: it clears isHyperMode and cancels the hyper timer. The
	/// attack, jump and speed values set here are the ones the bonus disable methods fall back to
	/// while isCrazyMode is true.
	/// </summary>
	public void crazyModeEnable (float duration){
		animator.Library = animeCrazyMode;
		timebar.gameObject.SetActive(true);
		timebarDuration = duration;
		timebarDurationTime = duration;
		LevelManager.Instance.UpdatePanel();
		effectBonusSpeed.SetActive(true);
		attackBonus = 20;
		jumpMultiple = 1.2f;
		moveMultiple = 1.5f;
		isHyperMode = false;
		isCrazyMode = true;
		CancelInvoke ("hyperModeDisble");
		Invoke ("crazyModeDisable", duration);
	}

	public void crazyModeDisable (){
		animator.Library = animeNormalMode;
		timebar.gameObject.SetActive(false);
		LevelManager.Instance.UpdatePanel();
		effectBonusSpeed.SetActive(false);
		attackBonus = 0;
		jumpMultiple = 1;
		moveMultiple = 1;
		isCrazyMode = false;
		chState(states.IDLE);
	}

	/// <summary>
	/// Each bonus resets its own timer when picked up again, and its disable method returns the
	/// value to the crazy-mode or normal level, whichever applies when it runs.
	/// </summary>
	public void bonusAtkEnable (float duration){
		effectBonusAtk.SetActive(true);
		attackBonus = 10;
		CancelInvoke ("bonusAtkDisable");
		Invoke ("bonusAtkDisable", duration);
	}

	public void bonusAtkDisable (){
		effectBonusAtk.SetActive(false);
		attackBonus = isCrazyMode ? 20 : 0;
	}

	public void bonusJumpEnable (float duration){
		effectBonusJump.SetActive(true);
		jumpMultiple = 1.4f;
		CancelInvoke ("bonusJumpDisable");
		Invoke ("bonusJumpDisable", duration);
	}

	public void bonusJumpDisable (){
		effectBonusJump.SetActive(false);
		jumpMultiple = isCrazyMode ? 1.2f : 1;
	}

	public void bonusSpeedEnable (float duration){
		effectBonusSpeed.SetActive(true);
		moveMultiple = 1.5f;
		CancelInvoke ("bonusSpeedDisable");
		Invoke ("bonusSpeedDisable", duration);
	}

	public void bonusSpeedDisable (){
		// Crazy mode shows the same effect at the same speed, and a dash keeps its speed until it ends.
		effectBonusSpeed.SetActive(isCrazyMode);
		if (!isDash) {
			moveMultiple = isCrazyMode ? 1.5f : 1;
		}
	}

	public void guardEnable (float duration){
		effectGuard.SetActive(true);
		isGuard = true;
		CancelInvoke ("guardDisable");
		Invoke ("guardDisable", duration);
	}

	public void guardDisable (){
		effectGuard.SetActive(false);
		isGuard = false;
	}

	/// <summary>
	/// Only one weapon box is held at a time; a held one is recycled when a new box is picked up.
	/// </summary>
	public void setBoxWeapon (BoxWeapon box){
		if (boxWeapon != null) {
			boxWeapon.Recycle();
		}
		boxWeapon = box;
		boxWeapon.boxActive = true;
		LevelManager.Instance.ui.boxWeaponBtn.setActive(true);
		LevelManager.Instance.ui.boxWeaponBtn.setIcon(boxWeapon.gameObject);
	}

	public void setBoxSupport (BoxSupport box){
		if (boxSupport != null) {
			boxSupport.Recycle();
		}
		boxSupport = box;
		boxSupport.boxActive = true;
		LevelManager.Instance.ui.boxSupportBtn.setActive(true);
		LevelManager.Instance.ui.boxSupportBtn.setIcon(boxSupport.gameObject);
	}

	/// <summary>
	/// A box cannot be used in crazy mode or without enough SP; its cost is taken before it fires,
	/// and the slot is emptied.
	/// </summary>
	public void UseWeaponBox (){
		if (boxWeapon == null) return;
		if (isCrazyMode) {
			return;
		}
		if (sp < boxWeapon.boxSp) {
			return;
		}
		sp -= boxWeapon.boxSp;
		chState(states.SKILL, false);
		boxWeapon.Fire();
		boxWeapon = null;
		LevelManager.Instance.ui.boxWeaponBtn.setActive(false);
		LevelManager.Instance.UpdatePanel();
	}

	public void UseSupportBox (){
		if (boxSupport == null) return;
		if (isCrazyMode) {
			return;
		}
		if (sp < boxSupport.boxSp) {
			return;
		}
		sp -= boxSupport.boxSp;
		chState(states.SKILL, false);
		boxSupport.Use();
		boxSupport = null;
		LevelManager.Instance.ui.boxSupportBtn.setActive(false);
		LevelManager.Instance.UpdatePanel();
	}

	//移動制御
	public void MoveLeft() {
		speedVX = moveSpeed * -1;
		this.transform.localScale = new Vector3(-1, 1, 1);
	}
	public void MoveRight() {
		speedVX = moveSpeed*1;
		this.transform.localScale = new Vector3(1, 1, 1);
	}
	public void Jump() {
		if (isEnemyTouch) {
			attackPrefab.Spawn(LevelManager.Instance.fireParent, attackPoint.position, attackPoint.rotation).launch (this.transform.localScale.x,0);
			chState (states.ATK_AIR, true);
			isEnemyTouch = false;
		}
		// Landing resets the jump count. The count is also forced to 2 when the state changes to
		// JUMP_DOWN, so with jumpMax 2 a fall allows no mid-air jump.
		if (isOnGround) {
			jumpCount = 0;
		}
		if (jumpCount >= jumpMax) {
			return;
		}
		// jumpPressTime is set outside this method; any positive value blocks a new jump.
		if (jumpPressTime > 0){
			return;
		}
		// Vertical speed is zeroed first so a second jump gets the full force even while falling.
		this.rigidbody2D.velocity = new Vector2(this.rigidbody2D.velocity.x, 0);
		this.rigidbody2D.AddForce(Vector3.up * jumpForce * 100 * jumpMultiple);
		jumpCount ++;
		chState(states.JUMP_UP);
	}	
	public void Fly() {
		this.rigidbody2D.velocity = new Vector2(this.rigidbody2D.velocity.x + 250, 50);
		chState (states.FLY);
	}
	/// <summary>
	/// n == 1 pushes right and anything else pushes left. No upward push is given with zero
	/// gravity. Control returns after knockback.x/1000 + 0.1 seconds, so x = 500 gives 0.6 s,
	/// followed by the moveDelay stun.
	/// </summary>
	protected virtual void KnockedBack (Vector2 knocback,float n) {
		isKnockedBack = true;
		this.rigidbody2D.AddForce((n==1?Vector3.right:Vector3.left) * (knocback.x * 100 * this.rigidbody2D.mass));
		this.rigidbody2D.AddForce((this.rigidbody2D.gravityScale==0?Vector3.zero:Vector3.up) * (knocback.y * 100 * this.rigidbody2D.mass));
		Invoke ("KnockedBackCompleted", knocback.x/1000+0.1f);
	}
	protected virtual void KnockedBackCompleted () {
		isKnockedBack = false;
		moveDelayTime = moveDelay;
	}

	/// <summary>
	/// attackDelayTime is set to 1 here to block repeat presses until AttackCompleted sets the real
	/// cooldown.
	/// </summary>
	public void Attack() {
		if (attackDelayTime > 0){
			return;
		}
		if(isDash){
			return;
		}
		attackDelayTime = 1;
		attackSound.Spawn(LevelManager.Instance.soundParent,new Vector3(),this.transform.rotation);
		if (isOnGround) {
			// Random.Range with ints excludes the upper bound, giving 1..100, so ATK1 and ATK2
			// each have a 50% chance.
			chState (Random.Range(1, 101) <= 50 ? states.ATK1 : states.ATK2, true);
		} else {
			chState (states.ATK_AIR, true);
		}
		Invoke ("AttackCompleted", attackAnime);
	}
	public void AttackCompleted() {
        // The projectile spawns after attackAnime so it matches the swing. Cooldown becomes
        // attackDelay + 0.25, for example 0.75 s with the default 0.5.
        Fire f = attackPrefab.Spawn(LevelManager.Instance.fireParent, attackPoint.position, attackPoint.rotation);
		f.setBonus (attackBonus + attackBonusStatus);
		f.setDamageMutiple (attackMultiple);
		f.setCriticalRate (25);
		f.launch (this.transform.localScale.x,0);
		attackDelayTime = attackDelay + 0.25f;
		if (isHyperMode == true) {
			Invoke("AttackHyperMode",0.2f);
		}
	}

	/// <summary>
	/// The extra hyper-mode shot carries no bonus, multiplier or critical settings.
	/// </summary>
	public void AttackHyperMode () {
		attackPrefab.Spawn(LevelManager.Instance.fireParent, attackPoint.position, attackPoint.rotation).launch (this.transform.localScale.x,0);
	}

	/// <summary>
	/// chState DASH swaps the clip-end handler to DashCompleted; the movement part starts dashAnime
	/// seconds later.
	/// </summary>
	public void Dash() {
		isDash = true;
		chState (states.DASH, true);
		Invoke("DashMode", dashAnime);
	}

	/// <summary>
	/// While dashing, the collider becomes a trigger, speed is 2.25 times, and a small hop under
	/// gravity 25 keeps the dash low and short.
	/// </summary>
	public void DashMode () {
		isDash = true;
		this.collider2D.isTrigger = true;
		moveMultiple = 2.25f;
		dashPrefab.Spawn (this.transform, new Vector3(0,0,0), attackPoint.rotation);
		this.rigidbody2D.velocity = new Vector2(this.rigidbody2D.velocity.x, 0);
		this.rigidbody2D.AddForce(Vector3.up * jumpForce * 25);
		this.rigidbody2D.gravityScale = 25;
	}

	/// <summary>
	/// Undoes DashMode and puts back the default clip-end handler; otherwise every later clip end
	/// would run this again.
	/// </summary>
	public void DashCompleted (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		isDash = false;
		this.collider2D.isTrigger = false;
		// Crazy mode and the speed bonus both show effectBonusSpeed and both run at 1.5.
		moveMultiple = effectBonusSpeed.activeSelf ? 1.5f : 1;
		animationWait = false;
		this.rigidbody2D.gravityScale = gravityScale;
		animator.AnimationCompleted = animationCompleted;
	}
	
	/// <summary>
	/// Needs a full SP bar, which is emptied at once. Crazy mode begins after the untiAnime delay.
	/// </summary>
	public void Unti() {
		if (sp < MaxSp) {
			return;
		}
		sp = 0;
		LevelManager.Instance.UpdatePanel ();
		chState (states.SKILL, true);
		Invoke ("UntiCompleted", untiAnime);
	}

	public void UntiCompleted() {
		crazyModeEnable (untiDurationTIme);
	}
	
	//ダメージ制御
	public void Damage (Fire fire) {
		if(isDamageDelay()) {
			return;
		}
		if(isGuard) {
			return;
		}
		if (isDash) {
			return;
		}
		chState (states.DAMAGE);
		fire.calDamage (isCrazyMode ? 100 : def);
		fire.showDamage(gameObject.transform);
		fire.showExplosion(gameObject.transform, false);
		hp -= fire.getDamage();
		LevelManager.Instance.UpdatePanel();
		if (fire.isKnockbackAttack) { KnockedBack(fire.knockbackRange, fire.transform.localScale.x);}
		if (hp > 0) {
			attackDelayTime = attackDelay;
			damageDelayTime = damageDelay;
			moveDelayTime = moveDelay;
		} else {
			Die ();
		}
	}
	
	public void Die() {
		isAlive = false;
		this.rigidbody2D.velocity = new Vector2(0,0);
		speedVX = 0;
		effectBonusAtk.SetActive (false);
		effectBonusJump.SetActive (false);
		effectBonusSpeed.SetActive (false);
		effectGuard.SetActive (false);
		chState (states.DIE, true);
		LevelManager.Instance.PlayerDie();
	}
	
	// 奈落の縁から落ちた場合のメソッド
	public void Fall () {
		if (!isAlive) {return;}
		this.rigidbody2D.gravityScale = 0;
		Die();
	}

	public void Warp () {
		// Moves to a fixed point and keeps the current depth.
		gameObject.transform.position = new Vector3(-500 , 225, gameObject.transform.position.z);
		LevelManager.Instance.PlayerWarp ();
	}

	/// <summary>
	/// A repeat of the current state does nothing. Clips marked with animationWait lock the state
	/// until animationCompleted or DashCompleted clears it, and forced calls break that lock. IDLE,
	/// RUN, JUMP_DOWN and FLY loop freely, so the loop can replace them on the next step.
	/// </summary>
	protected void chState (states newstate, bool forced=false) {
		if(state == newstate) { return; }
		if (forced) { animationWait = false; }
		if (animationWait) { return; }
		states oldstate = state;
		state = newstate;
		switch(state) {
		case states.IDLE:
			animator.Play("idle");
			break;
		case states.RUN:
			animator.Play("run");
			break;
		case states.JUMP_UP:
			animator.Play("jump_up");
			animationWait = true;
			break;
		case states.JUMP_DOWN:
			animator.Play("jump_down");
			// Entering the fall uses up the remaining air jumps; see Jump.
			jumpCount = 2;
			break;
		case states.ATK1:
			animator.Play("atk1");
			animationWait = true;
			break;
		case states.ATK2:
			animator.Play("atk2");
			animationWait = true;
			break;
		case states.ATK_AIR:
			animator.Play("atk_air");
			animationWait = true;
			break;
		case states.SKILL:
			animator.Play("skill");
			animationWait = true;
			break;
		case states.FLY:
			animator.Play("fly");
			break;
		case states.DASH:
			animator.Play("dash");
			animationWait = true;
			animator.AnimationCompleted = DashCompleted;
			break;
		case states.DAMAGE:
			animator.Play("damage");
			animationWait = true;
			break;
		case states.DIE:
			animator.Play("die");
			animationWait = true;
			break;
		default:
			state = oldstate;
			break;
		}
	}
	
	/// <summary>
	/// Contacts are dispatched by tag. Enemy shots are removed even when Damage ignores them
	/// because of guard, dash or invulnerability.
	/// </summary>
	void OnTriggerEnter2D(Collider2D obj) {
		if(!isAlive) { return; }
		if(obj.gameObject.tag == "FireEnemy") {
			Fire fire = obj.gameObject.GetComponent<Fire>();
			Damage(fire);
			fire.remove();
		} else if (obj.gameObject.tag == "Coin") {
			LevelManager.Instance.coin ++;
			LevelManager.Instance.score ++;
			LevelManager.Instance.UpdatePanel();
			obj.Recycle();
        } else if (obj.gameObject.tag == "Flame") {
            restoreSP (obj.gameObject.GetComponent<Flame>().getSp());
			LevelManager.Instance.UpdatePanel();
			obj.Recycle();
        } else if (obj.gameObject.tag == "Plaster") {
            restoreHP (obj.gameObject.GetComponent<Plaster>().getHp());
			LevelManager.Instance.UpdatePanel();
			obj.Recycle();
		} else if (obj.gameObject.tag == "BoxWeapon") {
			// Boxes are not recycled here; the player keeps a reference and they are recycled when
			// replaced.
			setBoxWeapon(obj.gameObject.GetComponent<BoxWeapon>());
			LevelManager.Instance.UpdatePanel();
		} else if (obj.gameObject.tag == "BoxSupport") {
			setBoxSupport(obj.gameObject.GetComponent<BoxSupport>());
			LevelManager.Instance.UpdatePanel();
		} else if (obj.gameObject.tag == "Warp") {
            Warp();
		} else if (obj.gameObject.tag == "NewHighPoint") {
			// The popup shows once the current distance reaches the saved record. A marker met at a
			// smaller distance (in an earlier round) is left in place.
			if (LevelManager.Instance.distance >= Data.HiDistance) {
				LevelManager.Instance.ui.newHigh.showPopup();
				obj.Recycle();
			}
		}
	}

	void OnCollisionEnter2D(Collision2D obj) {
		if(obj.gameObject.tag == "Enemy") {
		}
	}

	void OnCollisionExit2D(Collision2D obj) {
		if(obj.gameObject.tag == "Enemy") {
		}
	}
}
