// Tests of checkpoints (J28), death (J29), level triggers and switches (J31), traps (J32) and enemies (J33), in a level scene built as the game's levels hold it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static LevelScene;

// Builds a level scene: the HUD canvas (Interface, tagged Menu, with DB and Die), the player, the checkpoint ghost
// (tagged Respawn) and the activators holder; a test adds its own objects in `extra`. The builder is registered for
// the level's index, so a reload builds the level again, as the engine would.
public static class LevelScene {
	public const int index = 2;
	public static Interface hud { get { return Interface.obj; } }
	public static Player player { get { return Player.obj; } }
	public static Transform holder { get { return GameObject.FindWithTag("ActivatorsHolder").transform; } }

	// Starts a new run at the level, UberMind already up as the menu leaves it; the tutorials that would hold back the
	// bonuses of levels 1-3 are done.
	public static void start(Action extra = null) {
		Host.Reset();
		DB.setTutorDoneByType(TutorialType.UseSlowMo);
		DB.setTutorDoneByType(TutorialType.UseCheckpoint);
		UberMind.init();
		Host.scenes[index] = () => build(extra);
		Host.LoadLevel(index);
		Host.Frame();
	}

	static void build(Action extra) {
		canvas();
		makePlayer();
		ghost();
		GameObject h = new GameObject("Activators");
		h.tag = "ActivatorsHolder";
		if(extra != null) extra();
	}

	// Presses Go once the level has been open 0.2 s.
	public static void go() {
		Host.Run(0.25f);
		hud.go();
		Host.Frame();
	}

	// A script as a scene holds it: Unity's serializer leaves no array, list, string or serializable class field null.
	public static Component add(GameObject go, Type type) {
		Component c = go.AddComponent(type);
		fill(c);
		return c;
	}
	static void fill(object o) {
		foreach(FieldInfo f in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			if(f.GetValue(o) != null || typeof(UnityEngine.Object).IsAssignableFrom(t) || !(t.IsArray || t == typeof(string) || t.IsClass && t.IsSerializable)) continue;
			object v = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : t == typeof(string) ? "" : Activator.CreateInstance(t);
			f.SetValue(o, v);
			if(!t.IsArray && t != typeof(string)) fill(v);
		}
	}
	public static T add<T>(GameObject go) where T : Component { return (T)add(go, typeof(T)); }

	public static GameObject obj(string name, Transform parent = null, params Type[] types) {
		GameObject go = new GameObject(name, types);
		if(parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject canvas() {
		obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		GameObject c = obj("Interface", null, typeof(RectTransform));
		c.tag = "Menu";
		c.AddComponent<DB>();
		c.AddComponent<Die>();
		Interface i = c.AddComponent<Interface>();
		i.timer = obj("Timer", c.transform).AddComponent<Timer>();
		i.timer.label = obj("Label", i.timer.transform).AddComponent<Text>();
		i.buttonsCounter = obj("Buttons", c.transform).AddComponent<Counter>();
		i.buttonsCounter.label = obj("Label", i.buttonsCounter.transform).AddComponent<Text>();
		i.goBtn = obj("Go", c.transform);
		i.pauseBtn = obj("Pause", c.transform, typeof(Image));
		i.buttonsIco = obj("ButtonsIco", c.transform);
		i.bonusPlace = new GameObject[3];
		for(int s = 0; s < 3; s++) {
			i.bonusPlace[s] = obj("Bonus" + s, c.transform);
			obj("Ico", i.bonusPlace[s].transform, typeof(Image));
			i.bonusPlace[s].SetActive(false);
		}
		i.collectedItem = new List<CollectedItemInfo>();
		return c;
	}

	// A rig with the rag doll's parts (each with a kinematic "Bone" inside, as burning or electrocution shows it) and its effects.
	public static RagDoll doll(GameObject go) {
		RagDoll d = go.AddComponent<RagDoll>();
		d.model = obj("Model", go.transform).transform;
		Transform pelvis = obj("pelvis", go.transform).transform;
		Dictionary<string, Transform> parts = new Dictionary<string, Transform> { { "pelvis", pelvis } };
		foreach(string[] p in new[] { new[] { "ribcage", "pelvis" }, new[] { "head", "ribcage" }, new[] { "lThigh", "pelvis" }, new[] { "lCalf", "lThigh" }, new[] { "lFoot", "lCalf" }, new[] { "rThigh", "pelvis" }, new[] { "rCalf", "rThigh" }, new[] { "rFoot", "rCalf" }, new[] { "lUpperarm", "ribcage" }, new[] { "lForearm", "lUpperarm" }, new[] { "lPalm", "lForearm" }, new[] { "rUpperarm", "ribcage" }, new[] { "rForearm", "rUpperarm" }, new[] { "rPalm", "rForearm" }, new[] { "cape", "ribcage" } })
			parts[p[0]] = obj(p[0], parts[p[1]]).transform;
		foreach(KeyValuePair<string, Transform> p in parts) {
			p.Value.localPosition = Vector3.up * 0.1f;
			typeof(RagDoll).GetField(p.Key).SetValue(d, p.Value);
			GameObject bone = obj("Bone", p.Value, typeof(MeshRenderer), typeof(BoxCollider));
			bone.AddComponent<Rigidbody>().isKinematic = true;
			bone.SetActive(false);
		}
		d.flame = obj("Flame", go.transform).AddComponent<ParticleSystem>();
		d.poison = obj("Poison", go.transform).AddComponent<ParticleSystem>();
		d.electric = obj("Electric", go.transform).AddComponent<ParticleSystem>();
		return d;
	}

	// The player, standing still: the physics stand-in has no ground to hold him up, so gravity and his spring are off.
	public static Player makePlayer() {
		GameObject p = obj("Player", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource), typeof(LineRenderer));
		p.tag = "Player";
		p.rigidbody.useGravity = false;
		p.AddComponent<Controll>();
		p.AddComponent<PlayerSpring>().enabled = false;
		add<PlayerSoundController>(p);
		p.AddComponent<PlayerClothController>();
		p.AddComponent<RopeController>().hook = obj("Hook", p.transform);
		AuraManager aura = p.AddComponent<AuraManager>();
		aura.ground = obj("AuraGround", p.transform, typeof(BoxCollider)).AddComponent<Aura>();
		aura.side = obj("AuraSide", p.transform, typeof(BoxCollider)).AddComponent<Aura>();
		aura.cap = obj("AuraCap", p.transform, typeof(BoxCollider)).AddComponent<Aura>();
		doll(p);
		Player player = p.AddComponent<Player>();
		player.aura = aura;
		player.weapon = obj("Weapon", p.transform).transform;
		player.shield = obj("Shield", p.transform, typeof(MeshRenderer)).AddComponent<PlayerShield>();
		return player;
	}

	// The checkpoint's ghost: a silhouette rag doll the checkpoint poses as the player stood.
	public static CheckpointInstantController ghost() {
		GameObject g = obj("CheckpointInstant");
		g.tag = "Respawn";
		CheckpointInstantController c = g.AddComponent<CheckpointInstantController>();
		doll(g);
		c.rootBone = obj("RootBone", g.transform);
		c.magicDust = obj("MagicDust", g.transform).AddComponent<ParticleSystem>();
		c.flare = obj("Flare", g.transform).AddComponent<ParticleSystem>();
		return c;
	}

	// An enemy of the level: a rag doll with a look-at head, a ground aura, a weapon whose blade kills (DieTrigger) and
	// the trigger that wakes him (EnemyActivator).
	public static Enemy enemy(string name, Vector3 position) {
		GameObject e = obj(name, null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource));
		e.tag = "Enemy";
		e.transform.position = position;
		e.AddComponent<PlayerSpring>();
		add<PlayerSoundController>(e);
		obj("AuraGround", e.transform, typeof(BoxCollider)).AddComponent<Aura>();
		e.AddComponent<RootMotion.FinalIK.LookAtIK>().solver.head.transform = doll(e).head;
		Enemy enemy = add<Enemy>(e);
		enemy.weapon = obj("Weapon", e.transform, typeof(BoxCollider)).transform;
		add<Weapon>(enemy.weapon.gameObject);
		obj("Blade", enemy.weapon, typeof(BoxCollider)).AddComponent<DieTrigger>();
		obj("Activator", e.transform, typeof(BoxCollider)).AddComponent<EnemyActivator>();
		return enemy;
	}

