// Tests of checkpoints, death with its ad, analytics and Life, level triggers and switches,
// traps and enemies in a level scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HazardLevel;

// A level scene as the game's levels hold it: the HUD canvas (Interface, tagged Menu, with DB and Die), the player, the
// checkpoint ghost (tagged Respawn), the activators holder and a test's objects; a reload builds it again.
public static class HazardLevel {
	/// <summary>
	/// The scene index the builder is registered under and every load uses; the death event's
	/// "level_2" and the ad test's isAdsWatchedForLevel(index) both come from it.
	/// </summary>
	public const int index = 2;
	/// <summary>
	/// These are looked up on each read instead of kept, so after a reload rebuilds the scene they
	/// reach the new HUD and player; a Player kept in a local, as the death tests keep `first`,
	/// stays the old and destroyed one.
	/// </summary>
	public static Interface hud => Interface.obj;
	public static Player player => Player.obj;
	/// <summary>
	/// FindWithTag only finds the holder once the builder has tagged the Activators object, so this
	/// is valid only after a load; floor buttons and the ButtonCallback are parented under it.
	/// </summary>
	public static Transform holder => GameObject.FindWithTag("ActivatorsHolder").transform;

	// A new run at the level, UberMind up as the menu leaves it, the tutorials that hold back bonuses in levels 1-3 done.
	public static void start(Action extra = null) {
		Host.Reset();
		DB.setTutorDoneByType(TutorialType.UseSlowMo);
		DB.setTutorDoneByType(TutorialType.UseCheckpoint);
		UberMind.init();
		// The lambda stays in Host.scenes and runs on every load of this index, reloads after a
		// death included; `extra` runs again with it, so the locals a test captures (t, door,
		// coin…) are reassigned to the rebuilt objects, and asserts after a reload read the new
		// ones.
		Host.scenes[index] = () => {
			obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
			LevelScene.hud();
			// The player stands still: the physics stand-in has no ground to hold him up.
			Player p = LevelScene.player();
			// The chained assignment gives false to all three, so the body is not kinematic, only
			// gravity and the spring are off; a test that later finds it kinematic, as after a
			// checkpoint reload, sees state the game set.
			p.rigidbody.isKinematic = p.rigidbody.useGravity = p.GetComponent<PlayerSpring>().enabled = false;
			LevelScene.ghost();
			// Without this tag the `holder` property finds nothing; it must exist before `extra`,
			// which may parent objects under it.
			obj("Activators").tag = "ActivatorsHolder";
			// Runs last, so a test's objects can already use the HUD, the player, the ghost and
			// the holder.
			if(extra != null) extra();
		};
		// Load, then one frame, so the scene's objects have run their first frame before the test
		// reads them.
		Host.LoadLevel(index);
		Host.Frame();
	}

	// Presses Go once the level has been open 0.2 s.
	public static void go() {
		// 0.25 s rather than 0.2 leaves a margin past the 0.2 s the level must have been open
		// before Go counts.
		Host.Run(0.25f);
		hud.go();
		Host.Frame();
	}

	/// <summary>
	/// The non-generic form lets trap add component types chosen at run time, such as the death
	/// kinds resolved by name.
	/// </summary>
	public static Component add(GameObject go, Type type) => go.AddComponent(type);
	public static T add<T>(GameObject go) where T : Component => (T)add(go, typeof(T));
	/// <summary>
	/// The GameObject constructor adds `types` before T, so T's Awake, which runs inside
	/// AddComponent, already finds its collider or body.
	/// </summary>
	public static T on<T>(string name, Transform parent = null, params Type[] types) where T : Component => add<T>(obj(name, parent, types));
	/// <summary>
	/// The BoxCollider is what `enter` sends back to the other side and what the tests'
	/// `collider.enabled` checks read.
	/// </summary>
	public static T trigger<T>(string name) where T : Component => on<T>(name, null, typeof(BoxCollider));
	public static ParticleSystem ps(string name, Transform parent = null) => obj(name, parent).AddComponent<ParticleSystem>();
	/// <summary>
	/// Returns its argument so a switched-off object can be made and kept in one expression, as in
	/// `door = off(obj("Door"))`.
	/// </summary>
	public static GameObject off(GameObject go) { go.SetActive(false); return go; }
	/// <summary>
	/// Z comes first, then Y, and X is always 0: z(12f, 1f) is (0, 1, 12).
	/// </summary>
	public static Vector3 z(float z, float y = 0f) => new Vector3(0f, y, z);

