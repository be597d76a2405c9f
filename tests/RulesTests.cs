/*
 * Exercises gameplay rules end to end against a loaded level: player damage and restores, the
 * support and weapon boxes, experience and levelling, enemy damage and pooling, animation state
 * locks, and the new-high marker. Each test starts with Game.Level() and then reaches private
 * state through Game.Get, Game.Set and Game.Call. Time moves forward only through Game.Run("wait
 * ..."), so the asserts depend on when each step runs. Shots spawn far off screen at y 5000 and
 * are then passed by hand to Damage.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
	static PlayerManager Player => PlayerManager.Instance;
	static LevelRun Level => Game.LevelRun;

	/// <summary>
	/// Builds a shot from the lambo enemy's attackPrefab. Min and max damage are set equal and the
	/// critical rate is set below zero, so each hit is expected to deal exactly the given damage.
	/// </summary>
	static Fire EnemyShot(int damage)
	{
		var f = Game.Get<Fire>(Level.lambo.GetComponent<Lambo>(), "attackPrefab").Spawn(Level.fireParent, new Vector3(0, 5000), Quaternion.identity);
		f.minDamage = f.maxDamage = damage;
		f.setCriticalRate(-1);
		return f;
	}

	[Fact]
	public void PlayerDamageSkipsDelayGuardAndDashAndCrazyModeUsesDefHundred()
	{
		Game.Level();
		// An 11-damage shot is expected to cost 10 hp, which the assert writes as 105 - 10.
		Player.Damage(EnemyShot(11));
		Assert.Equal(105 - 10, Player.hp);
		// A second hit right after the first is expected to change nothing, because the damage
		// delay is still running.
		Player.Damage(EnemyShot(11));
		Assert.Equal(95, Player.hp);
		// This wait lets the delay pass, so the guard and dash hits below are the only reasons the
		// hp stays at 95.
		Game.Run("wait 0.12");
		Player.guardEnable(1);
		Player.Damage(EnemyShot(11));
		Player.guardDisable();
		Player.isDash = true;
		Player.Damage(EnemyShot(11));
		Player.isDash = false;
		Assert.Equal(95, Player.hp);
		Player.isCrazyMode = true;
		// In crazy mode a 50-damage shot is expected to cost only 1 hp.
		Player.Damage(EnemyShot(50));
		Assert.Equal(94, Player.hp);
		Player.sp = 10;
		// SP restores are expected to do nothing while crazy mode is on.
		Player.restoreSP(5);
		Assert.Equal(10, Player.sp);
		Player.isCrazyMode = false;
		// Restoring more than is missing is expected to stop at the maximum.
		Player.restoreSP(100);
		Assert.Equal(Player.MaxSp, Player.sp);
		Player.restoreHP(100);
		Assert.Equal(Player.MaxHp, Player.hp);
	}

	[Fact]
	public void BoxesAreRefusedWithoutEnoughSpOrInCrazyMode()
	{
		Game.Level();
		// Using either box before any box is set is expected to pass without error.
		Player.UseWeaponBox();
		Player.UseSupportBox();
		var weapon = (BoxWeapon)Game.Spawn(Level.boxSkyPrefab, new Vector3(5000, 0));
		var support = (BoxSupport)Game.Spawn(Level.boxGuardPrefab, new Vector3(5000, 0));
		Player.setBoxWeapon(weapon);
		Player.setBoxSupport(support);
		Player.sp = 9;
		Player.UseWeaponBox();
		Player.UseSupportBox();
		// The wait lets the lock button appear after the refusal at sp 9.
		Game.Run("wait 0.02");
		Assert.Equal((weapon, support, true), (Player.boxWeapon, Player.boxSupport, Game.Find("BoxWeaponBtnLock") != null));
		Player.sp = 50;
		Player.isCrazyMode = true;
		Player.UseWeaponBox();
		Player.UseSupportBox();
		Assert.Equal((weapon, support, 50f), (Player.boxWeapon, Player.boxSupport, Player.sp));
		var other = (BoxWeapon)Game.Spawn(Level.boxRainPrefab, new Vector3(5000, 0));
		// Setting a new weapon box is expected to deactivate the one it replaces.
		Player.setBoxWeapon(other);
		Assert.False(weapon.gameObject.activeSelf);
	}

	[Fact]
	public void ExpRaisesAtMostOneLevelAndDropsTheExcess()
	{
		Game.Level();
		// Experience is also expected to add the same amount to the level score.
		Player.receiveExp(40);
		Assert.Equal((1, 40, 40), (Player.level, Player.exp, Level.score));
		// 40 + 250 passes the first threshold, but the test expects only one level gained, exp
		// reset to 0, and the new level and one point saved to Data.
		Player.receiveExp(250);
		Assert.Equal((2, 0, 200), (Player.level, Player.exp, Player.nextLevelExp));
		Assert.Equal((2, 1), (Data.PlayerLevel, Data.PlayerPoint));
	}

	[Fact]
	public void EnemyDamageDelayKnockbackSlowsHealthBarDeathExpAndCleanRecycling()
	{
		Game.Level();
		GameManager.Instance.showEnemyHealth = true;
		var enemy = Game.Spawn(Level.lambo, new Vector3(1300, 100)).GetComponent<EnemyManager>();
		Game.Run("wait 0.5");
		var shot = Player.attackPrefab.Spawn(Level.fireParent, new Vector3(0, 5000), Quaternion.identity);
		shot.minDamage = shot.maxDamage = 11;
		shot.setCriticalRate(-1);
		shot.isKnockbackAttack = true;
		shot.knockbackRange = new Vector2(100, 0);
		shot.isSlowAttack = true;
		enemy.Damage(shot);
		enemy.Damage(shot);
		// Two 11-damage hits inside the delay leave 30. The health bar then reads 30 of 40 across
		// a full width of 60, so 45.
		Assert.Equal(30, Game.Get<float>(enemy, "hp"));
		Assert.Equal(30f / 40 * 60, Game.Width("LamboHealth"));
		Assert.True(enemy.isKnockedBack);
		Assert.Equal(0.5f, Game.Get<float>(enemy, "speedMultiple"));
		// A second slow is requested while the first is still active. After 1.1 s the enemy is
		// still slowed, and it runs at full speed again only after a further second.
		Game.Call(enemy, "Slow", 0.5f, 2f);
		Game.Run("wait 1.1");
		Assert.Equal(0.5f, Game.Get<float>(enemy, "speedMultiple"));
		Assert.False(enemy.isKnockedBack);
		Game.Run("wait 1");
		Assert.Equal(1f, Game.Get<float>(enemy, "speedMultiple"));
		// Out of sight the enemy's timers freeze, so its damage delay is still running.
		enemy.Damage(shot);
		Assert.Equal(30, Game.Get<float>(enemy, "hp"));
		// Clearing the delay lets the 100-damage hit land and kill the enemy.
		Game.Set(enemy, "damageDelayTime", 0f);
		shot.minDamage = shot.maxDamage = 100;
		enemy.Damage(shot);
		Assert.Equal(10, Player.exp);
		Assert.False(enemy.collider2D.enabled);
		Assert.Null(Game.Find("HealthBar"));
		// The killing hit knocked it back: spawned again from its pool, it moves.
		Game.Run("wait 0.6");
		// Assert.Same shows the dead enemy comes back as the same pooled instance.
		Assert.Same(enemy, Game.Spawn(Level.lambo, new Vector3(600, 100)).GetComponent<EnemyManager>());
		Game.Run("wait 1");
		Assert.True(enemy.transform.position.x < 590);
		// A Lalmirch killed mid-slide goes back to its pool not sliding.
		var lalmirch = Game.Spawn(Level.lalmirch, new Vector3(300, 0)).GetComponent<Lalmirch>();
		// AttackCompleted followed by a short wait is expected to leave the Lalmirch mid-slide
		// when Die is called.
		lalmirch.AttackCompleted();
		Game.Run("wait 0.1");
		lalmirch.Die();
		Game.Run("wait 0.6");
		Assert.Equal((false, false, false, 1f), (lalmirch.gameObject.activeSelf, lalmirch.isSlide, lalmirch.collider2D.isTrigger, lalmirch.rigidbody2D.gravityScale));
	}

	[Fact]
	public void ActionStatesLockOutOtherStatesUntilTheirClipEndsOrAForcedChange()
	{
		Game.Level();
		var enemy = Game.Spawn(Level.lambo, new Vector3(1300, 100)).GetComponent<EnemyManager>();
		Game.Run("wait 0.1");
		// The state is read as an object and turned into a string, so it can be compared with
		// names such as "ATK".
		object State() => Game.Get<object>(enemy, "state").ToString();
		enemy.Attack();
		// A move during the attack clip is expected not to replace ATK. Only after the 0.42 s wait
		// does Move switch the state to RUN.
		Game.Call(enemy, "Move", 1f, 1f);
		Assert.Equal("ATK", State());
		Game.Run("wait 0.42");
		Game.Call(enemy, "Move", 1f, 1f);
		Assert.Equal("RUN", State());
		enemy.Attack();
		// Die is expected to override an attack that has just started.
		enemy.Die();
		Assert.Equal("DIE", State());

		Player.Attack();
		Assert.Contains(Game.Get<PlayerManager.states>(Player, "state"), new[] { PlayerManager.states.ATK1, PlayerManager.states.ATK2 });
		Game.Run("wait 0.1");
		Assert.NotEqual(PlayerManager.states.RUN, Game.Get<PlayerManager.states>(Player, "state"));
		Game.Run("wait 0.3");
		Assert.Equal(PlayerManager.states.RUN, Game.Get<PlayerManager.states>(Player, "state"));
	}

	[Fact]
	public void NewHighMarkerWrapsIntoTheRoundAndShowsThePopupAtTheStoredBest()
	{
		Game.Level();
		// Each pair is a stored best and the marker x the test expects for it.
		foreach (var (best, x) in new[] { (500, 50100f), (1000, 100100f), (1234, 23500f) })
		{
			Data.HiDistance = best;
			Assert.Equal(x, Level.getNewHighPoint().x);
		}
		// Met at the stored best itself, the marker shows the popup and goes back to its pool.
		Data.HiDistance = 30;
		// The player is placed so that the level distance reads exactly the stored best of 30.
		Player.transform.position = new Vector3(3070, 300);
		var mark = Level.newhightPoint.Spawn(Level.transform, Level.getNewHighPoint(), Quaternion.identity);
		Game.Run("wait 0.04");
		Assert.Equal(30, Level.distance);
		Assert.NotNull(Game.Find("NewHighPopup"));
		Assert.False(mark.activeSelf);
	}
}