	// The level's follow camera (tagged MainCamera) with its sub camera.
	public static Camera2D camera() {
		GameObject c = obj("Camera", null, typeof(Camera));
		c.tag = "MainCamera";
		Camera2D cam = add<Camera2D>(c);
		cam.subCamera = obj("SubCam", c.transform, typeof(Camera), typeof(BoxCollider)).transform;
		return cam;
	}

	// What the engine sends when the player's (or who's) collider enters a trigger: a message to each side.
	public static void enter(GameObject trigger, Component who = null) {
		GameObject other = (who ?? player).gameObject;
		trigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
		if(trigger.GetComponent<Collider>() != null) other.SendMessage("OnTriggerEnter", trigger.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
	}

	// A pickup of the level's list of collected items (the scene holds Interface.collectedItem): a parent tagged collectedItem with the item inside.
	public static T item<T>(string name) where T : CollectedItem {
		GameObject parent = obj(name, null, typeof(Animator));
		parent.tag = "collectedItem";
		hud.collectedItem.Add(parent.AddComponent<CollectedItemInfo>());
		GameObject i = obj("Item", parent.transform, typeof(SphereCollider));
		T t = i.AddComponent<T>();
		t.glow = obj("Glow", i.transform, typeof(MeshRenderer)).transform;
		t.particles = obj("Particles", i.transform).AddComponent<ParticleSystem>();
		return t;
	}

	public static void hit(GameObject target, Component who, Vector3 velocity) {
		target.SendMessage("OnCollisionEnter", new Collision { collider = who.GetComponent<Collider>(), relativeVelocity = velocity, contacts = new[] { new ContactPoint { point = who.transform.position } } });
	}
}

public class LevelHazardTests {
	// J29: a fire trap burns the player: the burn and death counters rise, the bones fly, and 3 s later the level reloads with a new player.
	[Fact]
	public void FireTrapBurnsThePlayerAndTheLevelReloads() {
		GameObject trap = null;
		LevelScene.start(() => {
			trap = LevelScene.obj("Fire", null, typeof(BoxCollider));
			trap.AddComponent<DieTrigger>();
			trap.AddComponent<BonesThrow>();
		});
		LevelScene.go();
		Player first = LevelScene.player;
		first.rigidbody.velocity = new Vector3(0f, 0f, 8f);
		LevelScene.enter(trap);
		Host.Frame();
		Assert.True(first.isDie);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(1, DB.obj.getPlayerInfo().burnDieCount);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Host.Run(3.1f);
		Assert.True(first == null);
		Assert.False(LevelScene.player.isDie);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Assert.Empty(Host.exceptions);
	}
	// J28: a checkpoint placed with the bonus brings the player back there after a death, with the buttons, time, artefact,
	// collected items and the floor button he had pressed (replayed: its door opens again).
	[Fact]
	public void CheckpointBringsTheLevelBackAfterDeath() {
		GameObject trap = null, floor = null, door = null;
		ButtonCollect coin = null;
		Artefact scarab = null;
		LevelScene.start(() => {
			trap = LevelScene.obj("Spikes", null, typeof(BoxCollider));
			trap.AddComponent<DieTrigger>();
			coin = LevelScene.item<ButtonCollect>("Coin");
			scarab = LevelScene.item<Artefact>("Scarab");
			floor = LevelScene.obj("FloorButton", LevelScene.holder, typeof(BoxCollider));
			Button b = floor.AddComponent<FloorButton>();
			b.from = LevelScene.obj("Up").transform;
			b.to = LevelScene.obj("Down").transform;
			door = LevelScene.obj("Door");
			door.SetActive(false);
			ActivateObj open = LevelScene.obj("Opener").AddComponent<ActivateObj>();
			open.button = b;
			open.obj = new[] { door };
			open.deactivateObj = new GameObject[0];
		});
		DB.obj.getBonusInfo().Checkpoint = 2;
		LevelScene.hud.assignBonuses(1, BonusType.Checkpoint);
		LevelScene.go();
		LevelScene.enter(coin.gameObject);
		LevelScene.enter(scarab.gameObject);
		LevelScene.enter(floor);
		Host.Run(2f);
		Assert.True(door.activeSelf);
		Assert.False(coin.gameObject.activeSelf);
		LevelScene.player.transform.position = new Vector3(0f, 1f, 12f);
		LevelScene.hud.tapBonusBtn();
		Host.Frame();
		CheckpointInstantController ghost = CheckpointInstantController.obj;
		Assert.True(ghost.active);
		Assert.Equal(1, DB.obj.getBonusInfo().Checkpoint);
		Assert.Equal(1, DB.obj.getPlayerInfo().checkpointUsed);
		float time = LevelScene.hud.getLevelTime();
		Player first = LevelScene.player;
		Host.Run(1f);
		LevelScene.enter(trap);
		Host.Run(4.2f);
		Player player = LevelScene.player;
		Assert.True(first == null);
		Assert.Equal(new Vector3(0f, 1f, 12f), player.transform.position);
		Assert.True(player.rigidbody.isKinematic);
		Assert.Equal(1, LevelScene.hud.getButtonsCount());
		Assert.Equal(time, LevelScene.hud.getLevelTime(), 1);
		Assert.True(LevelScene.hud.isArtefactCollected());
		Assert.Null(GameObject.Find("Coin"));
		Assert.True(door.activeSelf);
		Assert.Same(ghost, CheckpointInstantController.obj);
		Assert.Single(GameObject.FindGameObjectsWithTag("Respawn"));
		Assert.Empty(Host.exceptions);
	}
	static GameObject trap(string name, params Type[] types) {
		GameObject t = LevelScene.obj(name, null, typeof(BoxCollider));
		t.AddComponent<DieTrigger>();
		foreach(Type type in types) LevelScene.add(t, type);
		return t;
	}