	public static GameObject obj(string name, Transform parent = null, params Type[] types) {
		GameObject go = new GameObject(name, types);
		// With worldPositionStays false the child keeps its zero local position, so it sits
		// exactly on the parent.
		if(parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Without scenario types this is a plain DieTrigger (Saw, Spikes); with them the death kind's
	/// component sits on the same object, as Fire gets BonesThrow.
	/// </summary>
	public static GameObject trap(string name, params Type[] scenario) {
		GameObject t = trigger<DieTrigger>(name).gameObject;
		foreach(Type type in scenario) add(t, type);
		return t;
	}

	// An enemy: a rag doll with a look-at head, a ground aura, a weapon whose blade kills, and the trigger that wakes him.
	public static Enemy enemy(string name, Vector3 position) {
		GameObject e = obj(name, null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource), typeof(PlayerSpring));
		e.tag = "Enemy";
		e.transform.position = position;
		add<PlayerSoundController>(e);
		on<Aura>("AuraGround", e.transform, typeof(BoxCollider));
		// LevelScene.doll builds the rag doll on this object, and its head becomes the look-at
		// solver's head.
		e.AddComponent<RootMotion.FinalIK.LookAtIK>().solver.head.transform = LevelScene.doll(e).head;
		Enemy enemy = add<Enemy>(e);
		enemy.weapon = on<Weapon>("Weapon", e.transform, typeof(BoxCollider)).transform;
		// The blade is the weapon's first child; EnemyWakesChasesAttacksAndDies reaches it as
		// weapon.GetChild(0) and expects its collider off until the enemy wakes.
		on<DieTrigger>("Blade", enemy.weapon, typeof(BoxCollider));
		on<EnemyActivator>("Activator", e.transform, typeof(BoxCollider));
		return enemy;
	}

	// A pickup of the scene's list of collected items (Interface.collectedItem): a parent tagged collectedItem, the item inside.
	public static T item<T>(string name) where T : CollectedItem {
		GameObject parent = obj(name, null, typeof(Animator));
		parent.tag = "collectedItem";
		// The HUD must already exist, so this is only called from a builder after
		// LevelScene.hud(); items enter the list in creation order.
		hud.collectedItem.Add(parent.AddComponent<CollectedItemInfo>());
		T t = on<T>("Item", parent.transform, typeof(SphereCollider));
		t.glow = obj("Glow", t.transform, typeof(MeshRenderer)).transform;
		t.particles = ps("Particles", t.transform);
		return t;
	}

	// What the engine sends when the player's (or who's) collider enters a trigger: a message to each side.
	public static void enter(GameObject trigger, Component who = null) {
		// `player` is read at call time, so after a reload the new player is the one entering.
		GameObject other = (who ?? player).gameObject;
		trigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		// The reverse message is sent only when the trigger has a collider, and with
		// DontRequireReceiver, so an object with no OnTriggerEnter handler raises no error.
		if(trigger.GetComponent<Collider>() != null) other.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}

	public static void hit(GameObject target, Component who, Vector3 velocity) {
		// The single contact point is at `who`'s position: the rocket test hits a wall at z 2 and
		// expects the blast there.
		target.SendMessage("OnCollisionEnter", new Collision { collider = who.GetComponent<Collider>(), relativeVelocity = velocity, contacts = new[] { new ContactPoint { point = who.transform.position } } });
	}
}

public class LevelHazardTests {
	// After a death the checkpoint brings back the place, buttons, time, artefact, collected items (and those not
	// collected) and pressed button.
	[Fact]
	public void CheckpointBringsTheLevelBackAfterDeath() {
		GameObject t = null, door = null;
		ButtonCollect coin = null;
		Artefact scarab = null;
		Button b = null;
		start(() => {
			t = trap("Spikes");
			coin = item<ButtonCollect>("Coin");
			item<ButtonCollect>("Coin2");
			scarab = item<Artefact>("Scarab");
			b = on<FloorButton>("FloorButton", holder, typeof(BoxCollider));
			b.from = obj("Up").transform;
			b.to = obj("Down").transform;
			ActivateObj open = on<ActivateObj>("Opener");
			open.button = b;
			open.obj = new[] { door = off(obj("Door")) };
		});
		// Two Checkpoint bonuses in the DB, one placed in slot 1; the tap below spends one, 2
		// becomes 1.
		DB.obj.getBonusInfo().Checkpoint = 2;
		hud.assignBonuses(1, BonusType.Checkpoint);
		go();
		// The coin, the scarab and the button are taken before the checkpoint, so it has them to
		// keep; Coin2 stays uncollected for comparison.
		enter(coin.gameObject);
		enter(scarab.gameObject);
		enter(b.gameObject);
		Host.Run(2f);
		Assert.True(door.activeSelf && !coin.gameObject.activeSelf);
		// The player is moved before the tap, so the checkpoint records (0, 1, 12), the place he
		// is back at after the reload.
		player.transform.position = z(12f, 1f);
		hud.tapBonusBtn();
		Host.Frame();
		CheckpointInstantController ghost = CheckpointInstantController.obj;
		Assert.True(ghost.active);
		Assert.Equal(1, DB.obj.getBonusInfo().Checkpoint);
		Assert.Equal(1, DB.obj.getPlayerInfo().checkpointUsed);
		// Read right after the checkpoint; although 5.2 s more run before the reload ends, the
		// restored time must match it to one decimal.
		float time = hud.getLevelTime();
		Player first = player;
		Host.Run(1f);
		enter(t);
		// 4.2 s covers the death and the reload, which FireTrapBurnsThePlayerAndTheLevelReloads
		// shows comes about 3 s after the death.
		Host.Run(4.2f);
		// Unity's == makes a destroyed Player equal null, so this shows the reload replaced the
		// old player.
		Assert.True(first == null);
		Assert.Equal(z(12f, 1f), player.transform.position);
		Assert.True(player.rigidbody.isKinematic);
		Assert.Equal(1, hud.getButtonsCount());
		Assert.Equal(time, hud.getLevelTime(), 1);
		Assert.True(hud.isArtefactCollected());
		// GameObject.Find returns only active objects, so this holds whether the collected coin
		// was destroyed or left inactive.
		Assert.Null(GameObject.Find("Coin"));
		Assert.True(GameObject.Find("Coin2").activeInHierarchy);
		// `door` now is the rebuilt door, made inactive by the builder; it is open only because
		// the checkpoint brought the pressed button back.
		Assert.True(door.activeSelf);
		// The builder makes a ghost on each load, yet exactly one Respawn object must remain, and
		// it must be the one from before the death.
		Assert.Same(ghost, Assert.Single(GameObject.FindGameObjectsWithTag("Respawn")).GetComponent<CheckpointInstantController>());
		Assert.Empty(Host.exceptions);
	}

