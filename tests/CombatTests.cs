/*
 * Exercises combat inside a loaded level: each enemy kind's chase, attacks and return to its pool,
 * player shot damage, the damage formula of a spawned shot, shot lifetimes and collisions, and the
 * weapon and support boxes. Most tests start from Immortal or Game.Level, so the player survives
 * and stands still. They then advance time with Engine.Step or the runner's wait command. Results
 * are read from Engine.Active, from pool counts and from private fields through Game.Get.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	static PlayerManager Player => PlayerManager.Instance;
	/// <summary>
	/// The level manager cast to LevelRun; the tests spawn from its public prefab fields.
	/// </summary>
	static LevelRun Level => Game.LevelRun;

	/// <summary>Runs the frames and counts the shots of that name that appear.</summary>
	static int Shots(string name, float seconds)
	{
		int count = 0;
		var last = new HashSet<GameObject>();
		// Each step is treated as 0.02 seconds, so two seconds runs about 100 steps.
		for (int i = 0; i < seconds / 0.02f; i++)
		{
			Engine.Step();
			var now = Game.All(name).ToHashSet();
			// An object counts when it is in this step's set but was not in the last one. A shot
			// that stays alive over many steps counts once, but a pooled object that vanishes and
			// is reused later counts again.
			count += now.Count(o => !last.Contains(o));
			last = now;
		}
		return count;
	}

	/// <summary>
	/// Loads a fresh level and raises MaxHp and hp to a million, so enemy fire in the long loops
	/// cannot end the run.
	/// </summary>
	static PlayerManager Immortal()
	{
		var p = Game.Level();
		p.MaxHp = p.hp = 1e6f;
		return p;
	}

	[Fact]
	public void EachEnemyKindChasesAttacksUsesSkillsAndDiesBackToItsPool()
	{
		foreach (var name in new[] { "Lambo", "Viper", "Reborn", "Colonello", "Lalmirch", "Xanxus" })
		{
			// Each kind gets a freshly loaded level, so the pool counts checked at the end start
			// from zero.
			Immortal();
			// The prefab field is found by lower-casing the kind, e.g. Lambo reads LevelRun's
			// lambo field.
			var prefab = (GameObject)typeof(LevelRun).GetField(name.ToLower()).GetValue(Level);
			var enemy = Game.Spawn(prefab, new Vector3(600, 100)).GetComponent<EnemyManager>();
			Game.Run("wait 1");
			// Lalmirch and Xanxus skip this check; every other kind must have moved more than 10
			// units left of its spawn x of 600 within one second.
			if (name != "Lalmirch" && name != "Xanxus") Assert.True(enemy.transform.position.x < 590, name + " chases");
			// Pulled close to the player so its attacks fire during the 450 steps.
			enemy.transform.position = new Vector3(300, 100);
			var fired = new HashSet<string>();
			bool escaped = false;
			for (int i = 0; i < 450; i++)
			{
				Engine.Step();
				fired.UnionWith(Engine.Active.Where(o => o.tag == "FireEnemy").Select(o => o.name));
				// isEscape is collected with an OR over every step, because it may be true only
				// for a moment.
				escaped |= enemy.isEscape;
			}
			Assert.True(fired.Count > 0, name + " attacks");
			if (name == "Lambo") Assert.True(escaped && fired.Overlaps(new[] { "LamboBazooka", "LamboArc", "LamboMissile" }), "Lambo's skills");
			// The enemy may already be dead and pooled; Die is called only while it is still
			// active.
			if (enemy.gameObject.activeSelf) enemy.Die();
			// After 0.6 s the enemy must be back in its pool, with none spawned and one pooled,
			// and the engine must have logged no errors.
			Game.Run("wait 0.6");
			Assert.Equal((0, 1, 0), (prefab.CountSpawned(), prefab.CountPooled(), Engine.errors));
		}
	}

	[Fact]
	public void PlayerShotDamagesAnEnemyWithPopupAndHitEffectAndIsUsedUp()
	{
		Immortal();
		var enemy = Game.Spawn(Level.lambo, new Vector3(300, 100)).GetComponent<EnemyManager>();
		Game.Run("wait 0.5");
		Game.Run("key L", "wait 0.5");
		float hp = Game.Get<float>(enemy, "hp");
		// Lambo starts at 40 hp here, so any hit leaves less.
		Assert.True(hp < 40);
		// The popup shows the damage dealt, e.g. 40 - 22 = 18 shows "18".
		Assert.Equal((40 - hp) + "", Game.Text("DamagePopup"));
		Assert.NotNull(Game.Find("HitExp"));
		Assert.Null(Game.Find("PlayerShot"));
	}

	[Fact]
	public void CalDamageAppliesRollMultiplierBonusCriticalAndDef()
	{
		Game.Level();
		// Spawned high at y 5000, so nothing touches the shot while its numbers are tested.
		var fire = Player.attackPrefab.Spawn(Level.fireParent, new Vector3(0, 5000), Quaternion.identity);
		fire.setCriticalRate(-1);
		fire.setBonus(6);
		fire.calDamage(0);
		// With a bonus of 6 and the default roll range, the result must fall in 16..21.
		Assert.InRange(fire.getDamage(), 16, 21);
		fire.minDamage = fire.maxDamage = 10;
		fire.setDamageMutiple(2);
		fire.calDamage(5);
		// Roll fixed at 10, doubled, plus bonus 6, minus def 5, gives 21.
		Assert.Equal(10 * 2 + 6 - 5, fire.getDamage());
		fire.calDamage(100);
		// A def of 100 exceeds the damage, and the result floors at 1.
		Assert.Equal(1, fire.getDamage());
		fire.isIgnoreDef = true;
		fire.calDamage(100);
		// Ignoring def leaves 10 * 2 + 6 = 26.
		Assert.Equal(26, fire.getDamage());
		fire.isIgnoreDef = false;
		fire.isCritical = true;
		fire.calDamage(100);
		// A critical hit multiplies by 1.5 and rounds: 26 * 1.5 = 39.
		Assert.Equal(Mathf.RoundToInt(26 * 1.5f), fire.getDamage());
		fire.Recycle();
		// Recycling resets the critical flag, the multiplier and the critical rate before the next
		// reuse.
		Assert.Equal((false, 1f, 1), (fire.isCritical, fire.damageMultiple, fire.criticalRate));
	}

	[Fact]
	public void ShotsExpireHitGroundPassThroughCancelAndMeetGuards()
	{
		Game.Level();
		var shot = Player.attackPrefab.Spawn(Level.fireParent, new Vector3(0, 3000), Quaternion.identity);
		// A player shot must still live at 0.5 s and be gone by 0.62 s.
		Game.Run("wait 0.5");
		Assert.True(shot.gameObject.activeSelf);
		Game.Run("wait 0.12");
		Assert.False(shot.gameObject.activeSelf);

		// firePrefab is private on BoxWeapon. The rain shot, placed low at y 100, hits the ground
		// within 0.3 s and leaves a HitExp.
		var rain = Game.Get<Fire>(Level.boxRainPrefab.GetComponent<BoxWeapon>(), "firePrefab").Spawn(Level.fireParent, new Vector3(-800, 100), Quaternion.identity);
		Game.Run("wait 0.3");
		Assert.False(rain.gameObject.activeSelf);
		Assert.NotNull(Game.Find("HitExp"));

		var enemy = Game.Spawn(Level.lambo, new Vector3(300, 100)).GetComponent<EnemyManager>();
		var pass = Game.Get<Fire>(Level.boxSkyPrefab.GetComponent<BoxWeapon>(), "firePrefab").Spawn(Level.fireParent, new Vector3(300, 60), Quaternion.identity);
		Game.Run("wait 0.04");
		// The sky box shot passes through: it stays active after hurting the enemy.
		Assert.True(pass.gameObject.activeSelf);
		Assert.True(Game.Get<float>(enemy, "hp") < 40);

		var enemyShot = Game.Get<Fire>(enemy, "attackPrefab");
		var a = enemyShot.Spawn(Level.fireParent, new Vector3(-300, 2000), Quaternion.identity);
		Player.attackPrefab.Spawn(Level.fireParent, new Vector3(-300, 2000), Quaternion.identity);
		var b = enemyShot.Spawn(Level.fireParent, new Vector3(-600, 2000), Quaternion.identity);
		Game.Get<Fire>(Level.boxSkyPrefab.GetComponent<BoxWeapon>(), "firePrefab").Spawn(Level.fireParent, new Vector3(-600, 2000), Quaternion.identity);
		Game.Run("wait 0.04");
		// Enemy shot a meets a player shot at the same point, and both cancel. Enemy shot b meets
		// a sky box shot and survives.
		Assert.Equal((false, true), (a.gameObject.activeSelf, b.gameObject.activeSelf));

		// While guarding, an enemy shot at the player does no damage, is used up and leaves a
		// HitExp.
		Player.guardEnable(5);
		float hp = Player.hp;
		var c = enemyShot.Spawn(Level.fireParent, Player.transform.position, Quaternion.identity);
		Game.Run("wait 0.04");
		Assert.Equal(hp, Player.hp);
		Assert.False(c.gameObject.activeSelf);
		Assert.NotNull(Game.Find("HitExp"));
	}

	[Fact]
	public void WeaponBoxesFireTheirVolleysAndSupportBoxesGiveTheirEffects()
	{
		// Each tuple gives a box field on LevelManager, the name of its shots and how many must
		// appear within two seconds.
		foreach (var (box, shot, count) in new[] { ("boxSkyPrefab", "BoxShot", 1), ("boxRainPrefab", "RainShot", 8), ("boxThunderPrefab", "ThunderShot", 5), ("boxStromLavaPrefab", "LavaShot", 5), ("boxCloudRollPrefab", "CloudShot", 6) })
		{
			Immortal();
			var prefab = (Item)typeof(LevelManager).GetField(box).GetValue(Level);
			var weapon = (BoxWeapon)Game.Spawn(prefab, new Vector3(5000, 0));
			Player.setBoxWeapon(weapon);
			// sp is set to exactly the box's cost.
			Player.sp = weapon.boxSp;
			Player.UseWeaponBox();
			Assert.Equal(count, Shots(shot, 2));
			// A used weapon box is deactivated.
			Assert.False(weapon.gameObject.activeSelf);
		}
		Immortal();
		// Equips a support box, fills sp, uses it and waits long enough for its effect to begin.
		void Use(string box)
		{
			Player.setBoxSupport((BoxSupport)Game.Spawn((Item)typeof(LevelManager).GetField(box).GetValue(Level), new Vector3(5000, 0)));
			Player.sp = Player.MaxSp;
			Player.UseSupportBox();
			Game.Run("wait 0.12");
		}
		Player.hp = 10;
		Use("boxSunPrefab");
		// The sun box restores 50 hp, taking 10 to 60.
		Assert.Equal(60, Player.hp);
		Assert.NotNull(Game.Find("RestoreFx"));
		Use("boxGuardPrefab");
		Use("boxBonusAtkPrefab");
		Use("boxBonusJumpPrefab");
		Use("boxBonusSpeedPrefab");
		Assert.Equal((true, 10, 1.4f, 1.5f), (Player.isGuard, Player.attackBonus, Player.jumpMultiple, Player.moveMultiple));
		Game.Run("wait 5");
		// Guard, attack bonus, jump and speed boosts have all returned to their defaults five
		// seconds later.
		Assert.Equal((false, 0, 1f, 1f), (Player.isGuard, Player.attackBonus, Player.jumpMultiple, Player.moveMultiple));
		Use("boxSkyDashPrefab");
		Assert.True(Player.isDash);
		Game.Run("wait 1");
		Use("boxSkyXPrefab");
		Assert.True(Player.isHyperMode);
		// Hyper mode swaps the private animator's library.
		Assert.Same(Player.animeHyperMode, Game.Get<tk2dSpriteAnimator>(Player, "animator").Library);
		Game.Run("wait 12.1");
		// Hyper mode has ended by 12.1 s.
		Assert.False(Player.isHyperMode);
	}
}