	// J29: each death scenario beside a DieTrigger counts the player's death under its kind, and the death counts once.
	[Fact]
	public void EachDeathScenarioCountsItsKind() {
		foreach(string[] kind in new[] { new[] { "ElectricDie", "electricDieCount" }, new[] { "PoisonDie", "poisonDieCount" }, new[] { "PierceMeat", "pierceDieCount" }, new[] { "ExplosionDie", "bombDieCount" }, new[] { "ScarabeyBath", "eatedDieCount" }, new[] { "FallDie", "fallDieCount" } }) {
			GameObject t = null;
			LevelScene.start(() => {
				t = trap("Trap", Type.GetType(kind[0] + ", Game"));
				ScarabeyBath eaters = t.GetComponent<ScarabeyBath>();
				if(eaters != null) eaters.dieParticles = LevelScene.obj("Eaters").AddComponent<ParticleSystem>();
			});
			LevelScene.go();
			LevelScene.enter(t);
			LevelScene.enter(t);
			Host.Run(1.5f);
			PlayerInfo info = DB.obj.getPlayerInfo();
			Assert.Equal(1, (int)typeof(PlayerInfo).GetField(kind[1]).GetValue(info));
			Assert.Equal(1, info.dieCount);
			Assert.True(LevelScene.player.isDie);
			Assert.Empty(Host.exceptions);
		}
	}
	// J29 with J25: a Life in the slot takes the trap's blow: the soul flies 2 units up, the player comes back there alive
	// and immortal for 2 s, and the level does not reload; a blow after that kills him.
	[Fact]
	public void LifeTakesTheBlowAndBringsThePlayerBack() {
		GameObject t = null;
		LevelScene.start(() => t = trap("Saw"));
		DB.obj.getBonusInfo().Life = 1;
		LevelScene.hud.assignBonuses(1, BonusType.Life);
		LevelScene.go();
		Player player = LevelScene.player;
		player.transform.position = new Vector3(0f, 1f, 5f);
		LevelScene.enter(t);
		Host.Frame();
		Assert.True(player.isDie);
		Assert.Equal(0, DB.obj.getBonusInfo().Life);
		Host.Run(1.6f);
		Assert.False(player.isDie);
		Assert.True(player.immortal);
		Assert.Equal(new Vector3(0f, 3f, 5f), player.transform.position);
		LevelScene.enter(t);
		Host.Run(2f);
		Assert.False(player.isDie);
		Assert.Equal(0, DB.obj.getPlayerInfo().dieCount);
		LevelScene.enter(t);
		Host.Run(3.1f);
		Assert.True(player == null);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Assert.Empty(Host.exceptions);
	}

	static Muk mummy(string name) {
		GameObject m = LevelScene.obj(name, null, typeof(Rigidbody), typeof(CapsuleCollider));
		m.tag = "Enemy";
		LevelScene.doll(m);
		return LevelScene.add<Muk>(m);
	}