	// A checkpoint is refused while an enemy holds the player (the bonus stays); a ButtonCallback replays its button after the reload.
	[Fact]
	public void CheckpointRules() {
		Button gate = null;
		GameObject door = null, t = null;
		start(() => {
			gate = trigger<Button>("Gate");
			// From and to are the button's own transform, so it has no distance to travel.
			gate.from = gate.to = gate.transform;
			gate.triggerForCheckpoint = on<ButtonCallback>("GateCallback", holder);
			gate.triggerForCheckpoint.button = gate;
			ActivateObj open = on<ActivateObj>("Opener");
			open.button = gate;
			open.obj = new[] { door = off(obj("Door")) };
			t = trap("Spikes");
		});
		DB.obj.getBonusInfo().Checkpoint = 2;
		hud.assignBonuses(1, BonusType.Checkpoint);
		go();
		Host.Run(2f);
		// One enemy counted as holding the player: the tap is refused, the count stays 2 and the
		// Checkpoint bonus stays in slot 1.
		player.incrementEnemyCount();
		hud.tapBonusBtn();
		Host.Frame();
		Assert.False(CheckpointInstantController.obj.active);
		Assert.Equal(2, DB.obj.getBonusInfo().Checkpoint);
		Assert.NotNull(hud.bonusPlace[1].GetComponent<Checkpoint>());
		// Back to zero enemies before the gate is pressed and the checkpoint taken.
		player.decrementEnemyCount();
		enter(gate.gameObject);
		hud.tapBonusBtn();
		Host.Run(1.1f);
		Assert.True(CheckpointInstantController.obj.active && door.activeSelf);
		enter(t);
		Host.Run(4.2f);
		// The builder rebuilt the door closed; it is open only if the ButtonCallback pressed the
		// gate again after the reload.
		Assert.True(door.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	// A fire trap burns the player, the counters rise, the death reaches analytics with the level and time, and 3 s later the level reloads.
	[Fact]
	public void FireTrapBurnsThePlayerAndTheLevelReloads() {
		GameObject t = null;
		start(() => t = trap("Fire", typeof(BonesThrow)));
		go();
		// After 1.2 s of play the death event carries time 1f, and the test pins that exact value.
		Host.Run(1.2f);
		Player first = player;
		first.rigidbody.velocity = z(8f);
		enter(t);
		Host.Frame();
		Assert.True(first.isDie && !first.gameObject.activeSelf);
		Assert.Equal(1, DB.obj.getPlayerInfo().burnDieCount);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		(string name, IDictionary<string, object> data) died = UnityEngine.Cloud.Analytics.UnityAnalytics.events.Single(e => e.name == "PlayerDied");
		Assert.Equal(new Dictionary<string, object> { { "level_id", "level_2" }, { "time", 1f } }, died.data);
		Host.Run(3.1f);
		Assert.True(first == null);
		Assert.False(player.isDie);
		// Still 1 after the reload: reloading counts no second death.
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Assert.Empty(Host.exceptions);
	}

	// Each death scenario counts the player's death under its kind, once.
	[Fact]
	public void EachDeathScenarioCountsItsKind() {
		// Each entry is "component:PlayerInfo field", split on the space then on the colon;
		// "FallDie:fallDieCount" adds FallDie to the trap and reads fallDieCount.
		foreach(string kind in "ElectricDie:electricDieCount PoisonDie:poisonDieCount PierceMeat:pierceDieCount ExplosionDie:bombDieCount ScarabeyBath:eatedDieCount FallDie:fallDieCount".Split(' ')) {
			GameObject t = null;
			// start calls Host.Reset, so each kind begins from zero counts.
			start(() => {
				// Resolved by name from the Game assembly.
				t = trap("Trap", Type.GetType(kind.Split(':')[0] + ", Game"));
				if(t.GetComponent<ScarabeyBath>() != null) t.GetComponent<ScarabeyBath>().dieParticles = ps("Eaters");
			});
			go();
			enter(t);
			// Entered twice on purpose: both counters must still read 1.
			enter(t);
			Host.Run(1.5f);
			PlayerInfo info = DB.obj.getPlayerInfo();
			Assert.Equal(1, (int)typeof(PlayerInfo).GetField(kind.Split(':')[1]).GetValue(info));
			Assert.Equal(1, info.dieCount);
			Assert.True(player.isDie);
			Assert.Empty(Host.exceptions);
		}
	}

	// A Life takes the blow: the player comes back 2 units up, immortal for 2 s, without a reload.
	[Fact]
	public void LifeTakesTheBlowAndBringsThePlayerBack() {
		GameObject t = null;
		start(() => t = trap("Saw"));
		// One Life in the DB and one in slot 1; the blow spends it, 1 becomes 0.
		DB.obj.getBonusInfo().Life = 1;
		hud.assignBonuses(1, BonusType.Life);
		go();
		Player p = player;
		// From (0, 1, 5) the player comes back at (0, 3, 5), 2 units up.
		p.transform.position = z(5f, 1f);
		enter(t);
		Host.Frame();
		Assert.True(p.isDie);
		Assert.Equal(0, DB.obj.getBonusInfo().Life);
		Host.Run(1.6f);
		Assert.True(!p.isDie && p.immortal);
		Assert.Equal(z(5f, 3f), p.transform.position);
		// This second blow falls inside the 2 s of immortality and kills no one.
		enter(t);
		Host.Run(2f);
		Assert.False(p.isDie);
		// The death the Life took is not counted.
		Assert.Equal(0, DB.obj.getPlayerInfo().dieCount);
		// By now immortality is over and no Life is left, so this death reloads the level and is
		// the first counted.
		enter(t);
		Host.Run(3.1f);
		Assert.True(p == null);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Assert.Empty(Host.exceptions);
	}

	// Past the deaths allowed without an ad, an ignored offer reloads the level; an ad tapped late holds the reload until it
	// ends and, watched, brings the player back, once a level.
	[Fact]
	public void AnAdBringsThePlayerBackOnceALevel() {
		GameObject t = null, t2 = null;
		start(() => { t = trap("Saw"); t2 = trap("Spikes"); });
		// The count already at the limit, so the next deaths are past the deaths allowed without
		// an ad.
		DB.obj.getPlayerInfo().dieCount = GlobalVariables.dieCountBeforeADS;
		go();
		Player p = player;
		enter(t);
		// The first offer is left alone and the level reloads as usual.
		Host.Run(3.1f);
		Assert.True(p == null);
		// Go again on the rebuilt level, with the new player.
		go();
		p = player;
		enter(t);
		Host.Run(2.3f);
		ADSBtn ad = UnityEngine.Object.FindObjectOfType<ADSBtn>();
		// Tapped 2.3 s after the death; the reload waits for the ad to end.
		ad.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.Run(2.7f);
		Assert.True(!p.isDie && p.immortal);
		Assert.True(ad == null);
		Assert.True(DB.obj.isAdsWatchedForLevel(index));
		Host.Run(2f);
		// A second death in the same level: no ad is offered and the level reloads after about 3
		// s.
		enter(t2);
		Host.Run(0.5f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<ADSBtn>());
		Host.Run(2.6f);
		Assert.True(p == null);
		Assert.Empty(Host.exceptions);
	}

	// Eternal life spares the player, an enemy's weapon spares enemies; a pit arms the fall, a hard landing then kills.
	[Fact]
	public void DeathRules() {
		GameObject t = null, spear = null, pit = null;
		Muk m = null;
		start(() => {
			t = trap("Fire");
			(spear = trap("Spear")).GetComponent<DieTrigger>().isEnemy = true;
			m = on<Muk>("Mummy", null, typeof(Rigidbody), typeof(CapsuleCollider));
			m.tag = "Enemy";
			LevelScene.doll(m.gameObject);
			pit = trigger<FallDieTrigg>("Pit").gameObject;
		});
		go();
		Player p = player;
		// A static, so it is set back at once and the spear and fall steps below see normal
		// deaths.
		GlobalVariables.eternalLife = true;
		enter(t);
		Assert.False(p.isDie);
		GlobalVariables.eternalLife = false;
		// The spear's isEnemy leaves the mummy alive.
		enter(spear, m);
		Assert.False(m.isDie);
		// The explosion's push survives the death: the ribcage's velocity z is still 5 below.
		m.explosionDie(z(5f));
		enter(t, m);
		Assert.True(m.isDie && !m.collider.enabled && m.rigidbody.isKinematic);
		// A pose is copied to and from a doll without a cape or right foot.
		RagDoll copy = LevelScene.doll(obj("Copy"));
		copy.cape = copy.rFoot = null;
		copy.setPoseFromDoll(m.GetComponent<RagDoll>());
		m.GetComponent<RagDoll>().setPoseFromDoll(copy);
		Transform ground = obj("Ground", null, typeof(BoxCollider)).transform;
		// A hard landing before the pit arms nothing; after the pit, 10 is soft enough to live and
		// 30 kills.
		hit(p.gameObject, ground, Vector3.up * 30f);
		enter(pit);
		hit(p.gameObject, ground, Vector3.up * 10f);
		Host.Frame();
		Assert.False(p.isDie);
		Assert.Equal(5f, m.GetComponent<RagDoll>().ribcage.rigidbody.velocity.z);
		hit(p.gameObject, ground, Vector3.up * 30f);
		Host.Frame();
		Assert.True(p.isDie);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Assert.Empty(Host.exceptions);
	}
	// The activator wakes the enemy (no checkpoint meanwhile); he chases, attacks near, and dies by a trap as a rag doll.
	[Fact]
	public void EnemyWakesChasesAttacksAndDies() {
		Enemy e = null, sleeper = null, bare = null;
		GameObject t = null;
		start(() => {
			e = enemy("Mummy", z(10f));
			sleeper = enemy("Sleeper", z(30f));
			(bare = enemy("Bare", z(16f))).weapon = null;
			t = trap("Fire");
		});
		go();
		Animator anim = e.GetComponent<Animator>();
		// Child 0 of the weapon, the blade the enemy builder made.
		Collider blade = e.weapon.GetChild(0).collider;
		Assert.False(blade.enabled);
		enter(e.transform.Find("Activator").gameObject);
		Host.Run(0.05f);
		// An awake enemy blocks the checkpoint until he dies.
		Assert.False(player.isCanPutCheckpoint());
		Assert.True(anim.GetBool("Activated") && blade.enabled && blade.GetComponent<DieTrigger>().isEnemy);
		Assert.Equal(2, anim.GetInteger("Speed"));
		Assert.Equal(0, anim.GetInteger("AttakIndex"));
		// Player at z 8, enemy at 10: 2 units apart, near enough that AttakIndex goes from 0 to 1.
		player.transform.position = z(8f);
		Host.Frame();
		Assert.Equal(1, anim.GetInteger("AttakIndex"));
		// An enemy that never woke dies: his weapon falls, the count of those awake stays.
		enter(t, sleeper);
		Host.Frame();
		Assert.True(sleeper.weapon.parent == null && !player.isCanPutCheckpoint());
		enter(t, e);
		Host.Frame();
		Assert.True(player.isCanPutCheckpoint());
		Assert.True(e.weapon.parent == null && e.weapon.rigidbody != null);
		Assert.True(e.tag == "RagDoll" && !e.enabled);
		// An enemy without a weapon chases the player 8 units away.
		enter(bare.transform.Find("Activator").gameObject);
		Host.Run(0.05f);
		Assert.Equal(2, bare.GetComponent<Animator>().GetInteger("Speed"));
		Assert.Empty(Host.exceptions);
	}

	// AZ runs to the waypoint the player passed, then at the player, spears him near; dead, he sends his last message.
	[Fact]
	public void AZChasesStrikesAndDies() {
		AZ az = null;
		Waypoint wp = null;
		GameObject t = null, door = null;
		start(() => {
			GameObject a = obj("AZ", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource));
			a.tag = "Enemy";
			// AZ at z -10, the waypoint at -5, the player at 0.
			a.transform.position = z(-10f);
			LevelScene.doll(a);
			add<PlayerSoundController>(a);
			az = add<AZ>(a);
			az.auraGround = on<Aura>("Aura", a.transform, typeof(BoxCollider));
			az.turboFly = ps("Turbo", a.transform);
			az.subComponents = new[] { obj("Shield", a.transform) };
			ActivateObj open = on<ActivateObj>("Gate");
			open.obj = new[] { door = off(obj("Door")) };
			az.messageAfterDie.obj = open.gameObject;
			az.messageAfterDie.message = "turnOn";
			wp = trigger<Waypoint>("Waypoint");
			wp.TagActivator = "Player";
			wp.target = a;
			wp.transform.position = z(-5f);
			t = trap("Fire");
		});
		go();
		Animator anim = az.GetComponent<Animator>();
		GameObject ground = obj("Ground", null, typeof(BoxCollider));
		ground.tag = "Ground";
		// Standing on Ground switches the shield part off.
		az.auraGround.SendMessage("OnTriggerStay", ground.collider);
		Assert.False(az.subComponents[0].activeSelf);
		enter(wp.gameObject);
		// Once the player has passed, AZ at -4.5 is still in state 0; only his own entry into the
		// waypoint moves him to 1 and removes it.
		az.transform.position = z(-4.5f);
		Host.Frame();
		Assert.Equal(0, anim.GetInteger("State"));
		enter(wp.gameObject, az);
		Host.Frame();
		Assert.True(wp == null);
		Assert.Equal(1, anim.GetInteger("State"));
		// Set only now, with an ExplosionDie on it, so the strike at -0.5 has particles to play.
		az.spearParticles = ps("Spear");
		add<ExplosionDie>(az.spearParticles.gameObject);
		az.transform.position = z(-0.5f);
		Host.Frame();
		Assert.True(az.spearParticles.isPlaying);
		// The rise message brings the shield part back, which the death below switches off again.
		az.SendMessage("rise");
		Assert.True(az.subComponents[0].activeSelf);
		// His death sends turnOn to the Gate, which opens the door.
		enter(t, az);
		Host.Run(0.1f);
		Assert.True(az.isDie && az.tag == "RagDoll");
		Assert.True(!az.subComponents[0].activeSelf && door.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	// A trigger wakes the robot: he leaves his stand, runs at the far player, strikes near, stands when the player is dead.
	[Fact]
	public void RobotWakesRunsAndStrikes() {
		RoboEnemy robo = null;
		TagSendMessage wake = null;
		GameObject t = null;
		start(() => {
			// The robot starts under Stand; waking must unparent him.
			robo = on<RoboEnemy>("Robot", obj("Stand").transform, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
			robo.transform.position = z(10f);
			robo.gameObject.AddComponent<RootMotion.FinalIK.LookAtIK>().solver.head.transform = obj("Head", robo.transform).transform;
			robo.moveParticles = ps("Jet", robo.transform);
			robo.moveParticles.transform.localPosition = Vector3.down;
			robo.auraGround = on<Aura>("AuraGround", robo.transform, typeof(BoxCollider));
			robo.auraSide = on<Aura>("AuraSide", robo.transform, typeof(BoxCollider));
			wake = trigger<TagSendMessage>("Wake");
			wake.tag = "Player";
			wake.message = "turnOn";
			wake.obj = robo.gameObject;
			t = trap("Fire");
		});
		go();
		Animator anim = robo.GetComponent<Animator>();
		enter(wake.gameObject);
		Host.Run(0.05f);
		Assert.Null(robo.transform.parent);
		Assert.True(anim.GetBool("Activated") && robo.moveParticles.isPlaying && !robo.rigidbody.isKinematic);
		Assert.True(anim.GetBool("Run"));
		// Player at 8, robot at 10: near, so he stops running and strikes with a random index from
		// 1 to 3.
		player.transform.position = z(8f);
		Host.Run(0.05f);
		Assert.False(anim.GetBool("Run"));
		Assert.InRange(anim.GetInteger("AttakIndex"), 1, 3);
		// The player, back at 0, dies: the robot stands and doesn't run to him.
		player.transform.position = Vector3.zero;
		enter(t);
		Host.Run(0.05f);
		Assert.False(anim.GetBool("Run"));
		Assert.Empty(Host.exceptions);
	}

	// The tripod patrols; the player in its sight makes it fire the death ray, on for 0.5 s, which kills; so does a
	// silent one that searches at random its only point. The sight waits for the player to be active.
	[Fact]
	public void TripodSeesThePlayerAndFiresItsRay() {
		Tripod tri = null, solo = null;
		GameObject sight = null;
		// Each tripod sits at (0, 5, 10) with an ElectricDie ray under its head, its collider off
		// until it fires.
		Tripod tripod(string name, params Transform[] points) {
			Tripod tr = on<Tripod>(name);
			tr.transform.position = z(10f, 5f);
			tr.head = obj("Head", tr.transform, typeof(Rigidbody)).transform;
			tr.idlePoint = obj("Idle", tr.transform).transform;
			tr.searchPoints = points;
			tr.lightBeam = on<MeshRenderer>("Beam", tr.head);
			tr.lightGlass = on<MeshRenderer>("Glass", tr.head);
			tr.light = on<Light>("Light", tr.head);
			GameObject ray = trap("Ray", typeof(ElectricDie));
			ray.transform.SetParent(tr.head, false);
			ray.collider.enabled = false;
			tr.deathRay = ray.AddComponent<ParticleSystem>();
			return tr;
		}
		start(() => {
			tri = tripod("Tripod", obj("Look1").transform, obj("Look2").transform);
			tri.deathRaySound = on<SoundObject>("RaySound", tri.head);
			solo = tripod("Solo", obj("Look3").transform);
			solo.randomSearch = true;
			EnemyAura aura = trigger<EnemyAura>("Sight");
			aura.tag = new List<string> { "Player" };
			aura.message = "killHim";
			aura.obj = tri.transform;
			sight = aura.gameObject;
		});
		go();
		Host.Run(1f);
		Assert.NotEqual(Quaternion.identity, tri.head.rotation);
		// Inactive, the player leaves the sight in place; active, the sight switches itself off.
		player.active = false;
		sight.SendMessage("OnTriggerStay", player.collider);
		Assert.True(sight.activeSelf);
		player.active = true;
		sight.SendMessage("OnTriggerStay", player.collider);
		Assert.False(sight.activeSelf);
		solo.killHim(player.collider);
		// At 0.3 s the ray plays but can't kill; by 0.7 s its collider is on, and 0.5 s later off
		// again.
		Host.Run(0.3f);
		Assert.True(tri.deathRay.isPlaying && !tri.deathRay.collider.enabled);
		Host.Run(0.4f);
		Assert.True(tri.deathRay.collider.enabled && solo.deathRay.collider.enabled);
		enter(tri.deathRay.gameObject);
		Assert.Equal(1, DB.obj.getPlayerInfo().electricDieCount);
		Host.Run(0.5f);
		Assert.False(tri.deathRay.collider.enabled || solo.deathRay.collider.enabled);
		Assert.Empty(Host.exceptions);
	}

	// Rockzilla wakes with his walk, runs faster the farther the player is, bites within 5 units, stops when he is dead.
	[Fact]
	public void RockzillaWakesRunsAndBites() {
		Rockzilla rz = null;
		DieTrigger jaws = null;
		start(() => {
			LevelScene.camera();
			GameObject r = obj("Rockzilla", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(PlayerSpring));
			r.transform.position = z(-12f);
			// The chained assignment sets both to false; the walk state must switch the spring
			// back on.
			r.rigidbody.useGravity = r.GetComponent<PlayerSpring>()._activated = false;
			on<Aura>("Aura", r.transform, typeof(BoxCollider));
			rz = add<Rockzilla>(r);
			rz.leftArm = rz.rightArm = r.transform;
			rz.refractAir = obj("Air").transform;
			jaws = trap("Jaws").GetComponent<DieTrigger>();
			jaws.killPlayer = jaws.killEnemy = false;
			rz.dieTrig = new[] { jaws };
		});
		go();
		Animator anim = rz.GetComponent<Animator>();
		anim.Play("Base Layer.RockzillaWalk", 0);
		anim.SetFloat("Velocity", 1f);
		Host.Run(0.1f);
		Assert.True(jaws.killPlayer && rz.GetComponent<PlayerSpring>()._activated);
		// With the player 12 units ahead, velocity z falls between 12 and 13 and animation speed
		// between 1.2 and 1.3.
		Assert.InRange(rz.rigidbody.velocity.z, 12f, 13f);
		Assert.InRange(anim.speed, 1.2f, 1.3f);
		Assert.Equal(0, anim.GetInteger("FightType"));
		// At z -4, 4 units from the player, within the 5 of a bite: FightType 3 and fight layer
		// weight 1.
		rz.transform.position = z(-4f);
		Host.Frame();
		Assert.Equal(3, anim.GetInteger("FightType"));
		Assert.Equal(1f, anim.GetLayerWeight(1));
		enter(jaws.gameObject);
		Host.Run(0.1f);
		Assert.True(anim.GetBool("PlayerDie"));
		Assert.Equal(Vector3.zero, rz.rigidbody.velocity);
		Assert.Empty(Host.exceptions);
	}

	// A gun shoots its canon's bullets, a thrown weapon flies at its target, a ledge makes the enemy jump, slow motion eases.
	[Fact]
	public void WeaponsJumpsAndSlowMotion() {
		start();
		Weapon gun = on<Weapon>("Gun", obj("Hand").transform, typeof(BoxCollider));
		// One bullet: after the shot canShoot is false, the bullet is unparented and moves at its
		// bulletSpeed z of -20.
		gun.flyMode = Weapon.FlyMode.Shot;
		Bullet bullet = on<Bullet>("Bullet", gun.transform, typeof(Rigidbody), typeof(SphereCollider));
		bullet.bulletSpeed = z(-20f);
		add<Canon>(gun.gameObject).bullets = new[] { bullet };
		Assert.True(gun.canShoot());
		gun.shoot();
		Assert.False(gun.canShoot());
		Assert.Null(bullet.transform.parent);
		Assert.Equal(-20f, bullet.rigidbody.velocity.z);
		gun.flyMode = Weapon.FlyMode.LookAtTarget;
		// A thrown weapon leaves the hand, gets a solid collider, takes the given velocity and may
		// move only in the Y-Z plane.
		gun.throwWeapon(z(-5f, 5f), player.transform);
		Assert.True(gun.transform.parent == null && !gun.collider.isTrigger);
		Assert.Equal(z(-5f, 5f), gun.rigidbody.velocity);
		Assert.Equal(RigidbodyConstraints.FreezePositionX, gun.rigidbody.constraints);

		Enemy e = null;
		Host.Build(() => e = enemy("Mummy", z(10f)));
		EnemySendMessage ledge = trigger<EnemySendMessage>("Ledge");
		ledge.activity = EnemyActivity.Jump;
		ledge.floatData = new[] { 1f, 1f, 0f };
		Host.Frame();
		ledge.SendMessage("OnTriggerEnter", e.collider);
		Assert.True(e.GetComponent<Animator>().GetBool("Jump"));

		// Time scale eases down toward 0.3 over 0.5 s, stays there, and is back at 1 by 1.2 s.
		e.gameObject.AddComponent<SlowMoTrigg>().runSlowMo(0.3f, 0.5f);
		Host.Run(0.2f);
		Assert.InRange(Time.timeScale, 0.31f, 0.99f);
		Host.Run(0.3f);
		Assert.Equal(0.3f, Time.timeScale);
		Host.Run(0.7f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.exceptions);
	}

	// A trigger wakes its bodies, recursively its children's children too, each pushed once.
	[Fact]
	public void ActivateRigidbodyPushesEachBodyOnce() {
		start();
		ActivateRigidbody wake = trigger<ActivateRigidbody>("Wake");
		wake.rigidObject = obj("Crate").transform;
		wake.recursively = true;
		wake.force = z(60f);
		// Crate holds Lid, Lid holds Nail: only `recursively` reaches the nail.
		Rigidbody lid = obj("Lid", wake.rigidObject, typeof(Rigidbody)).rigidbody, nail = obj("Nail", lid.transform, typeof(Rigidbody)).rigidbody;
		lid.isKinematic = nail.isKinematic = true;
		lid.useGravity = nail.useGravity = false;
		enter(wake.gameObject);
		Host.Frame();
		Assert.True(!lid.isKinematic && lid.velocity.z > 0f);
		// Equal velocities show each body got the same single push.
		Assert.Equal(nail.velocity, lid.velocity);
		Assert.Empty(Host.exceptions);
	}

	// A floor button stops the player, shows the camera its point and works its switch; raised again it turns it off.
	[Fact]
	public void FloorButtonWorksItsSwitch() {
		Button b = null;
		GameObject door = null;
		Fire fire = null;
		Camera2D cam = null;
		start(() => {
			cam = LevelScene.camera();
			b = trigger<FloorButton>("FloorButton");
			b.from = obj("Up").transform;
			b.to = obj("Down").transform;
			b.showPoint = obj("Show").transform;
			b.playerStopTime = 1f;
			b.playerStopTimeCamera = 0.5f;
			b.autoUnclick = 4f;
			fire = trigger<Fire>("Fire");
			ActivateDeactivateObj sw = on<ActivateDeactivateObj>("Switch");
			sw.button = b;
			sw.objectsActivate = new[] { new ObjectWithBool { obj = door = off(obj("Door")), activate = true, delay = 0.5f } };
			sw.objectsMessage = new[] { new ObjectWithStringDelay { obj = fire.gameObject, messageActive = "turnOn", messageUnactive = "turnOff" } };
		});
		go();
		// Pressed, the button ends at y -0.2, its `to` point.
		b.to.position = z(0f, -0.2f);
		hit(b.gameObject, player, Vector3.down);
		Host.Run(0.2f);
		Assert.False(player.active);
		Assert.Same(b.showPoint, cam.target);
		// At 1.1 s the button is down and the fire on, while the door still waits out its 0.5 s
		// delay.
		Host.Run(0.9f);
		Assert.Equal(-0.2f, b.transform.position.y, 2);
		Assert.True(fire.collider.enabled && !door.activeSelf);
		// At 1.6 s the door is open and the player and camera are freed.
		Host.Run(0.5f);
		Assert.True(door.activeSelf && player.active);
		Assert.Same(player.transform, cam.target);
		// autoUnclick 4 raises the button: the door closes and the fire gets turnOff.
		Host.Run(4f);
		Assert.False(door.activeSelf || fire.collider.enabled);
		Assert.Empty(Host.exceptions);
	}

	// Trigger scripts fire for their tag only; a ground trap waits while the player's shield holds; a long message list sends each message.
	[Fact]
	public void TriggersFireForTheirTag() {
		start();
		GameObject rock = obj("Rock", null, typeof(Rigidbody), typeof(BoxCollider));
		rock.tag = "Dynamic";
		Fire fire = trigger<Fire>("Fire"), lamp = trigger<Fire>("Lamp");
		TagSendMessage send = trigger<TagSendMessage>("Send");
		send.tag = "Player";
		send.message = "turnOn";
		send.obj = fire.gameObject;
		TagSendMultipleMessage multi = trigger<TagSendMultipleMessage>("Multi");
		multi.tag = "Player";
		multi.objsInfo = new[] { new ObjectMessageInfo { obj = fire.gameObject, message = "turnOff" }, new ObjectMessageInfo { obj = lamp.gameObject, message = "turnOn", delay = 1f } };
		ChangeTag retag = trigger<ChangeTag>("Retag");
		retag.objects = new[] { new ObjectWithString { obj = rock.transform, newString = "Trap" } };
		SwitchComponentActivity free = trigger<SwitchComponentActivity>("Free");
		free.objects = new[] { new ObjectWithComponents { obj = rock, compType = ComponentType.RigidbodyComp, activity = Activity.enable } };
		colliderOff stop = trigger<colliderOff>("Stop");
		stop.colObjs = new[] { rock };
		stop.makeStatic = true;
		DelayedScriptActivation later = trigger<DelayedScriptActivation>("Later");
		later.scriptInfo = new[] { new DelayedScriptInfo { obj = fire.transform, delay = 1f } };
		ActivateObj groundTrap = trigger<ActivateObj>("GroundTrap");
		groundTrap.isGroundTrap = true;
		groundTrap.obj = new[] { rock };
		TagSendMessage pit = trigger<TagSendMessage>("Pit");
		pit.tag = "Player";
		pit.message = "turnOff";
		pit.obj = fire.gameObject;
		pit.isGroundTrap = true;
		Host.Frame();
		// A Dynamic rock is ignored: the Player tag is required.
		enter(send.gameObject, rock.transform);
		Assert.False(fire.collider.enabled);
		enter(send.gameObject);
		Assert.True(fire.collider.enabled);
		// Multi turns the fire off at once and the lamp on only after 1 s, so at 0.5 s both are
		// off.
		enter(multi.gameObject);
		Host.Run(0.5f);
		Assert.False(fire.collider.enabled || lamp.collider.enabled);
		enter(send.gameObject);
		Host.Run(0.6f);
		Assert.True(!fire.collider.enabled && lamp.collider.enabled);
		enter(retag.gameObject);
		Assert.Equal("Trap", rock.tag);
		rock.rigidbody.isKinematic = true;
		enter(free.gameObject);
		Assert.False(rock.rigidbody.isKinematic);
		// colliderOff makes the rock static and switches its collider off.
		hit(stop.gameObject, player, Vector3.zero);
		Assert.True(rock.rigidbody.isKinematic && !rock.collider.enabled);
		enter(later.gameObject);
		// The 1 s delay: still off at 0.9 s, on by 1.1 s.
		Host.Run(0.9f);
		Assert.False(fire.collider.enabled);
		Host.Run(0.2f);
		Assert.True(fire.collider.enabled);
		off(rock);
		// With the ground-trap shield on, both ground traps wait; once it is off, the next stay
		// fires them.
		player.shield.enableShield(ShieldType.GroundTraps);
		enter(groundTrap.gameObject);
		enter(pit.gameObject);
		groundTrap.SendMessage("OnTriggerStay", player.collider);
		pit.SendMessage("OnTriggerStay", player.collider);
		Assert.False(rock.activeSelf);
		Assert.True(fire.collider.enabled);
		player.shield.disableShield();
		groundTrap.SendMessage("OnTriggerStay", player.collider);
		pit.SendMessage("OnTriggerStay", player.collider);
		Assert.True(rock.activeSelf);
		Assert.False(fire.collider.enabled);
		TagSendMultipleMessage many = trigger<TagSendMultipleMessage>("Many");
		many.tag = "Player";
		// 51 entries: the lamp's delayed turnOff first, then 50 turnOn for the fire; the lamp
		// still goes off within 2 s.
		many.objsInfo = new[] { new ObjectMessageInfo { obj = lamp.gameObject, message = "turnOff", delay = 1f } }.Concat(Enumerable.Repeat(new ObjectMessageInfo { obj = fire.gameObject, message = "turnOn" }, 50)).ToArray();
		enter(many.gameObject);
		Host.Run(2f);
		Assert.False(lamp.collider.enabled);
		Assert.Empty(Host.exceptions);
	}

	// A TimeSpan cycles a laser twice, a laser with nothing ahead is as long as its beam; random scripts pick from their lists; a cycle and a switch show their objects.
	[Fact]
	public void CyclesRandomsAndSwitches() {
		start();
		Laser laser = on<Laser>("Laser", null, typeof(BoxCollider), typeof(MeshRenderer));
		laser.transform.position = z(0f, 3f);
		laser.collider.isTrigger = true;
		Laser beam = on<Laser>("Beam", null, typeof(BoxCollider), typeof(MeshRenderer));
		beam.transform.position = z(0f, 10f);
		beam.collider.isTrigger = true;
		// A unit box at z 5 has its near face at z 4.5, so the laser at z 0 is 4.5 long; the beam
		// at y 10 meets nothing and keeps its full 15.
		obj("Wall", null, typeof(BoxCollider)).transform.position = z(5f, 3f);
		// global:: picks the game's TimeSpan, not System.TimeSpan brought in by `using System`.
		global::TimeSpan span = on<global::TimeSpan>("Span");
		span.obj = laser.transform;
		span.cycleCount = 2;
		span.restSpan = 0.5f;
		span.isOn = true;
		RandomCreator creator = on<RandomCreator>("Creator");
		creator.objs = new[] { obj("Crate") };
		creator.createOnStart = true;
		Fire fire = trigger<Fire>("Fire");
		RandomTurnOn pick = on<RandomTurnOn>("Pick");
		pick.objs = new[] { fire.gameObject };
		pick.turnThisOn = true;
		RandomTrigger maybe = trigger<RandomTrigger>("Maybe");
		maybe.collider.enabled = false;
		SwitchObjCycle cycle = on<SwitchObjCycle>("Cycle");
		// A starts on, B off; turnOn swaps them after 0.5 s each, and activateLast leaves B on.
		cycle.objInCycle = new[] { new ObjectsInCycle { obj = obj("A"), delay = 0.5f }, new ObjectsInCycle { obj = off(obj("B")), delay = 0.5f } };
		cycle.activateLast = true;
		SwitchObjects reveal = on<SwitchObjects>("Reveal", null, typeof(BoxCollider), typeof(MeshRenderer));
		reveal.obj = obj("Bridge");
		reveal.disableAfter = 1f;
		Collider plank = obj("Plank", reveal.obj.transform, typeof(BoxCollider)).collider;
		off(reveal.obj);
		Host.Frame();
		Assert.True(laser.collider.enabled);
		Assert.Equal(4.5f, ((BoxCollider)laser.collider).size.z, 2);
		Assert.Equal(15f, ((BoxCollider)beam.collider).size.z, 2);
		Assert.NotNull(GameObject.Find("Crate(Clone)"));
		Assert.True(fire.collider.enabled && maybe.collider.enabled);
		cycle.SendMessage("turnOn");
		enter(reveal.gameObject);
		// Reveal shows the bridge and hides its own mesh; the plank's collider goes off within 0.3
		// s.
		Assert.True(reveal.obj.activeSelf && !reveal.renderer.enabled);
		Host.Run(0.3f);
		Assert.False(plank.enabled);
		Assert.True(cycle.objInCycle[0].obj.activeSelf && !cycle.objInCycle[1].obj.activeSelf);
		Host.Run(0.8f);
		Assert.False(laser.collider.enabled);
		Assert.True(!cycle.objInCycle[0].obj.activeSelf && cycle.objInCycle[1].obj.activeSelf);
		// After the first rest the laser is on once more within 0.6 s, then stays off for two
		// seconds: its two cycles are spent.
		foreach(bool on in new[] { true, false, false }) {
			Host.Run(on ? 0.6f : 1f);
			Assert.Equal(on, laser.collider.enabled);
		}
		// disableAfter 1 has removed the bridge and switched the reveal off.
		Assert.True(reveal.obj == null && !reveal.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	// The launcher sees the player, fires its missile 0.7 s later, once; the missile blows up where it hits.
	[Fact]
	public void RocketLauncherFiresAtThePlayer() {
		RocketLauncher rl = null;
		RocketMissle m = null;
		start(() => {
			rl = trigger<RocketLauncher>("Launcher");
			rl.transform.position = z(20f);
			rl.foot = obj("Foot", rl.transform).transform;
			rl.body = obj("Body", rl.foot).transform;
			rl.laser = off(obj("Laser", rl.body)).transform;
			rl.lightBeam = new[] { off(obj("Beam", rl.body)).transform };
			rl.light = trigger<Fire>("Light").transform;
			rl.light.gameObject.AddComponent<MeshRenderer>();
			rl.lightMaterial = new Material();
			m = on<RocketMissle>("Missile", rl.body, typeof(BoxCollider));
			m.particles = ps("Smoke", m.transform);
			m.boomParticles = ps("Blast", m.transform);
			m.wave = off(obj("Wave", m.transform));
			m.boomSoundObj = on<SoundObject>("Boom", m.transform).gameObject;
			rl.missles = new[] { m };
		});
		go();
		enter(rl.gameObject);
		Host.Frame();
		// Seeing the player lights the laser, beam and light and gives the light its material.
		Assert.True(rl.laser.gameObject.activeSelf && rl.lightBeam[0].gameObject.activeSelf && rl.light.collider.enabled);
		Assert.Same(rl.lightMaterial, rl.light.renderer.sharedMaterial);
		// At 0.8 s, past the 0.7 s wait, the missile is unparented and flying at over 10.
		Host.Run(0.8f);
		Assert.False(rl.laser.gameObject.activeSelf || rl.light.collider.enabled);
		Assert.Null(m.transform.parent);
		Assert.True(m.rigidbody.velocity.magnitude > 10f && m.particles.isPlaying);
		Transform wall = obj("Wall", null, typeof(BoxCollider)).transform;
		wall.position = z(2f);
		hit(m.gameObject, wall, Vector3.zero);
		Host.Frame();
		// m compares null once destroyed, yet its fields still refer to the wave and blast it left
		// behind.
		Assert.True(m == null && m.wave.activeSelf && m.boomParticles.isPlaying);
		Assert.True(Vector3.Distance(wall.position, m.boomParticles.transform.position) < 0.001f);
		// The launcher's slot is emptied, so it fires once.
		Assert.Null(rl.missles[0]);
		Assert.Empty(Host.exceptions);
	}

	// A button makes the canon shoot; a tap at the TNT blows the bomb and ends the cinematic, with or without a delay; a charge blows its pieces.
	[Fact]
	public void CanonTntAndCharges() {
		Button b = null;
		Canon canon = null;
		TNTBoom tnt = null;
		Explosion charge = null;
		GameObject piece = null, stone = null;
		start(() => {
			b = trigger<Button>("Button");
			b.from = b.to = b.transform;
			// Speed 0: the press doesn't travel.
			b.btnSpeed = 0f;
			canon = on<Canon>("Canon");
			canon.button = b;
			canon.enableCollider = obj("Hatch", null, typeof(BoxCollider)).collider;
			canon.bullets = new Bullet[2];
			for(int i = 0; i < 2; i++) {
				canon.bullets[i] = on<Bullet>("Bullet" + i, canon.transform, typeof(Rigidbody), typeof(SphereCollider));
				canon.bullets[i].bulletSpeed = z(-20f);
				canon.bullets[i].destroyAtCollision = true;
			}
			tnt = trigger<TNTBoom>("TNT");
			tnt.levelEnd = on<LevelEnd>("End");
			tnt.detonator = on<Detonator>("Handle");
			tnt.detonator.point = obj("Down").transform;
			tnt.detonator.point.position = Vector3.down;
			ExplosionDie bomb = on<ExplosionDie>("Bomb", null, typeof(SphereCollider));
			bomb.transform.position = z(30f);
			bomb.radius = 3f;
			bomb.power = bomb.pieceMass = 1f;
			tnt.detonator.bomb = bomb.gameObject;
			(piece = obj("Piece", bomb.transform, typeof(BoxCollider))).tag = "Dynamic";
			charge = on<Explosion>("Charge");
			charge.epicenter = charge.transform;
			charge.force = 100f;
			(stone = obj("Stone", charge.transform, typeof(BoxCollider), typeof(Rigidbody))).rigidbody.isKinematic = true;
		});
		go();
		enter(b.gameObject);
		// Entering starts the canon: the hatch's collider goes off and both bullets are still in
		// place.
		Assert.True(canon.bullets[1] != null && !canon.enableCollider.enabled);
		Host.Run(0.15f);
		Assert.False(canon.hasAmmo());
		Bullet shot = GameObject.Find("Bullet1").GetComponent<Bullet>();
		Assert.Equal(-20f, shot.rigidbody.velocity.z);
		Host.Run(0.3f);
		Assert.True(canon.enableCollider.enabled);
		// A bullet with destroyAtCollision is gone when it hits the hatch.
		hit(shot.gameObject, canon.enableCollider, Vector3.zero);
		Assert.False(shot.gameObject.activeSelf);

		enter(tnt.gameObject);
		Assert.False(player.active);
		// A tap: press, then release 0.1 s later.
		Host.SetMouse(Vector3.zero, true);
		Host.Run(0.1f);
		Host.SetMouse(Vector3.zero, false);
		Host.Run(0.6f);
		Assert.Equal(Vector3.down, tnt.detonator.transform.position);
		// The bomb's Dynamic piece is unparented and thrown.
		Assert.True(piece.transform.parent == null && piece.rigidbody.velocity.magnitude > 0f);
		Host.Run(1.5f);
		// cinCompleted is private, so it is read and reset through reflection, and the second run
		// with no delay must set it again.
		Assert.True((bool)typeof(LevelEnd).GetField("cinCompleted", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tnt.levelEnd));
		typeof(LevelEnd).GetField("cinCompleted", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tnt.levelEnd, false);
		tnt.delayToDetonation = 0f;
		tnt.action();
		Host.Run(1.6f);
		Assert.True((bool)typeof(LevelEnd).GetField("cinCompleted", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tnt.levelEnd));

		// The charge removes itself and frees its kinematic stone with a push.
		charge.turnOn();
		Host.Frame();
		Assert.True(charge == null && stone.transform.parent == null && !stone.rigidbody.isKinematic && stone.rigidbody.velocity.magnitude > 0f);
		Assert.Empty(Host.exceptions);
	}

	// Fire wall, brittle pot, random spikes, oil, falling platform, joint trigger and an animated trap with a round collider.
	[Fact]
	public void FireBreakingSpikesOilAndDrops() {
		FireWall wall = null;
		BrittleObj pot = null;
		RandomSpikes spikes = null;
		OIL oil = null;
		AnimatorStart slab = null;
		GameObject shard = null, platform = null, drop = null, chain = null, hangs = null;
		start(() => {
			wall = on<FireWall>("FireWall");
			wall.points = new[] { obj("Point").transform };
			// The fire moves to the point at z 7 and autoTurnOff 1 puts it out by 1.1 s.
			wall.points[0].position = z(7f);
			wall.fire = trigger<Fire>("Fire");
			wall.fire.autoTurnOff = 1f;
			pot = on<BrittleObj>("Pot", null, typeof(Rigidbody), typeof(BoxCollider));
			pot.rigidbody.isKinematic = true;
			shard = obj("Shard", pot.transform, typeof(BoxCollider));
			spikes = trigger<RandomSpikes>("Spikes");
			spikes.spikesPair = new[] { new TransformPair { objTop = trigger<Fire>("Top").transform, objBottom = trigger<Fire>("Bottom").transform } };
			oil = trigger<OIL>("Oil");
			oil.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero }, colors = new[] { Color.red } };
			oil.splash = ps("Splash");
			(platform = obj("Platform", null, typeof(Rigidbody))).rigidbody.isKinematic = true;
			drop = obj("Drop", platform.transform, typeof(BoxCollider), typeof(FallDown));
			chain = obj("Chain", null, typeof(Rigidbody), typeof(HingeJoint), typeof(BoxCollider));
			chain.rigidbody.useGravity = false;
			DestroyJointTrigger cut = add<DestroyJointTrigger>(chain);
			cut.force = Vector3.up;
			cut.subDestroy = new[] { (hangs = obj("Hangs")).transform };
			slab = trigger<AnimatorStart>("Slab");
			slab.anim = obj("SlabBody", null, typeof(Animator), typeof(SphereCollider)).GetComponent<Animator>();
			slab.disableColliderSize = false;
		});
		go();
		wall.turnOn();
		Assert.Equal(z(7f), wall.fire.transform.position);
		Assert.True(wall.fire.collider.enabled);
		Host.Run(1.1f);
		Assert.False(wall.fire.collider.enabled);
		GameObject rock = obj("Rock", null, typeof(Rigidbody), typeof(BoxCollider));
		// Both masses 10: a hit at 10 leaves the pot whole, one at 30 breaks it and the shard
		// flies on at -30.
		rock.rigidbody.mass = pot.rigidbody.mass = 10f;
		hit(pot.gameObject, rock.transform, z(-10f));
		Assert.Same(pot.transform, shard.transform.parent);
		hit(pot.gameObject, rock.transform, z(-30f));
		Host.Frame();
		Assert.True(pot == null && shard.transform.parent == null);
		Assert.Equal(-30f, shard.rigidbody.velocity.z, 0);
		enter(spikes.gameObject);
		Host.Run(0.2f);
		// One spike of the pair on and the other off.
		Assert.NotEqual(spikes.spikesPair[0].objTop.collider.enabled, spikes.spikesPair[0].objBottom.collider.enabled);
		enter(oil.gameObject);
		// Oil sets the player's drag to 30 and clones its splash.
		Assert.Equal(30f, player.rigidbody.drag);
		Assert.NotNull(GameObject.Find("Splash(Clone)"));
		// The FallDown child frees its platform.
		enter(drop);
		Assert.False(platform.rigidbody.isKinematic);
		enter(chain);
		Host.Run(0.05f);
		// The chain loses its joint, Hangs is destroyed and the chain moves up.
		Assert.True(chain.GetComponent<HingeJoint>() == null && hangs == null && chain.rigidbody.velocity.y > 0f);
		enter(slab.gameObject);
		Host.Run(0.05f);
		// With disableColliderSize false the slab's collider goes off and Start is set.
		Assert.True(!slab.anim.collider.enabled && slab.anim.GetBool("Start"));
		Assert.Empty(Host.exceptions);
	}
}
