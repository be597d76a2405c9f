/*
 * Covers the level loop. It tests start, pause and debug keys, the spawning of floors, enemies,
 * items, clouds, the boss and the markers, and the warp at the end of a run. It also tests
 * movement and jumps, crazy and hyper modes, boxes, dash, pickups, start bonuses from the save,
 * exp and level-up, damage, death with its results, and the ways back out. Each test begins with
 * Game.Load or Game.Level. It then uses the runner's key, hold and wait commands, and moves the
 * player or sets level fields directly to reach far states quickly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static PlayerManager Player => PlayerManager.Instance;
	static LevelRun Level => Game.LevelRun;

	[Fact]
	public void EscapeStartsPausesAndResumesWhilePAndODebug()
	{
		Game.Load("LevelLoad");
		// After loading, the level waits in its ready state with movement off until Escape.
		Assert.True(Level.isLevelReady());
		Assert.False(Player.moveEnable);
		Game.Run("key Escape");
		Assert.True(Level.isLevelPlay());
		Assert.True(Player.moveEnable);
		Assert.True(Game.Shown("MainUI") && !Game.Shown("StartUI"));
		Game.Run("key Escape");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Game.Shown("PauseDialog"));
		var at = Player.transform.position;
		Game.Run("wait 0.5");
		// A second Escape pauses: time scale is 0 and the player stays put through the wait.
		Assert.Equal(at, Player.transform.position);
		Game.Run("key Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Game.Find("PauseDialog"));
		// P prints the player's level and exp with each pool's counts and also pauses.
		var log = Game.Out("key P");
		Assert.Contains("[Debug :: Player Lv:1 - Exp: 0/100", log);
		Assert.Contains("Lambo > Pool : 0 / Spawn : ", log);
		Assert.Equal(0, Time.timeScale);
		Game.Run("key P");
		Assert.Equal(1, Time.timeScale);
		Game.Run("key O");
		// O turns player movement off.
		Assert.False(Player.moveEnable);
	}

	[Fact]
	public void RunSpawnsFloorsEnemiesItemsCloudsTheBossTheMarkerAndTheWarp()
	{
		Game.Load("LevelLoad", () => Data.HiDistance = 300);
		// With a saved best distance of 300, the marker sits at x 30100.
		Assert.Equal(30100, Engine.Active.Single(o => o.tag == "NewHighPoint").transform.position.x);
		Game.Run("key Escape", "wait 1.2");
		var floor = Engine.Active.Single(o => o.GetComponent<Floor>() != null);
		Assert.Equal(1600, floor.transform.position.x);
		// One floor exists at x 1600, and the gap from its right edge to the next creation point
		// is one of the floorSpace values.
		Assert.Contains(Level.floorCreateX - 1600 - floor.GetComponent<BoxCollider2D>().size.x, Level.floorSpace);
		Assert.Contains(Engine.Active, o => o.tag == "Enemy" && o.transform.position.x > 1600);
		Assert.Contains(Engine.Active, o => o.GetComponent<Item>() != null && o.transform.position.x > 1600);
		Assert.True(Engine.Active.Count(o => o.GetComponent<Cloud>() != null) >= 4);

		Player.transform.position = new Vector3(60000, 300);
		Level.floorCreateX = 60400;
		// Jumping far ahead with the creation point just beyond spawns the boss once.
		Game.Run("wait 0.02");
		Assert.Equal(1, Level.xanxus.CountSpawned());
		Engine.Active.Single(o => o.name == "Xanxus").Recycle();
		Level.floorCheckX = 0;
		Game.Run("wait 0.02");
		// After the boss is recycled and floor checks rerun from 0, it does not spawn again.
		Assert.Equal(0, Level.xanxus.CountSpawned());

		Player.transform.position = new Vector3(99990, 300);
		Game.Run("wait 0.04");
		// Near x 100000 the run warps. The player moves back to about -500, the round count
		// becomes 1, the boss flag clears and floor creation restarts at 1600.
		Assert.InRange(Player.transform.position.x, -520, -480);
		Assert.Equal((1, false, 1600f), (Level.distanceRound, Level.bossSpawn, Level.floorCreateX));
		Assert.NotNull(Game.Find("WarpEffect"));
		Assert.InRange(Level.distance, 994, 996);
	}

	[Fact]
	public void PlayerMovesJumpsDoubleJumpsAndAttacks()
	{
		Game.Level();
		Player.moveEnable = true;
		Game.Run("hold Z 0.1");
		// Z moves left and flips the scale to -1; X moves right and flips it back.
		Assert.Equal((-1f, true), (Player.transform.localScale.x, Player.rigidbody2D.velocity.x < 0));
		Game.Run("hold X 0.1");
		Assert.Equal((1f, true), (Player.transform.localScale.x, Player.rigidbody2D.velocity.x > 0));
		Player.moveEnable = false;
		float ground = Player.transform.position.y;
		Game.Run("key Space", "wait 0.1");
		// Space rises more than 50 units within 0.1 s.
		Assert.True(Player.transform.position.y > ground + 50);
		Game.Run("key Space");
		// A second Space in the air gives the double jump, with upward velocity above 900.
		Assert.True(Player.rigidbody2D.velocity.y > 900);
		Game.Run("wait 1.5");
		// The player lands back within 1 unit of the ground after 1.5 s.
		Assert.Equal(ground, Player.transform.position.y, 1);
		Assert.True(Player.isOnGround);
		Game.Run("key L", "wait 0.1");
		var shot = Game.Find("PlayerShot");
		// L fires a shot ahead of the player at 900 units per second; it is gone 0.6 s later.
		Assert.True(shot.transform.position.x > Player.transform.position.x && shot.GetComponent<Rigidbody2D>().velocity.x == 900);
		Game.Run("wait 0.6");
		Assert.Null(Game.Find("PlayerShot"));
		Player.transform.localScale = new Vector3(-1, 1, 1);
		Game.Run("wait 0.5", "key L", "wait 0.2");
		shot = Game.Find("PlayerShot");
		// Facing left, the shot spawns behind the player's x and travels left.
		Assert.True(shot.transform.position.x < Player.transform.position.x - 50 && shot.GetComponent<Rigidbody2D>().velocity.x < 0);
		var lambo = Game.Spawn(Level.lambo, Player.transform.position + new Vector3(-40, 0)).GetComponent<Lambo>();
		Game.Run("wait 0.04", "key A");
		// A hits an enemy standing 40 units away.
		Assert.True(Game.Get<float>(lambo, "hp") < 40);
	}

	[Fact]
	public void UntiCrazyModeBoxesHyperFlightAndDash()
	{
		Game.Level();
		Player.sp = Player.MaxSp;
		Player.hyperModeEnable(0.5f);
		Game.Run("key Q", "wait 0.6");
		// Q at full sp drains sp, enters crazy mode, shows the time bar and swaps the animator
		// library.
		Assert.Equal((true, true, true), (Player.sp < 0.1f, Player.isCrazyMode, Game.Find("Timebar") != null));
		Assert.Same(Player.animeCrazyMode, Get<tk2dSpriteAnimator>(Player, "animator").Library);
		Player.crazyModeDisable();

		Player.setBoxWeapon(Game.Spawn(Level.boxSkyPrefab, new Vector3(5000, 0)).GetComponent<BoxWeapon>());
		Player.setBoxSupport(Game.Spawn(Level.boxGuardPrefab, new Vector3(5000, 0)).GetComponent<BoxSupport>());
		Player.sp = 25;
		Game.Run("key K", "key S", "wait 0.2");
		// Using both boxes takes sp from 25 to 5, empties the weapon slot and turns guard on.
		Assert.Equal(5, Player.sp, 0);
		Assert.Null(Player.boxWeapon);
		Assert.True(Player.isGuard);
		Assert.NotNull(Game.Find("BoxShot"));

		Player.hyperModeEnable(5);
		Game.Run("hold Space 0.4");
		Assert.Equal(PlayerManager.states.FLY, Get<PlayerManager.states>(Player, "state"));
		// Holding Space in hyper mode enters the FLY state with x velocity 250.
		Assert.Equal(250, Player.rigidbody2D.velocity.x);
		Game.Run("wait 1.5");

		Player.Dash();
		Game.Run("wait 0.12");
		// A dash sets moveMultiple to 2.25, makes the collider a trigger and raises gravity to 25.
		Assert.Equal((true, 2.25f, true, 25f), (Player.isDash, Player.moveMultiple, Player.collider2D.isTrigger, Player.rigidbody2D.gravityScale));
		Assert.NotNull(Game.Find("DashFire"));
		Game.Run("wait 0.4");
		// Within 0.52 s the dash ends and every dash value is restored.
		Assert.Equal((false, 1f, false, 1f), (Player.isDash, Player.moveMultiple, Player.collider2D.isTrigger, Player.rigidbody2D.gravityScale));
		Player.bonusSpeedEnable(5);
		Player.Dash();
		Game.Run("wait 0.6");
		// A dash during a speed bonus ends at the bonus multiplier of 1.5, not 1.
		Assert.Equal(1.5f, Player.moveMultiple);
	}

	[Fact]
	public void PickupsCountCoinsOnceAndGiveSpHpBoxesAndTheNewHighPopup()
	{
		Game.Level(() => Data.HiDistance = 10);
		var at = Player.transform.position;
		Game.Spawn(Level.coinPrefab, at);
		Game.Run("wait 0.04");
		Assert.Equal((1, 1, "x1"), (Level.coin, Level.score, Game.Text("CoinText")));
		// A coin adds 1 coin and 1 score and is recycled, so none stays spawned even after the
		// extra wait.
		Assert.Equal(0, Level.coinPrefab.gameObject.CountSpawned());
		Player.sp = 0;
		Player.hp = 50;
		Game.Spawn(Level.flamePrefab, at);
		Game.Spawn(Level.plasterPrefab, at);
		Game.Run("wait 0.02");
		// A flame gives about 5 sp, and a plaster heals 20, taking 50 to 70.
		Assert.InRange(Player.sp, 5, 5.1);
		Assert.Equal(70, Player.hp);
		var box = Game.Spawn(Level.boxRainPrefab, at);
		var support = Game.Spawn(Level.boxSunPrefab, at);
		Game.Run("wait 0.02");
		Assert.Same(box, Player.boxWeapon);
		Assert.Same(support, Player.boxSupport);
		// Picked-up boxes fill the player's slots, and the weapon box is reparented under
		// BoxWeaponBtn.
		Assert.Equal("BoxWeaponBtn", box.transform.parent.name);
		Player.transform.position = new Vector3(5000, 300);
		var mark = Level.newhightPoint.Spawn(Level.transform, new Vector3(5000, 0), Quaternion.identity);
		Game.Run("wait 0.04");
		Assert.NotNull(Game.Find("NewHighPopup"));
		// Reaching the new-high marker shows the popup and hides the marker.
		Assert.False(mark.activeSelf);
	}

	[Fact]
	public void StartBonusesApplyStatusSkillsAndEachBoughtItemOnce()
	{
		Game.Level(() =>
		{
			Data.PlayerStatus[0] = 3; Data.PlayerStatus[1] = 4; Data.PlayerStatus[2] = 5;
			Data.PlayerSkill[0] = 2; Data.PlayerSkill[1] = 3;
			for (int i = 0; i < 5; i++) Data.PlayerItem[i] = 1;
		});
		// Saved status levels 3, 4 and 5, skills 2 and 3, and one of each item set these starting
		// values, including hyper mode.
		Assert.Equal((6, 120f, 7f, 650f, 2, 0.02f, true), (Player.attackBonusStatus, Player.MaxHp, Player.untiDurationTIme, Player.moveSpeed, Player.attackMultiple, Player.hpRegen, Player.isHyperMode));
		Assert.Equal(0.04f, Player.spRegen, 4);
		// Bought items are used up: every item count is saved as 0.
		Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(0, PlayerPrefs.GetInt("PlayerItem_" + i)));
		Engine.Load("LevelLoad");
		// Reloading without items gives the base speed 500, multiplier 1, no hp regen and no hyper
		// mode.
		Assert.Equal((500f, 1, 0f, false), (Player.moveSpeed, Player.attackMultiple, Player.hpRegen, Player.isHyperMode));
	}

	[Fact]
	public void KillsGiveExpAndALevelUpIsSaved()
	{
		Game.Level();
		Player.nextLevelExp = 10;
		var lambo = Game.Spawn(Level.lambo, Player.transform.position + new Vector3(300, 0));
		Game.Set(lambo.GetComponent<Lambo>(), "hp", 1f);
		Player.attackPrefab.Spawn(Level.fireParent, lambo.transform.position, Quaternion.identity);
		Game.Run("wait 0.04");
		// With only 10 exp needed, killing the 1-hp Lambo levels up to 2. Exp resets to 0, the
		// next requirement becomes 200 and the score gains 10.
		Assert.Equal((2, 0, 200, 10), (Player.level, Player.exp, Player.nextLevelExp, Level.score));
		Assert.Equal((2, 1, 0), (PlayerPrefs.GetInt("PlayerLevel"), PlayerPrefs.GetInt("PlayerPoint"), PlayerPrefs.GetInt("PlayerExp")));
		Assert.Equal("2", Game.Text("LvText"));
		Assert.NotNull(Game.Find("LevelUpPopup"));
	}

	[Fact]
	public void EnemyFireHurtsAndDeathShowsTheResultsAndSavesThem()
	{
		Game.Level();
		var fire = Game.Get<Fire>(Level.lambo.GetComponent<Lambo>(), "skill1Prefab");
		fire.Spawn(Level.fireParent, Player.transform.position, Quaternion.identity);
		Game.Run("wait 0.04");
		// The skill shot takes 4 to 12 from 105 hp and knocks the player back.
		Assert.InRange(Player.hp, 105 - 12, 105 - 4);
		Assert.True(Player.isKnockedBack);
		// The hp bar's width is the hp ratio times 200.
		Assert.Equal(Player.getHpRatio() * 200, Game.Width("HpBar"), 1);
		Game.Run("wait 1");
		Level.coin = 7;
		Player.hp = 1;
		fire.Spawn(Level.fireParent, Player.transform.position, Quaternion.identity);
		Game.Run("wait 1.9");
		Assert.False(Player.isPlayerAlive());
		Assert.Null(Game.Find("CompleteDialog"));
		Game.Run("wait 0.2");
		// The complete dialog appears between 1.9 and 2.1 s after the fatal hit.
		Assert.True(Game.Shown("CompleteDialog"));
		Assert.Equal((Level.score + "", "Hi Score : " + Level.score, Level.distance + "m", "0:01"), (Game.Text("ResultScore"), Game.Text("ResultHiScore"), Game.Text("ResultDistance"), Game.Text("ResultTime")));
		// Death saves the run's coins and its score as level 0's best.
		Assert.Equal((7, Level.score), (PlayerPrefs.GetInt("PlayerCoin"), PlayerPrefs.GetInt("L0_HiScore")));

		Game.Level();
		Player.transform.position = new Vector3(0, -700);
		Game.Run("wait 0.04");
		// Falling below y -700 kills the player.
		Assert.False(Player.isPlayerAlive());
	}

	[Fact]
	public void AfterTheRunEscapeAndRestartReloadTheLevelAndExitsGoHome()
	{
		foreach (var command in new[] { "key Escape", "click Restart", "click CompleteExit" })
		{
			Game.Level();
			Player.Die();
			Game.Run("wait 2.1");
			var printed = Game.Out(command, "wait 0.02");
			// Two seconds after death, Escape and Restart reload the level and CompleteExit goes
			// home.
			Assert.Contains(command.EndsWith("Exit") ? "[scene] Home" : "[scene] LevelLoad", printed);
		}
		Game.Level();
		Game.Run("key Escape", "click PauseExit", "wait 0.02");
		// Exiting from the pause dialog goes home and restores the time scale to 1.
		Assert.Equal(("Home", 1f), (Application.loadedLevelName, Time.timeScale));
	}

	static T Get<T>(object o, string f) => Game.Get<T>(o, f);
}