	// J29: the eternal-life cheat spares the player; an enemy's own weapon (isEnemy) spares enemies, a trap kills them;
	// a pit (FallDieTrigg) arms the fall, and only the hard landing after it kills.
	[Fact]
	public void DeathRules() {
		GameObject t = null, weapon = null, pit = null;
		Muk m = null;
		LevelScene.start(() => {
			t = trap("Fire");
			weapon = trap("Spear");
			weapon.GetComponent<DieTrigger>().isEnemy = true;
			m = mummy("Mummy");
			pit = LevelScene.obj("Pit", null, typeof(BoxCollider));
			pit.AddComponent<FallDieTrigg>();
		});
		LevelScene.go();
		Player player = LevelScene.player;
		GlobalVariables.eternalLife = true;
		LevelScene.enter(t);
		Assert.False(player.isDie);
		GlobalVariables.eternalLife = false;
		LevelScene.enter(weapon, m);
		Assert.False(m.isDie);
		LevelScene.enter(t, m);
		Assert.True(m.isDie);
		Assert.True(m.collider.enabled == false && m.rigidbody.isKinematic);
		LevelScene.hit(player.gameObject, LevelScene.obj("Ground", null, typeof(BoxCollider)).transform, new Vector3(0f, 30f, 0f));
		LevelScene.enter(pit);
		LevelScene.hit(player.gameObject, GameObject.Find("Ground").transform, new Vector3(0f, 10f, 0f));
		Host.Frame();
		Assert.False(player.isDie);
		LevelScene.hit(player.gameObject, GameObject.Find("Ground").transform, new Vector3(0f, 30f, 0f));
		Host.Frame();
		Assert.True(player.isDie);
		Assert.Equal(1, DB.obj.getPlayerInfo().dieCount);
		Assert.Empty(Host.exceptions);
	}
	// J33: the player steps into the enemy's activator: the enemy wakes (no checkpoint can be placed while he is on), runs
	// after the player while he is far and attacks him near; a trap kills the enemy: he throws his weapon and falls as a rag doll.
	[Fact]
	public void EnemyWakesChasesAttacksAndDies() {
		Enemy e = null;
		GameObject t = null;
		LevelScene.start(() => {
			e = LevelScene.enemy("Mummy", new Vector3(0f, 0f, 10f));
			t = trap("Fire");
		});
		LevelScene.go();
		Player player = LevelScene.player;
		Animator anim = e.GetComponent<Animator>();
		Collider blade = e.weapon.GetChild(0).collider;
		Assert.False(blade.enabled);
		LevelScene.enter(e.transform.Find("Activator").gameObject);
		Host.Run(0.05f);
		Assert.False(player.isCanPutCheckpoint());
		Assert.True(anim.GetBool("Activated") && blade.enabled && blade.GetComponent<DieTrigger>().isEnemy);
		Assert.Equal(2, anim.GetInteger("Speed"));
		Assert.Equal(0, anim.GetInteger("AttakIndex"));
		player.transform.position = new Vector3(0f, 0f, 8f);
		Host.Frame();
		Assert.Equal(1, anim.GetInteger("AttakIndex"));
		LevelScene.enter(t, e);
		Host.Frame();
		Assert.True(player.isCanPutCheckpoint());
		Assert.Null(e.weapon.parent);
		Assert.NotNull(e.weapon.rigidbody);
		Assert.Equal("RagDoll", e.tag);
		Assert.False(e.enabled);
		Assert.Empty(Host.exceptions);
	}
	// J33: AZ runs to the waypoint the player passed (which he then drops), then at the player, and strikes with the spear
	// beside him; killed by a trap he falls as a rag doll, puts away his sub components and sends his last message once.
	[Fact]
	public void AZChasesStrikesAndDies() {
		AZ az = null;
		Waypoint wp = null;
		GameObject t = null, door = null;
		LevelScene.start(() => {
			GameObject a = LevelScene.obj("AZ", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource));
			a.tag = "Enemy";
			a.transform.position = new Vector3(0f, 0f, -10f);
			LevelScene.doll(a);
			LevelScene.add<PlayerSoundController>(a);
			az = LevelScene.add<AZ>(a);
			az.auraGround = LevelScene.obj("Aura", a.transform, typeof(BoxCollider)).AddComponent<Aura>();
			az.turboFly = LevelScene.obj("Turbo", a.transform).AddComponent<ParticleSystem>();
			az.subComponents = new[] { LevelScene.obj("Shield", a.transform) };
			door = LevelScene.obj("Door");
			door.SetActive(false);
			ActivateObj open = LevelScene.add<ActivateObj>(LevelScene.obj("Gate"));
			open.obj = new[] { door };
			az.messageAfterDie.obj = open.gameObject;
			az.messageAfterDie.message = "turnOn";
			wp = LevelScene.add<Waypoint>(LevelScene.obj("Waypoint", null, typeof(BoxCollider)));
			wp.TagActivator = "Player";
			wp.target = a;
			wp.transform.position = new Vector3(0f, 0f, -5f);
			t = trap("Fire");
		});
		LevelScene.go();
		Animator anim = az.GetComponent<Animator>();
		GameObject ground = LevelScene.obj("Ground", null, typeof(BoxCollider));
		ground.tag = "Ground";
		az.auraGround.SendMessage("OnTriggerStay", ground.collider);
		Assert.False(az.subComponents[0].activeSelf);
		LevelScene.enter(wp.gameObject);
		az.transform.position = new Vector3(0f, 0f, -4.5f);
		Host.Frame();
		Assert.Equal(0, anim.GetInteger("State"));
		LevelScene.enter(wp.gameObject, az);
		Host.Frame();
		Assert.True(wp == null);
		Assert.Equal(1, anim.GetInteger("State"));
		GameObject spear = LevelScene.obj("Spear");
		az.spearParticles = spear.AddComponent<ParticleSystem>();
		LevelScene.add<ExplosionDie>(spear);
		az.transform.position = new Vector3(0f, 0f, -0.5f);
		Host.Frame();
		Assert.True(az.spearParticles.isPlaying);
		az.SendMessage("rise");
		Assert.True(az.subComponents[0].activeSelf);
		LevelScene.enter(t, az);
		Host.Run(0.1f);
		Assert.True(az.isDie);
		Assert.False(az.subComponents[0].activeSelf);
		Assert.True(door.activeSelf);
		Assert.Equal("RagDoll", az.tag);
		Assert.Empty(Host.exceptions);
	}
	// J33: a trigger wakes the robot (turnOn): he leaves his stand and runs at the far player, stops and strikes beside
	// him, and stands still once the player is dead.
	[Fact]
	public void RobotWakesRunsAndStrikes() {
		RoboEnemy robo = null;
		TagSendMessage wake = null;
		GameObject t = null;
		LevelScene.start(() => {
			GameObject r = LevelScene.obj("Robot", LevelScene.obj("Stand").transform, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator));
			r.transform.position = new Vector3(0f, 0f, 10f);
			r.AddComponent<RootMotion.FinalIK.LookAtIK>().solver.head.transform = LevelScene.obj("Head", r.transform).transform;
			robo = LevelScene.add<RoboEnemy>(r);
			robo.moveParticles = LevelScene.obj("Jet", r.transform).AddComponent<ParticleSystem>();
			robo.moveParticles.transform.localPosition = Vector3.down;
			robo.auraGround = LevelScene.obj("AuraGround", r.transform, typeof(BoxCollider)).AddComponent<Aura>();
			robo.auraSide = LevelScene.obj("AuraSide", r.transform, typeof(BoxCollider)).AddComponent<Aura>();
			wake = LevelScene.add<TagSendMessage>(LevelScene.obj("Wake", null, typeof(BoxCollider)));
			wake.tag = "Player";
			wake.message = "turnOn";
			wake.obj = r;
			t = trap("Fire");
		});
		LevelScene.go();
		Animator anim = robo.GetComponent<Animator>();
		LevelScene.enter(wake.gameObject);
		Host.Run(0.05f);
		Assert.Null(robo.transform.parent);
		Assert.True(anim.GetBool("Activated") && robo.moveParticles.isPlaying && !robo.rigidbody.isKinematic);
		Assert.True(anim.GetBool("Run"));
		Assert.Equal(0, anim.GetInteger("AttakIndex"));
		LevelScene.player.transform.position = new Vector3(0f, 0f, 8f);
		Host.Run(0.05f);
		Assert.False(anim.GetBool("Run"));
		Assert.InRange(anim.GetInteger("AttakIndex"), 1, 3);
		LevelScene.player.transform.position = new Vector3(0f, 0f, 0f);
		LevelScene.enter(t);
		Host.Run(0.05f);
		Assert.False(anim.GetBool("Run"));
		Assert.Empty(Host.exceptions);
	}

	// J33: the tripod patrols; the player in its sight (EnemyAura sends killHim) makes it turn to him and fire the death
	// ray, whose collider is on for half a second: the ray kills by electricity.
	[Fact]
	public void TripodSeesThePlayerAndFiresItsRay() {
		Tripod tri = null;
		GameObject sight = null;
		LevelScene.start(() => {
			tri = LevelScene.add<Tripod>(LevelScene.obj("Tripod"));
			tri.transform.position = new Vector3(0f, 5f, 10f);
			tri.head = LevelScene.obj("Head", tri.transform, typeof(Rigidbody)).transform;
			tri.idlePoint = LevelScene.obj("Idle", tri.transform).transform;
			tri.searchPoints = new[] { LevelScene.obj("Look1").transform, LevelScene.obj("Look2").transform };
			tri.lightBeam = LevelScene.obj("Beam", tri.head).AddComponent<MeshRenderer>();
			tri.lightGlass = LevelScene.obj("Glass", tri.head).AddComponent<MeshRenderer>();
			tri.light = LevelScene.obj("Light", tri.head).AddComponent<Light>();
			GameObject ray = trap("Ray", typeof(ElectricDie));
			ray.transform.SetParent(tri.head, false);
			ray.collider.enabled = false;
			tri.deathRay = ray.AddComponent<ParticleSystem>();
			tri.deathRaySound = LevelScene.add<SoundObject>(LevelScene.obj("RaySound", tri.head));
			sight = LevelScene.obj("Sight", tri.transform, typeof(BoxCollider));
			EnemyAura aura = LevelScene.add<EnemyAura>(sight);
			aura.tag = new List<string> { "Player" };
			aura.message = "killHim";
			aura.obj = tri.transform;
		});
		LevelScene.go();
		Host.Run(1f);
		Assert.NotEqual(Quaternion.identity, tri.head.rotation);
		sight.SendMessage("OnTriggerStay", LevelScene.player.collider);
		Assert.False(sight.activeSelf);
		Host.Run(0.3f);
		Assert.True(tri.deathRay.isPlaying);
		Assert.False(tri.deathRay.collider.enabled);
		Host.Run(0.4f);
		Assert.True(tri.deathRay.collider.enabled);
		LevelScene.enter(tri.deathRay.gameObject);
		Assert.Equal(1, DB.obj.getPlayerInfo().electricDieCount);
		Host.Run(0.5f);
		Assert.False(tri.deathRay.collider.enabled);
		Assert.Empty(Host.exceptions);
	}
	// J33: Rockzilla wakes when his walk starts (his jaws then kill), runs faster the farther the player is, bites within
	// 5 units, and stands once the player is dead.
	[Fact]
	public void RockzillaWakesRunsAndBites() {
		Rockzilla rz = null;
		DieTrigger jaws = null;
		LevelScene.start(() => {
			LevelScene.camera();
			GameObject r = LevelScene.obj("Rockzilla", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(PlayerSpring));
			r.transform.position = new Vector3(0f, 0f, -12f);
			r.rigidbody.useGravity = false;
			r.GetComponent<PlayerSpring>()._activated = false;
			LevelScene.obj("Aura", r.transform, typeof(BoxCollider)).AddComponent<Aura>();
			rz = LevelScene.add<Rockzilla>(r);
			rz.leftArm = LevelScene.obj("LeftArm", r.transform).transform;
			rz.rightArm = LevelScene.obj("RightArm", r.transform).transform;
			rz.refractAir = LevelScene.obj("Air").transform;
			jaws = trap("Jaws").GetComponent<DieTrigger>();
			jaws.killPlayer = jaws.killEnemy = false;
			rz.dieTrig = new[] { jaws };
		});
		LevelScene.go();
		Animator anim = rz.GetComponent<Animator>();
		anim.Play("Base Layer.RockzillaWalk", 0);
		anim.SetFloat("Velocity", 1f);
		Host.Run(0.1f);
		Assert.True(jaws.killPlayer && rz.GetComponent<PlayerSpring>()._activated);
		Assert.InRange(rz.rigidbody.velocity.z, 12f, 13f);
		Assert.InRange(anim.speed, 1.2f, 1.3f);
		Assert.Equal(0, anim.GetInteger("FightType"));
		rz.transform.position = new Vector3(0f, 0f, -4f);
		Host.Frame();
		Assert.Equal(3, anim.GetInteger("FightType"));
		Assert.Equal(1f, anim.GetLayerWeight(1));
		LevelScene.enter(jaws.gameObject);
		Host.Run(0.1f);
		Assert.True(anim.GetBool("PlayerDie"));
		Assert.Equal(Vector3.zero, rz.rigidbody.velocity);
		Assert.Empty(Host.exceptions);
	}

	// J33: a shooting weapon fires its canon's bullets until none is left; a thrown one leaves the hand as a body flying
	// at its target; a ledge sends the enemy its jump; a throw in slow motion eases time down and back.
	[Fact]
	public void WeaponsJumpsAndSlowMotion() {
		LevelScene.start();
		Weapon gun = LevelScene.add<Weapon>(LevelScene.obj("Gun", LevelScene.obj("Hand").transform, typeof(BoxCollider)));
		gun.flyMode = Weapon.FlyMode.Shot;
		Canon canon = LevelScene.add<Canon>(gun.gameObject);
		Bullet bullet = LevelScene.add<Bullet>(LevelScene.obj("Bullet", gun.transform, typeof(Rigidbody), typeof(SphereCollider)));
		bullet.bulletSpeed = new Vector3(0f, 0f, -20f);
		canon.bullets = new[] { bullet };
		Assert.True(gun.canShoot());
		gun.shoot();
		Assert.False(gun.canShoot());
		Assert.Null(bullet.transform.parent);
		Assert.Equal(-20f, bullet.rigidbody.velocity.z);
		gun.flyMode = Weapon.FlyMode.LookAtTarget;
		gun.throwWeapon(new Vector3(0f, 5f, -5f), LevelScene.player.transform);
		Assert.Null(gun.transform.parent);
		Assert.False(gun.collider.isTrigger);
		Assert.Equal(new Vector3(0f, 5f, -5f), gun.rigidbody.velocity);
		Assert.Equal(RigidbodyConstraints.FreezePositionX, gun.rigidbody.constraints);

		Enemy e = null;
		Host.Build(() => e = LevelScene.enemy("Mummy", new Vector3(0f, 0f, 10f)));
		EnemySendMessage ledge = LevelScene.add<EnemySendMessage>(LevelScene.obj("Ledge", null, typeof(BoxCollider)));
		ledge.activity = EnemyActivity.Jump;
		ledge.floatData = new[] { 1f, 1f, 0f };
		Host.Frame();
		ledge.SendMessage("OnTriggerEnter", e.collider);
		Assert.True(e.GetComponent<Animator>().GetBool("Jump"));

		SlowMoTrigg slow = e.gameObject.AddComponent<SlowMoTrigg>();
		slow.runSlowMo(0.3f, 0.5f);
		Host.Run(0.2f);
		Assert.InRange(Time.timeScale, 0.31f, 0.99f);
		Host.Run(0.3f);
		Assert.Equal(0.3f, Time.timeScale);
		Host.Run(0.7f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(e.GetComponent<SlowMoTrigg>());
		Assert.Empty(Host.exceptions);
	}
	// J31: the player lands on a floor button: he stops and the camera looks at the show point; the button slides down
	// for a second and then turns on its switch, which lights the fire at once and opens the door 0.5 s later, when the
	// player runs on. Raised again (autoUnclick), the button turns the switch off.
	[Fact]
	public void FloorButtonWorksItsSwitch() {
		Button b = null;
		GameObject door = null;
		Fire fire = null;
		Camera2D cam = null;
		start(() => {
			cam = camera();
			b = add<FloorButton>(obj("FloorButton", null, typeof(BoxCollider)));
			b.from = obj("Up").transform;
			b.to = obj("Down", null).transform;
			b.showPoint = obj("Show").transform;
			b.playerStopTime = 1f;
			b.playerStopTimeCamera = 0.5f;
			b.autoUnclick = 4f;
			door = obj("Door");
			door.SetActive(false);
			fire = add<Fire>(obj("Fire", null, typeof(BoxCollider)));
			ActivateDeactivateObj sw = add<ActivateDeactivateObj>(obj("Switch"));
			sw.button = b;
			sw.objectsActivate = new[] { new ObjectWithBool { obj = door, activate = true, delay = 0.5f } };
			sw.objectsMessage = new[] { new ObjectWithStringDelay { obj = fire.gameObject, messageActive = "turnOn", messageUnactive = "turnOff" } };
		});
		go();
		b.to.position = new Vector3(0f, -0.2f, 0f);
		hit(b.gameObject, player, Vector3.down);
		Host.Run(0.2f);
		Assert.False(player.active);
		Assert.Same(b.showPoint, cam.target);
		Host.Run(0.9f);
		Assert.Equal(-0.2f, b.transform.position.y, 2);
		Assert.True(fire.collider.enabled);
		Assert.False(door.activeSelf);
		Host.Run(0.5f);
		Assert.True(door.activeSelf);
		Assert.True(player.active);
		Assert.Same(player.transform, cam.target);
		Host.Run(4f);
		Assert.False(door.activeSelf);
		Assert.False(fire.collider.enabled);
		Assert.Empty(Host.exceptions);
	}
	static T trigger<T>(string name) where T : Component { return add<T>(obj(name, null, typeof(BoxCollider))); }

	// J31: trigger scripts fire for their tag only: a message once (then no more), a list of messages each after its
	// delay, retagging, switching colliders and rigidbodies off and on, delayed scripts; a ground trap waits while the
	// player's shield holds and fires once the shield is gone.
	[Fact]
	public void TriggersFireForTheirTag() {
		start();
		GameObject rock = obj("Rock", null, typeof(Rigidbody), typeof(BoxCollider));
		rock.tag = "Dynamic";
		Fire fire = trigger<Fire>("Fire"), lamp = trigger<Fire>("Lamp");
		TagSendMessage send = trigger<TagSendMessage>("Send");
		send.tag = "Player"; send.message = "turnOn"; send.obj = fire.gameObject;
		TagSendMultipleMessage multi = trigger<TagSendMultipleMessage>("Multi");
		multi.tag = "Player";
		multi.objsInfo = new[] { new ObjectMessageInfo { obj = fire.gameObject, message = "turnOff" }, new ObjectMessageInfo { obj = lamp.gameObject, message = "turnOn", delay = 1f } };
		ChangeTag retag = trigger<ChangeTag>("Retag");
		retag.objects = new[] { new ObjectWithString { obj = rock.transform, newString = "Trap" } };
		SwitchComponentActivity free = trigger<SwitchComponentActivity>("Free");
		free.objects = new[] { new ObjectWithComponents { obj = rock, compType = ComponentType.RigidbodyComp, activity = Activity.enable } };
		colliderOff off = trigger<colliderOff>("Off");
		off.colObjs = new[] { rock };
		off.makeStatic = true;
		DelayedScriptActivation later = trigger<DelayedScriptActivation>("Later");
		later.scriptInfo = new[] { new DelayedScriptInfo { obj = fire.transform, delay = 1f } };
		ActivateObj groundTrap = trigger<ActivateObj>("GroundTrap");
		groundTrap.isGroundTrap = true;
		groundTrap.obj = new[] { rock };
		Host.Frame();
		enter(send.gameObject, rock.transform);
		Assert.False(fire.collider.enabled);
		enter(send.gameObject);
		Assert.True(fire.collider.enabled);
		enter(multi.gameObject);
		Host.Run(0.5f);
		Assert.False(fire.collider.enabled || lamp.collider.enabled);
		enter(send.gameObject);
		Host.Run(0.6f);
		Assert.False(fire.collider.enabled);
		Assert.True(lamp.collider.enabled);
		enter(retag.gameObject);
		Assert.Equal("Trap", rock.tag);
		rock.rigidbody.isKinematic = true;
		enter(free.gameObject);
		Assert.False(rock.rigidbody.isKinematic);
		hit(off.gameObject, player, Vector3.zero);
		Assert.True(rock.rigidbody.isKinematic && !rock.collider.enabled);
		enter(later.gameObject);
		Host.Run(0.9f);
		Assert.False(fire.collider.enabled);
		Host.Run(0.2f);
		Assert.True(fire.collider.enabled);
		rock.SetActive(false);
		player.shield.enableShield(ShieldType.GroundTraps);
		enter(groundTrap.gameObject);
		groundTrap.SendMessage("OnTriggerStay", player.collider);
		Assert.False(rock.activeSelf);
		player.shield.disableShield();
		groundTrap.SendMessage("OnTriggerStay", player.collider);
		Assert.True(rock.activeSelf);
		Assert.Empty(Host.exceptions);
	}
	// J31 with J32: a TimeSpan turns a laser on for 1 s and off for 0.5 s, twice, then leaves it off; the beam ends on
	// the wall. Random scripts pick from their lists; a cycle shows each object for its delay and keeps the last; a
	// switch trigger reveals its object, hides itself, and drops the object after disableAfter.
	[Fact]
	public void CyclesRandomsAndSwitches() {
		start();
		Laser laser = add<Laser>(obj("Laser", null, typeof(BoxCollider), typeof(MeshRenderer)));
		laser.transform.position = new Vector3(0f, 3f, 0f);
		laser.collider.isTrigger = true;
		obj("Wall", null, typeof(BoxCollider)).transform.position = new Vector3(0f, 3f, 5f);
		global::TimeSpan span = add<global::TimeSpan>(obj("Span"));
		span.obj = laser.transform;
		span.cycleCount = 2;
		span.restSpan = 0.5f;
		span.isOn = true;
		GameObject crate = obj("Crate");
		RandomCreator creator = add<RandomCreator>(obj("Creator"));
		creator.objs = new[] { crate };
		creator.createOnStart = true;
		Fire fire = trigger<Fire>("Fire");
		RandomTurnOn pick = add<RandomTurnOn>(obj("Pick"));
		pick.objs = new[] { fire.gameObject };
		pick.turnThisOn = true;
		RandomTrigger maybe = trigger<RandomTrigger>("Maybe");
		maybe.collider.enabled = false;
		SwitchObjCycle cycle = add<SwitchObjCycle>(obj("Cycle"));
		cycle.objInCycle = new[] { new ObjectsInCycle { obj = obj("A"), delay = 0.5f }, new ObjectsInCycle { obj = obj("B"), delay = 0.5f } };
		cycle.activateLast = true;
		cycle.objInCycle[1].obj.SetActive(false);
		SwitchObjects reveal = add<SwitchObjects>(obj("Reveal", null, typeof(BoxCollider), typeof(MeshRenderer)));
		reveal.obj = obj("Bridge");
		reveal.disableAfter = 1f;
		Collider plank = obj("Plank", reveal.obj.transform, typeof(BoxCollider)).collider;
		reveal.obj.SetActive(false);
		Host.Frame();
		Assert.True(laser.collider.enabled);
		Assert.Equal(4.5f, ((BoxCollider)laser.collider).size.z, 2);
		Assert.NotNull(GameObject.Find("Crate(Clone)"));
		Assert.True(fire.collider.enabled && maybe.collider.enabled);
		cycle.SendMessage("turnOn");
		enter(reveal.gameObject);
		Assert.True(reveal.obj.activeSelf && !reveal.renderer.enabled);
		Host.Run(0.3f);
		Assert.False(plank.enabled);
		Assert.True(cycle.objInCycle[0].obj.activeSelf && !cycle.objInCycle[1].obj.activeSelf);
		Host.Run(0.8f);
		Assert.False(laser.collider.enabled);
		Assert.True(!cycle.objInCycle[0].obj.activeSelf && cycle.objInCycle[1].obj.activeSelf);
		foreach(bool on in new[] { true, false, false }) {
			Host.Run(on ? 0.6f : 1f);
			Assert.Equal(on, laser.collider.enabled);
		}
		Assert.True(reveal.obj == null && !reveal.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}
	// J32: the player walks into the rocket launcher's sight: its laser, beams and red light come on, and 0.7 s later it
	// fires its missile and stops searching; the missile blows up where it hits (blast and wave stay) and is gone. It
	// fires each missile once.
	[Fact]
	public void RocketLauncherFiresAtThePlayer() {
		RocketLauncher rl = null;
		RocketMissle m = null;
		start(() => {
			rl = trigger<RocketLauncher>("Launcher");
			rl.transform.position = new Vector3(0f, 0f, 20f);
			rl.foot = obj("Foot", rl.transform).transform;
			rl.body = obj("Body", rl.foot).transform;
			rl.laser = obj("Laser", rl.body).transform;
			rl.lightBeam = new[] { obj("Beam", rl.body).transform };
			rl.light = trigger<Fire>("Light").transform;
			rl.light.gameObject.AddComponent<MeshRenderer>();
			rl.lightMaterial = new Material();
			rl.laser.gameObject.SetActive(false);
			rl.lightBeam[0].gameObject.SetActive(false);
			m = add<RocketMissle>(obj("Missile", rl.body, typeof(BoxCollider)));
			m.particles = obj("Smoke", m.transform).AddComponent<ParticleSystem>();
			m.boomParticles = obj("Blast", m.transform).AddComponent<ParticleSystem>();
			m.wave = obj("Wave", m.transform);
			m.wave.SetActive(false);
			m.boomSoundObj = add<SoundObject>(obj("Boom", m.transform)).gameObject;
			rl.missles = new[] { m };
		});
		go();
		enter(rl.gameObject);
		Host.Frame();
		Assert.True(rl.laser.gameObject.activeSelf && rl.lightBeam[0].gameObject.activeSelf && rl.light.collider.enabled);
		Assert.Same(rl.lightMaterial, rl.light.renderer.sharedMaterial);
		Host.Run(0.8f);
		Assert.False(rl.laser.gameObject.activeSelf || rl.light.collider.enabled);
		Assert.Null(m.transform.parent);
		Assert.True(m.rigidbody.velocity.magnitude > 10f && m.particles.isPlaying);
		GameObject wall = obj("Wall", null, typeof(BoxCollider));
		wall.transform.position = new Vector3(0f, 0f, 2f);
		hit(m.gameObject, wall.transform, Vector3.zero);
		Host.Frame();
		Assert.True(m == null);
		Assert.True(m.wave.activeSelf && m.boomParticles.isPlaying);
		Assert.True(Vector3.Distance(wall.transform.position, m.boomParticles.transform.position) < 0.001f);
		Assert.Null(rl.missles[0]);
		Assert.Empty(Host.exceptions);
	}
	// J32: a pressed button makes the canon shoot its two bullets 0.1 s apart (its collider off meanwhile); a bullet that
	// hits is gone. The player at the TNT stops; a tap sets the detonator off: the bomb throws the Dynamic pieces around
	// it and the level end's cinematic is done. A charge (Explosion) throws its pieces and is gone.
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
			b.btnSpeed = 0f;
			canon = add<Canon>(obj("Canon"));
			canon.button = b;
			canon.enableCollider = obj("Hatch", null, typeof(BoxCollider)).collider;
			canon.bullets = new Bullet[2];
			for(int i = 0; i < 2; i++) {
				canon.bullets[i] = add<Bullet>(obj("Bullet" + i, canon.transform, typeof(Rigidbody), typeof(SphereCollider)));
				canon.bullets[i].bulletSpeed = Vector3.back * 20f;
				canon.bullets[i].destroyAtCollision = true;
			}
			tnt = trigger<TNTBoom>("TNT");
			tnt.levelEnd = add<LevelEnd>(obj("End"));
			tnt.detonator = add<Detonator>(obj("Handle"));
			tnt.detonator.point = obj("Down").transform;
			tnt.detonator.point.position = Vector3.down;
			ExplosionDie bomb = add<ExplosionDie>(obj("Bomb", null, typeof(SphereCollider)));
			bomb.transform.position = new Vector3(0f, 0f, 30f);
			bomb.radius = 3f;
			bomb.power = 1f;
			bomb.pieceMass = 1f;
			tnt.detonator.bomb = bomb.gameObject;
			piece = obj("Piece", bomb.transform, typeof(BoxCollider));
			piece.tag = "Dynamic";
			charge = add<Explosion>(obj("Charge"));
			charge.epicenter = charge.transform;
			charge.force = 100f;
			stone = obj("Stone", charge.transform, typeof(BoxCollider), typeof(Rigidbody));
			stone.rigidbody.isKinematic = true;
		});
		go();
		enter(b.gameObject);
		Assert.NotNull(canon.bullets[1]);
		Assert.False(canon.enableCollider.enabled);
		Host.Run(0.15f);
		Assert.False(canon.hasAmmo());
		Bullet shot = GameObject.Find("Bullet1").GetComponent<Bullet>();
		Assert.Equal(-20f, shot.rigidbody.velocity.z);
		Host.Run(0.3f);
		Assert.True(canon.enableCollider.enabled);
		hit(shot.gameObject, canon.enableCollider, Vector3.zero);
		Assert.False(shot.gameObject.activeSelf);

		enter(tnt.gameObject);
		Assert.False(player.active);
		Host.SetMouse(Vector3.zero, true);
		Host.Run(0.1f);
		Host.SetMouse(Vector3.zero, false);
		Host.Run(0.6f);
		Assert.Equal(Vector3.down, tnt.detonator.transform.position);
		Assert.Null(piece.transform.parent);
		Assert.True(piece.rigidbody.velocity.magnitude > 0f);
		Host.Run(1.5f);
		Assert.True((bool)typeof(LevelEnd).GetField("cinCompleted", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tnt.levelEnd));

		charge.turnOn();
		Host.Frame();
		Assert.True(charge == null);
		Assert.True(stone.transform.parent == null && !stone.rigidbody.isKinematic && stone.rigidbody.velocity.magnitude > 0f);
		Assert.Empty(Host.exceptions);
	}
	// J32: a fire wall burns at one of its points and its fire goes out by itself; a brittle object breaks into its pieces
	// under a hard blow only; spikes strike one of each pair; oil slows what falls in and splashes; a platform drops
	// when the player steps on; a joint trigger frees its body, pushes it and removes what hangs on it.
	[Fact]
	public void FireBreakingSpikesOilAndDrops() {
		FireWall wall = null;
		BrittleObj pot = null;
		RandomSpikes spikes = null;
		OIL oil = null;
		GameObject shard = null, platform = null, drop = null, chain = null, hangs = null;
		start(() => {
			wall = add<FireWall>(obj("FireWall"));
			wall.points = new[] { obj("Point").transform };
			wall.points[0].position = new Vector3(0f, 0f, 7f);
			wall.fire = trigger<Fire>("Fire");
			wall.fire.autoTurnOff = 1f;
			pot = add<BrittleObj>(obj("Pot", null, typeof(Rigidbody), typeof(BoxCollider)));
			pot.rigidbody.isKinematic = true;
			shard = obj("Shard", pot.transform, typeof(BoxCollider));
			spikes = trigger<RandomSpikes>("Spikes");
			spikes.spikesPair = new[] { new TransformPair { objTop = trigger<Fire>("Top").transform, objBottom = trigger<Fire>("Bottom").transform } };
			oil = trigger<OIL>("Oil");
			oil.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero }, colors = new[] { Color.red } };
			oil.splash = obj("Splash").AddComponent<ParticleSystem>();
			platform = obj("Platform", null, typeof(Rigidbody));
			platform.rigidbody.isKinematic = true;
			drop = obj("Drop", platform.transform, typeof(BoxCollider));
			drop.AddComponent<FallDown>();
			chain = obj("Chain", null, typeof(Rigidbody), typeof(HingeJoint), typeof(BoxCollider));
			chain.rigidbody.useGravity = false;
			DestroyJointTrigger cut = add<DestroyJointTrigger>(chain);
			cut.force = Vector3.up;
			hangs = obj("Hangs");
			cut.subDestroy = new[] { hangs.transform };
		});
		go();
		wall.turnOn();
		Assert.Equal(new Vector3(0f, 0f, 7f), wall.fire.transform.position);
		Assert.True(wall.fire.collider.enabled);
		Host.Run(1.1f);
		Assert.False(wall.fire.collider.enabled);
		GameObject rock = obj("Rock", null, typeof(Rigidbody), typeof(BoxCollider));
		rock.rigidbody.mass = pot.rigidbody.mass = 10f;
		hit(pot.gameObject, rock.transform, Vector3.back * 10f);
		Assert.Same(pot.transform, shard.transform.parent);
		hit(pot.gameObject, rock.transform, Vector3.back * 30f);
		Host.Frame();
		Assert.True(pot == null && shard.transform.parent == null);
		Assert.Equal(-30f, shard.rigidbody.velocity.z, 0);
		enter(spikes.gameObject);
		Host.Run(0.2f);
		Assert.NotEqual(spikes.spikesPair[0].objTop.collider.enabled, spikes.spikesPair[0].objBottom.collider.enabled);
		enter(oil.gameObject);
		Assert.Equal(30f, player.rigidbody.drag);
		Assert.NotNull(GameObject.Find("Splash(Clone)"));
		enter(drop);
		Assert.False(platform.rigidbody.isKinematic);
		enter(chain);
		Host.Run(0.05f);
		Assert.Null(chain.GetComponent<HingeJoint>());
		Assert.True(hangs == null && chain.rigidbody.velocity.y > 0f);
		Assert.Empty(Host.exceptions);
	}
	// J28: no checkpoint while an enemy holds the player: the bonus stays in its slot, unspent. A button away from the
	// activators holder is replayed through its trigger there (ButtonCallback). An erased checkpoint lets the reload start
	// the level afresh.
	[Fact]
	public void CheckpointRules() {
		Button gate = null;
		GameObject door = null, t = null;
		start(() => {
			gate = trigger<Button>("Gate");
			gate.from = gate.to = gate.transform;
			gate.triggerForCheckpoint = add<ButtonCallback>(obj("GateCallback", holder));
			gate.triggerForCheckpoint.button = gate;
			door = obj("Door");
			door.SetActive(false);
			ActivateObj open = add<ActivateObj>(obj("Opener"));
			open.button = gate;
			open.obj = new[] { door };
			t = trap("Spikes");
		});
		DB.obj.getBonusInfo().Checkpoint = 2;
		hud.assignBonuses(1, BonusType.Checkpoint);
		go();
		Host.Run(2f);
		player.incrementEnemyCount();
		hud.tapBonusBtn();
		Host.Frame();
		Assert.False(CheckpointInstantController.obj.active);
		Assert.Equal(2, DB.obj.getBonusInfo().Checkpoint);
		Assert.NotNull(hud.bonusPlace[1].GetComponent<Checkpoint>());
		player.decrementEnemyCount();
		enter(gate.gameObject);
		hud.tapBonusBtn();
		Host.Run(1.1f);
		Assert.True(CheckpointInstantController.obj.active && door.activeSelf);
		enter(t);
		Host.Run(4.2f);
		Assert.True(door.activeSelf);
		LevelLoader.eraseCheckpoint(false);
		player.transform.position = Vector3.forward;
		enter(t);
		Host.Run(3.1f);
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.False(door.activeSelf);
		Assert.False(CheckpointInstantController.obj.active);
		Assert.Empty(Host.exceptions);
	}
}
