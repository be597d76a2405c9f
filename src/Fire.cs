/*
 * Base projectile, reused through the pool's Spawn and Recycle. Enabling it plays its animation
 * and spawns its sound. launch sets the direction, horizontal speed and optional upward push.
 * Update holds the horizontal speed and recycles the projectile once duration has passed.
 * calDamage works out the hit value that getDamage, showDamage and showExplosion use. Awake saves
 * the tunable settings and OnDisable restores them, so changes made through the setters last for
 * only one shot.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

	public tk2dSpriteAnimator animator;
	public AudioSource sound;
	/// <summary>
	/// Seconds since the projectile was enabled. OnDisable resets it to 0.
	/// </summary>
	protected float durationTime;
	public float speed;
	public bool isDestroyAttack;
	public bool isPassAttack;
	public bool isIgnoreDef;
	public bool isKnockbackAttack;
	public Vector2 knockbackRange;
	public bool isSlowAttack;
	public bool isCritical;
	public GameObject criticalEffect;
	public GameObject hitEffect;
	public bool hitGround;
	public bool hitGroundEffect;

	public tk2dTextMesh damagePopup;

	[Header("Fire Setting")]
	public int minDamage = 10;
	public int maxDamage = 10;
	public float duration = 0.5f;
	public float slowMultiple = 0.5f;
	public float slowDuration = 1;
	public float criticalMultiple = 1.5f;
	/// <summary>
	/// Compared against a roll of 0 to 99, so it works as a percentage.
	/// </summary>
	public int criticalRate = 1;
	public float damageMultiple = 1;
	
	private int bonusDamage;
	private int damage;
	private float speedVX;
	
	//a backup default variable
	private float _speed;
	private bool _isCritical;
	private int _criticalRate;
	private float _criticalMultiple;
	private float _damageMultiple;
	
	protected virtual void Awake() {
		// These backups hold the inspector values from the moment the instance is created.
		// OnDisable copies them back, undoing any setter calls.
		_speed= speed;
		_isCritical = isCritical;
		_criticalRate = criticalRate;
		_criticalMultiple = criticalMultiple;
		_damageMultiple = damageMultiple;
	}
	
	protected virtual void Start() {
		
	}
	
	protected virtual void OnEnable() {
		playAnimation();
		playSound();
	}
	
	protected virtual void OnDisable() {
		// Clears per-shot state, including a crit flag set by calDamage, so a recycled projectile
		// starts fresh.
		durationTime = 0;
		damage = 0;
		bonusDamage = 0;
		speed = _speed;
		isCritical = _isCritical;
		criticalRate = _criticalRate;
		criticalMultiple = _criticalMultiple;
		damageMultiple = _damageMultiple;
	}
	
	protected virtual void Update() {
		// Only x is forced each frame. y stays under physics, so the push from launch and gravity
		// still act.
		rigidbody2D.velocity = new Vector2(speedVX, rigidbody2D.velocity.y);
		durationTime += Time.deltaTime;
		if (durationTime >= duration) {
			gameObject.Recycle();
		}
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D obj) {
		// Touching ground removes the shot only when hitGround is set. The explosion passes
		// noCritical, so it always uses hitEffect.
		if (obj.gameObject.layer == LayerMask.NameToLayer("Ground")
		    && hitGround == true) {
			if (hitGroundEffect == true) {
				showExplosion(gameObject.transform, true);
			}
			gameObject.Recycle();
		}
	}
	
	//===============================
	public virtual void playAnimation() {
		if (animator != null) {
			animator.StopAndResetFrame();
			animator.Play();
		}
	}
	
	public virtual void playSound() {
		if (sound != null) {
			sound.Spawn(LevelManager.Instance.soundParent, transform.position, transform.rotation);
		}
	}
	
	//===============================
	public virtual void launch(float n, float y = 0) {
		// n is the direction, either 1 or -1 from the player's scale. speed is read here, so
		// setSpeed must be called before launch to change this shot. The x scale flip mirrors the
		// sprite, and y is a one-time upward force.
		speedVX = speed * n;
		transform.localScale = new Vector3(n, 1, 1);
		rigidbody2D.AddForce(Vector3.up * y);
	}
	
	public virtual void setBonus(int bonus) {
		bonusDamage = bonus;
	}
	
	public virtual void setCriticalRate(int rate) {
		criticalRate = rate;
	}
	
	public virtual void setCriticalMutiple(int x) {
		// The parameter is an int, so this setter can't give a fractional multiplier such as the
		// default 1.5.
		criticalMultiple = x;
	}
	
	public virtual void setDamageMutiple(int x) {
		damageMultiple = x;
	}
	
	public virtual void setSpeed(float s) {
		speed = s;
	}
	
	public virtual int getDamage() {
		return damage;
	}
	
	public virtual void calDamage(int def = 0) {
		// The roll is multiplied and rounded, then the flat bonus is added, so the bonus escapes
		// damageMultiple but not the crit multiplier. Example: a roll of 10, multiplier 1, bonus 4
		// gives 14. A crit at 1.5 then gives 21.
		damage = Random.Range(minDamage, maxDamage + 1);
		damage = Mathf.RoundToInt(damage * damageMultiple);
		damage = damage + bonusDamage;
		
		// The roll covers 0..99, so a rate of 0 never crits and 100 always does. A shot already
		// flagged critical always takes the multiplier, and the flag stays set for showExplosion.
		if (Random.Range(0, 100) < criticalRate ||
			isCritical == true) {
			damage = Mathf.RoundToInt(damage * criticalMultiple);
			isCritical = true;
		}
		
		// Defence applies only to non-critical hits that don't ignore it. Example: 14 damage
		// against def 20 gives -6, which is raised to 1. Crits and defence-ignoring hits skip this
		// floor.
		if (isIgnoreDef == false &&
			isCritical == false) {
			damage = damage - def;
			if (damage <= 0) {
				damage = 1;
			}
		}
	}
	
	public virtual void showDamage(Transform dmgPoint) {
		if (GameManager.Instance.showDamagePopup == false) {
			return;
		}
		
		var popup = damagePopup.Spawn(LevelManager.Instance.effectParent, dmgPoint.position, dmgPoint.rotation);
		// Adding string.Empty turns the int into text.
		popup.text = damage + string.Empty;
	}
	
	public virtual void showExplosion(Transform expPoint, bool noCritical = false) {
		// A critical hit shows criticalEffect and vibrates unless noCritical is passed. Every
		// other hit shows hitEffect.
		if (isCritical == true && noCritical == false) {
			criticalEffect.Spawn(LevelManager.Instance.effectParent, expPoint.position, expPoint.rotation);
			GameManager.Instance.Vibrate();
		} else {
			hitEffect.Spawn(LevelManager.Instance.effectParent, expPoint.position, expPoint.rotation);
		}
	}
	
	public virtual void remove() {
		// Pass attacks stay alive after a hit, until their duration runs out or they hit ground.
		if (isPassAttack == false) {
			gameObject.Recycle();
		}
	}
	
}
