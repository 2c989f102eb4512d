// Tests of the hero's moves: control (J21), ropes (J22), swimming (J23), the mine cart (J34), platforms (J35) and cameras (J36).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A level scene as a level bundle holds it: the Menu canvas with DB and the HUD (Interface with its Go and pause
// buttons and timer), the EventSystem, the player with what Player reaches (auras, spring, rope hook, sounds,
// bones), the follow camera rig (Camera2D over the MainCamera) and a strip of ground under the player.
public static class PlayerLevel {
	public static Player player;
	public static Interface hud;
	public static Camera2D cam;
	public static Collider ground;

	public static Player build() {
		Host.Reset();
		System.Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:9");
		Host.Build(() => {
			GameObject canvas = Scenes.canvas();
			hud = canvas.AddComponent<Interface>();
			hud.goBtn = new GameObject("Go");
			hud.pauseBtn = new GameObject("Pause");
			hud.pauseBtn.AddComponent<Image>();
			hud.timer = new GameObject("Timer").AddComponent<Timer>();
			hud.timer.label = hud.timer.gameObject.AddComponent<Text>();
			hud.bonusPlace = new GameObject[0];
			new GameObject("EventSystem").AddComponent<EventSystem>();
			player = makePlayer();
			ground = box("Ground", "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(1f, 1f, 100f));
			GameObject rig = new GameObject("CameraRig");
			GameObject sub = child(rig.transform, "Camera", Vector3.zero).gameObject;
			sub.tag = "MainCamera";
			sub.AddComponent<Camera>();
			sub.AddComponent<BoxCollider>();
			rig.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
			cam = rig.AddComponent<Camera2D>();
			cam.subCamera = sub.transform;
		});
		Host.Run(0.3f);
		return player;
	}

	static Player makePlayer() {
		GameObject go = new GameObject("Player");
		go.tag = "Player";
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.mass = 70f;
		rb.isKinematic = true;
		rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
		go.AddComponent<CapsuleCollider>().center = Vector3.up;
		go.AddComponent<Animator>();
		go.AddComponent<LineRenderer>();
		go.AddComponent<Controll>();
		go.AddComponent<PlayerSpring>();
		PlayerSoundController sound = go.AddComponent<PlayerSoundController>();
		sound.jump = new SoundSet { clips = new AudioClip[0] };
		sound.footsteps = sound.landing = sound.ropeCatch = new SoundPack { soundSets = new SoundSet[0] };
		go.AddComponent<PlayerClothController>();
		RopeController hook = go.AddComponent<RopeController>();
		hook.root = child(go.transform, "HookRoot", new Vector3(0f, 1.5f, 0f));
		hook.hook = child(hook.root, "Hook", Vector3.zero).gameObject;
		Player p = go.AddComponent<Player>();
		Transform hips = child(go.transform, "Hips", Vector3.up);
		child(hips, "LeftHand", Vector3.zero);
		p.weapon = child(hips, "Weapon", Vector3.zero);
		p.catchPoint = child(go.transform, "CatchPoint", new Vector3(0f, 2f, 0.4f));
		p.ropePoint = new Transform[] { child(go.transform, "RopePoint", new Vector3(0f, 2f, 0f)), child(go.transform, "RopePoint1", new Vector3(0f, 2.2f, 0f)) };
		p.aura = child(go.transform, "Auras", Vector3.zero).gameObject.AddComponent<AuraManager>();
		p.aura.ground = aura(p.aura.transform, "GroundAura", Vector3.zero);
		p.aura.side = aura(p.aura.transform, "SideAura", new Vector3(0f, 1f, 0.5f));
		p.aura.cap = aura(p.aura.transform, "CapAura", new Vector3(0f, 2.2f, 0f));
		return p;
	}

	static Aura aura(Transform parent, string name, Vector3 at) {
		Transform t = child(parent, name, at);
		t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		return t.gameObject.AddComponent<Aura>();
	}

	public static Transform child(Transform parent, string name, Vector3 localPosition) {
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = localPosition;
		return t;
	}

	public static Collider box(string name, string tag, Vector3 at, Vector3 size) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = at;
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		return b;
	}

	// The engine's trigger contact of an aura with a collider: enter, then stay.
	public static void touch(Aura a, Collider c) {
		a.SendMessage("OnTriggerEnter", c);
		a.SendMessage("OnTriggerStay", c);
	}

	// Presses Go on the HUD, as the player does to start the level.
	public static void go() {
		hud.go();
		Host.Frame();
	}

	// A tap on the screen (the press shows as the mouse, as Unity reports a touch), held one frame and let go.
	public static void tap(Vector3 at) {
		Host.SetMouse(at, true);
		Host.Frame();
		Host.SetMouse(at, false);
		Host.Run(0.05f);
	}
}

public class PlayerMovesTests : System.IDisposable {
	// What a level object receives by message.
	public class Inbox : MonoBehaviour {
		public System.Collections.Generic.List<string> got = new System.Collections.Generic.List<string>();
		void uncatch() { got.Add("uncatch"); }
		void hooked() { got.Add("hooked"); }
		void turnOn() { got.Add("turnOn"); }
	}

	// Nothing a script threw or reported as an error (the level runs offline, so the device registration fails).
	public void Dispose() {
		System.IO.File.WriteAllText("/tmp/i15ex.txt", string.Join("\n====\n", Host.exceptions));
		Assert.Empty(Host.exceptions);
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Error: ") && !l.Contains("registerDevice"));
	}

	// A level rope of segments (tagged Rope, with bodies and joints) through the points.
	static RopeLine ropeLine(bool slide, params Vector3[] at) {
		RopeLine line = null;
		Host.Build(() => {
			line = new GameObject("RopeLine").AddComponent<RopeLine>();
			line.isSlide = slide;
			for(int i = 0; i < at.Length; i++) {
				GameObject s = new GameObject("Segment" + i);
				s.tag = "Rope";
				s.transform.parent = line.transform;
				s.transform.position = at[i];
				s.AddComponent<Rigidbody>().useGravity = false;
				s.AddComponent<CapsuleCollider>().isTrigger = true;
				s.AddComponent<HingeJoint>();
				s.AddComponent<Rope>();
			}
		});
		return line;
	}
	static readonly Vector3 center = new Vector3(512f, 384f, 0f);

	static void near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
	}

	// J21: on the ground a tap makes the hero jump forward (up 14, ahead 7.5), counted in the player's stats.
	[Fact]
	public void TapMakesTheHeroJump() {
		Player p = PlayerLevel.build();
		PlayerLevel.touch(p.aura.ground, PlayerLevel.ground);
		PlayerLevel.go();
		Assert.True(p.active);
		Host.SetMouse(center, true);
		Host.Frame();
		Host.SetMouse(center, false);
		Assert.False(p.isInJump());
		Host.Run(0.04f);
		Assert.True(p.isInJump());
		Assert.Equal(7.5f, p.rigidbody.velocity.z, 3);
		Assert.Equal(14f, p.rigidbody.velocity.y, 0);
		Assert.Equal(1, DB.obj.getPlayerInfo().jumpCount);
		Host.Run(0.3f);
		Assert.True(p.transform.position.y > 2f && p.transform.position.z > 2f);
		Assert.Empty(Host.exceptions);
	}

	// J21: the animator's run speed drives the hero along the ground; the ground kind reaches the animator.
	[Fact]
	public void HeroRunsAtTheAnimatorsSpeedOnGroundAndSlides() {
		Player p = PlayerLevel.build();
		Animator anim = p.GetComponent<Animator>();
		anim.SetFloat("Velocity", 6f);
		PlayerLevel.go();
		Host.Run(0.1f);
		Assert.Equal(0f, p.rigidbody.velocity.z);
		PlayerLevel.touch(p.aura.ground, PlayerLevel.ground);
		Host.Run(0.1f);
		Assert.Equal(6f, p.rigidbody.velocity.z, 3);
		Assert.Equal(1, anim.GetInteger("GroundType"));
		Assert.True(anim.GetBool("Run"));
		PlayerLevel.touch(p.aura.ground, PlayerLevel.box("Slope", "LegSlide", new Vector3(0f, -1f, 0f), Vector3.one));
		p.aura.resetGroundAura();
		Host.Run(0.1f);
		Assert.Equal(2, anim.GetInteger("GroundType"));
		Assert.Equal(6f, p.rigidbody.velocity.z, 3);
	}

	// J21: in the air against a wall (side and head touching) the hero clings; a tap kicks him off it the other way.
	[Fact]
	public void HeroClingsToAWallAndJumpsOffBackward() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		Collider wall = PlayerLevel.box("Wall", "Ground", new Vector3(0f, 2f, 1f), new Vector3(1f, 10f, 1f));
		PlayerLevel.touch(p.aura.side, wall);
		PlayerLevel.touch(p.aura.cap, wall);
		Host.Run(0.1f);
		Assert.True(p.GetComponent<Animator>().GetBool("WallSmack"));
		Assert.Equal(2.5f, p.rigidbody.drag);
		Assert.Equal(p.transform.Find("Hips/LeftHand"), p.weapon.parent);
		PlayerLevel.tap(center);
		Assert.True(p.reverce);
		Assert.Equal(-6.75f, p.rigidbody.velocity.z, 2);
		Assert.Equal(0f, p.rigidbody.drag);
		Host.Run(0.5f);
		Assert.True(p.transform.forward.z < -0.9f);
	}

	// J21: a ledge at the hands is caught (the body hangs still); a tap climbs up onto it and the run goes on.
	[Fact]
	public void HeroCatchesALedgeAndClimbsOnTap() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		p.transform.position = new Vector3(0f, 1f, 0f);
		Collider wall = PlayerLevel.box("Wall", "Ground", new Vector3(0f, -1.8f, 3f), new Vector3(1f, 10f, 5f));
		PlayerLevel.touch(p.aura.side, wall);
		Host.Run(0.2f);
		Assert.True(p.rigidbody.isKinematic);
		near(new Vector3(0f, 1.2f, 0.1f), p.transform.position);
		Host.Run(0.2f);
		near(new Vector3(0f, 1.2f, 0.1f), p.transform.position);
		PlayerLevel.tap(center);
		Host.Run(0.25f);
		near(new Vector3(0f, 3f, 0.4f), p.transform.position, 0.05f);
		Assert.False(p.rigidbody.isKinematic);
		Assert.True(p.getSpring()._activated);
	}

	// J21: two fingers spread wider than a tenth of the screen are a bonus touch, not a jump; close together, neither.
	[Fact]
	public void TwoFingersMakeABonusTouchNotAJump() {
		Player p = PlayerLevel.build();
		PlayerLevel.touch(p.aura.ground, PlayerLevel.ground);
		PlayerLevel.go();
		Host.SetTouches(new Touch { position = new Vector2(100f, 100f) }, new Touch { position = new Vector2(400f, 100f) });
		PlayerLevel.tap(center);
		Assert.True(p.control.isBonusTouch());
		Assert.False(p.isInJump());
		Host.SetTouches(new Touch { position = new Vector2(100f, 100f) }, new Touch { position = new Vector2(150f, 100f) });
		Host.Frame();
		Assert.False(p.control.isBonusTouch());
		Host.SetTouches();
		Host.Run(0.1f);
		PlayerLevel.tap(center);
		Assert.True(p.isInJump());
	}

	// J21: inside a ControlTrigg zone taps do nothing; leaving it gives control back. A ReverceTrig turns the hero round.
	[Fact]
	public void ControlZoneTakesControlAndReverseZoneTurnsTheHero() {
		Player p = PlayerLevel.build();
		PlayerLevel.touch(p.aura.ground, PlayerLevel.ground);
		PlayerLevel.go();
		ControlTrigg zone = new GameObject("NoControl").AddComponent<ControlTrigg>();
		zone.disableControll = true;
		zone.SendMessage("OnTriggerEnter", p.collider);
		PlayerLevel.tap(center);
		Assert.False(p.isInJump());
		zone.SendMessage("OnTriggerExit", p.collider);
		ReverceTrig turn = new GameObject("Turn").AddComponent<ReverceTrig>();
		turn.mode = ReverceMode.Toggle;
		turn.SendMessage("OnCollisionEnter", new Collision { collider = p.collider });
		Assert.True(p.reverce);
		Host.Run(0.5f);
		Assert.True(p.transform.forward.z < -0.99f);
		PlayerLevel.tap(center);
		Assert.True(p.isInJump());
		Assert.Equal(-7.5f, p.rigidbody.velocity.z, 2);
	}

	// J22: by a hook hinge a tap in the air throws the hook: a rope of pieces reaches the hinge, its messages go out; the
	// hero hangs on the rope he touches; a tap jumps him off, the hinge hears "uncatch" and the hook comes back.
	[Fact]
	public void HookIsThrownCaughtAndTakenBack() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		Rigidbody hinge = new GameObject("Hinge").AddComponent<Rigidbody>();
		hinge.isKinematic = true;
		hinge.transform.position = new Vector3(0f, 6f, 3f);
		Inbox inbox = hinge.gameObject.AddComponent<Inbox>();
		RopeHinge area = new GameObject("HookArea").AddComponent<RopeHinge>();
		area.hinge = hinge;
		area.messageInfo = new ObjectWithString[] { new ObjectWithString { obj = hinge.transform, newString = "hooked" } };
		area.SendMessage("OnTriggerEnter", p.collider);
		PlayerLevel.tap(center);
		Host.Run(0.2f);
		RopeController hook = p.getRopeHook();
		Assert.True(hook.created);
		Assert.Equal(new[] { "hooked" }, inbox.got);
		Rope[] pieces = hinge.GetComponentsInChildren<Rope>();
		Assert.True(pieces.Length >= 8);
		Assert.Equal(1, DB.obj.getPlayerInfo().ropeThrowCount);
		pieces[0].SendMessage("OnTriggerEnter", p.collider);
		Assert.True(p.isOnRope());
		Assert.Equal(2, p.GetComponents<HingeJoint>().Length);
		Host.Run(0.2f);
		PlayerLevel.tap(center);
		Assert.False(p.isOnRope());
		Assert.Equal(new[] { "hooked", "uncatch" }, inbox.got);
		Assert.Empty(p.GetComponents<HingeJoint>());
		Host.Run(0.05f);
		Assert.Equal(8.25f, p.rigidbody.velocity.z, 2);
		Host.Run(0.3f);
		Assert.False(hook.created);
		Assert.Empty(hinge.GetComponentsInChildren<Rope>());
		Assert.Equal(hook.root, hook.hook.transform.parent);
	}

	// J22: a level rope is caught by the segment nearest the hands; after a jump off it can't be caught for a second.
	// One that breaks at the first catch (or at a RopeBreakTrigg) loses its joints and is no rope once let go.
	[Fact]
	public void RopeLineCatchesRestsAndBreaks() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		RopeLine line = ropeLine(false, new Vector3(0f, 4f, 0f), new Vector3(0f, 3f, 0f), new Vector3(0f, 2f, 0f));
		Rope[] segs = line.GetComponentsInChildren<Rope>();
		segs[2].SendMessage("OnTriggerEnter", p.collider);
		Assert.True(p.isOnRope());
		Assert.Same(segs[2].rigidbody, p.GetComponent<HingeJoint>().connectedBody);
		Host.Run(0.2f);
		PlayerLevel.tap(center);
		Assert.False(p.isOnRope());
		Host.Run(0.5f);
		segs[1].SendMessage("OnTriggerEnter", p.collider);
		Assert.False(p.isOnRope());
		Host.Run(0.6f);
		segs[1].SendMessage("OnTriggerEnter", p.collider);
		Assert.True(p.isOnRope());
		p.throwRope();

		line = ropeLine(false, new Vector3(0f, 4f, 5f), new Vector3(0f, 3f, 5f), new Vector3(0f, 2f, 5f));
		line.breakInStart = true;
		segs = line.GetComponentsInChildren<Rope>();
		Host.Run(0.2f);
		segs[2].SendMessage("OnTriggerEnter", p.collider);
		Host.Frame();
		Assert.True(p.isOnRope());
		Assert.Null(segs[0].GetComponent<HingeJoint>());
		Assert.NotNull(segs[1].GetComponent<HingeJoint>());
		RopeBreakTrigg breaker = new GameObject("Breaker").AddComponent<RopeBreakTrigg>();
		breaker.rope = line.transform;
		Host.Frame();
		breaker.SendMessage("OnTriggerEnter", p.collider);
		Host.Frame();
		Assert.Null(segs[1].GetComponent<HingeJoint>());
		p.throwRope();
		Assert.All(segs, s => Assert.Equal("Untagged", s.tag));
	}

	// J22: a slide rope carries the hero down along it at its speed, without gravity, and lets him go past its lower end.
	[Fact]
	public void SlideRopeCarriesTheHeroDown() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		RopeLine line = ropeLine(true, new Vector3(0f, 10f, 0f), new Vector3(0f, 8f, 4f), new Vector3(0f, 6f, 8f));
		p.transform.position = new Vector3(0f, 8f, 0f);
		line.GetComponentsInChildren<Rope>()[0].SendMessage("OnTriggerEnter", p.collider);
		Assert.False(p.rigidbody.useGravity);
		Assert.True(p.GetComponent<Animator>().GetBool("RopeSlide"));
		Assert.False(p.isOnRope());
		Host.Run(0.5f);
		Vector3 v = p.rigidbody.velocity;
		Assert.InRange(v.magnitude, 9.7f, 10.3f);
		Assert.InRange(v.y / v.z, -0.55f, -0.45f);
		Host.Run(0.5f);
		Assert.True(p.rigidbody.useGravity);
		Assert.False(p.GetComponent<Animator>().GetBool("RopeSlide"));
		Assert.True(p.transform.position.z > 8f);
	}

	// J22: a chain is built of links from its top to its end; caught and let go, it damps its swing and is ready after a
	// second. A RopeBreakTrigg on a chain snaps the link's joint and throws the hero off.
	[Fact]
	public void ChainRopeIsBuiltCaughtAndBroken() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		ChainRope chain = null;
		Host.Build(() => {
			chain = new GameObject("Chain").AddComponent<ChainRope>();
			chain.from = PlayerLevel.child(chain.transform, "From", new Vector3(0f, 6f, 0f));
			chain.from.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			chain.to = PlayerLevel.child(chain.transform, "To", new Vector3(0f, 2f, 0f));
			chain.to.gameObject.AddComponent<ConfigurableJoint>();
			for(int i = 1; i <= 2; i++) {
				Transform link = PlayerLevel.child(chain.transform, "PartOfChain" + i, Vector3.zero);
				link.tag = "Rope";
				link.gameObject.AddComponent<Rigidbody>().useGravity = false;
				CapsuleCollider c = link.gameObject.AddComponent<CapsuleCollider>();
				c.direction = 2;
				c.radius = 0.1f;
				c.height = 1.2f;
				link.gameObject.AddComponent<ConfigurableJoint>();
				link.gameObject.AddComponent<Rope>().isChain = true;
				if(i == 1) chain.chain1 = link; else chain.chain2 = link;
			}
		});
		Host.Frame();
		Assert.True(chain.created);
		Rope[] links = chain.GetComponentsInChildren<Rope>();
		Assert.Equal(2, links.Length);
		links[1].SendMessage("OnTriggerEnter", p.collider);
		Assert.True(p.isOnRope());
		p.throwRope();
		Assert.False(chain.isRopeReady());
		Assert.Equal(5f, links[1].rigidbody.drag);
		Host.Run(1.1f);
		Assert.True(chain.isRopeReady());
		links[1].SendMessage("OnTriggerEnter", p.collider);
		RopeBreakTrigg breaker = new GameObject("Breaker").AddComponent<RopeBreakTrigg>();
		breaker.rope = chain.transform;
		breaker.isChain = true;
		Host.Frame();
		breaker.SendMessage("OnTriggerEnter", p.collider);
		Assert.False(p.isOnRope());
		Assert.Equal(1f, chain.transform.Find("PartOfChain1").GetComponent<ConfigurableJoint>().breakForce);
	}

	// A water volume with the bubbles it makes where the hero dives.
	static InsideWater water() {
		InsideWater w = null;
		Host.Build(() => {
			w = PlayerLevel.box("Water", "Water", new Vector3(0f, -5f, 0f), new Vector3(1f, 10f, 40f)).gameObject.AddComponent<InsideWater>();
			w.waterColor = Color.blue;
			w.bubbles = new GameObject("Bubbles").AddComponent<Bubbles>().gameObject;
		});
		return w;
	}

	static bool ambience(string clip) {
		return System.Array.Exists(SoundManager.obj.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == clip && a.isPlaying);
	}

	// J23: falling into water the hero dives (drag 10, bubbles on him, the underwater ambience, the camera's water fog);
	// held, the finger pulls him toward it without gravity; let go he sinks upright; leaving the water he jumps out
	// toward the finger and the camera's fog comes back.
	[Fact]
	public void HeroDivesSwimsAndLeavesTheWater() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		InsideWater w = water();
		Color fog = RenderSettings.fogColor;
		p.transform.position = new Vector3(0f, -2f, 0f);
		w.SendMessage("OnTriggerEnter", p.collider);
		w.SendMessage("OnTriggerEnter", PlayerLevel.cam.subCamera.collider);
		Assert.True(p.isInWater);
		Assert.Equal(10f, p.rigidbody.drag);
		Assert.True(ambience("Underwater"));
		Assert.True(PlayerLevel.cam.underwater);
		Assert.Equal(Color.blue, RenderSettings.fogColor);
		Host.Run(0.5f);
		Bubbles bubbles = Object.FindObjectsOfType<Bubbles>()[1];
		near(p.transform.position, bubbles.transform.position);
		Host.SetMouse(new Vector3(1000f, 700f, 0f), true);
		Host.Run(0.5f);
		Assert.False(p.rigidbody.useGravity);
		Assert.True(p.rigidbody.velocity.y > 0.5f && p.rigidbody.velocity.z > 1f);
		Assert.True(p.GetComponent<Animator>().GetBool("Swim"));
		Host.SetMouse(new Vector3(1000f, 700f, 0f), false);
		Host.Run(0.1f);
		Assert.True(p.rigidbody.useGravity);
		w.SendMessage("OnTriggerExit", p.collider);
		w.SendMessage("OnTriggerExit", PlayerLevel.cam.subCamera.collider);
		Assert.False(p.isInWater);
		near(new Vector3(0f, 16.8f, 9f), p.rigidbody.velocity);
		Assert.True(ambience("AmbienceTheme"));
		Assert.Equal(fog, RenderSettings.fogColor);
		Host.Run(3f);
		Assert.Single(Object.FindObjectsOfType<Bubbles>());
	}

	// J23: under an UnderwaterForceTrig the hero can't leave the water; out of it, leaving within 0.8 s of the dive
	// gives no jump. A Floater below its water level is lifted, an empty one above it falls.
	[Fact]
	public void WaterKeepsTheHeroUnderAStopperAndFloatsCrates() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		InsideWater w = water();
		w.SendMessage("OnTriggerEnter", p.collider);
		UnderwaterForceTrig stopper = new GameObject("Stopper").AddComponent<UnderwaterForceTrig>();
		stopper.SendMessage("OnTriggerEnter", p.collider);
		w.SendMessage("OnTriggerExit", p.collider);
		Assert.True(p.isInWater);
		stopper.SendMessage("OnTriggerExit", p.collider);
		p.rigidbody.velocity = Vector3.zero;
		w.SendMessage("OnTriggerEnter", p.collider);
		w.SendMessage("OnTriggerExit", p.collider);
		Assert.False(p.isInWater);
		Assert.Equal(Vector3.zero, p.rigidbody.velocity);

		Floater crate = new GameObject("Crate").AddComponent<Floater>();
		crate.gameObject.AddComponent<Rigidbody>();
		crate.floatHeight = 1f;
		crate.bounceDamp = 0.05f;
		crate.transform.position = new Vector3(0f, -1f, 0f);
		Host.Run(0.5f);
		Assert.True(crate.transform.position.y > -0.5f);
		crate.transform.position = new Vector3(0f, 5f, 0f);
		crate.rigidbody.velocity = Vector3.zero;
		Host.Run(0.2f);
		Assert.True(crate.rigidbody.velocity.y < -1f);
	}

	// J23: entering a water cave fades the fog start to 18 and the water's bump to 7 over its duration, then hides the
	// camera's water plane.
	[Fact]
	public void WaterCaveClearsTheWaterView() {
		Player p = PlayerLevel.build();
		WaterCave cave = new GameObject("Cave").AddComponent<WaterCave>();
		cave.water = new GameObject("WaterSurface").AddComponent<MeshRenderer>().transform;
		cave.cameraWaterPlane = PlayerLevel.child(PlayerLevel.cam.subCamera, "WaterPlane", Vector3.zero);
		cave.cameraWaterPlane.gameObject.AddComponent<MeshRenderer>().material.SetFloat("_BumpAmt", 40f);
		RenderSettings.fogStartDistance = -3f;
		cave.SendMessage("OnTriggerEnter", p.collider);
		Host.Run(1f);
		Assert.InRange(RenderSettings.fogStartDistance, 6f, 9f);
		Host.Run(1.1f);
		Assert.Equal(7f, cave.water.renderer.material.GetFloat("_BumpAmt"), 0);
		Assert.False(cave.cameraWaterPlane.gameObject.activeSelf);
	}

	// A rail: a spline tagged Rail with its trigger, through the points.
	static Spline rail(string name, params Vector3[] at) {
		Spline spline = PlayerLevel.box(name, "Rail", Vector3.zero, Vector3.one).gameObject.AddComponent<Spline>();
		foreach(Vector3 v in at) PlayerLevel.child(spline.transform, "Node", v).gameObject.AddComponent<SplineNode>();
		return spline;
	}

	// The mine cart as a level holds it: the train (hidden) with its suspension (the cart, tagged Player, with NewTrain),
	// the lizard model and the crash dummy; the stick (hidden); the swap trigger that puts the hero in the cart.
	static NewTrain cart(Player p) {
		NewTrain cart = null;
		Host.Build(() => {
			Transform train = new GameObject("Train").transform;
			Transform stick = new GameObject("Stick").transform;
			stick.gameObject.AddComponent<StickControll>();
			stick.gameObject.SetActive(false);
			cart = PlayerLevel.child(train, "TrainSuspension", Vector3.zero).gameObject.AddComponent<NewTrain>();
			cart.tag = "Player";
			cart.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			cart.gameObject.AddComponent<BoxCollider>();
			cart.anim = cart.gameObject.AddComponent<Animator>();
			cart.controll = stick.GetComponent<StickControll>();
			cart.particlesFB = cart.particlesBB = new ParticleEmitter[0];
			cart.lizardModel = PlayerLevel.child(cart.transform, "Lizard", Vector3.zero);
			cart.dummy = PlayerLevel.child(cart.transform, "Dummy", Vector3.zero);
			cart.dummy.gameObject.AddComponent<DynamicCrashedObj>();
			PlayerLevel.child(cart.dummy, "Wreck", Vector3.zero).gameObject.AddComponent<Rigidbody>().isKinematic = true;
			cart.dummy.gameObject.SetActive(false);
			train.gameObject.SetActive(false);
			PlayerTrainSwap swap = new GameObject("Swap").AddComponent<PlayerTrainSwap>();
			swap.player = p.transform;
			swap.train = train;
			swap.stickControll = stick;
			swap.startTrainSpeed = 8f;
		});
		Host.Frame();
		return cart;
	}

	// J34: the hero steps into the mine cart: he is hidden in it, the stick shows, the camera follows the cart; on a rail
	// the cart runs along it at its start speed; at the rail's end it goes free; a crash lets the hero out, hides the
	// train and throws the wreck on with the cart's velocity.
	[Fact]
	public void MineCartRunsTheRailAndCrashes() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		NewTrain c = cart(p);
		Spline line = rail("Rail", new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 8f), new Vector3(0f, 0f, 18f));
		Object.FindObjectOfType<PlayerTrainSwap>().SendMessage("OnTriggerEnter", p.collider);
		Assert.False(p.gameObject.activeSelf);
		Assert.True(c.gameObject.activeInHierarchy && c.controll.gameObject.activeSelf);
		Assert.Same(c.transform, PlayerLevel.cam.target);
		c.SendMessage("OnTriggerEnter", line.collider);
		Assert.True(c.rigidbody.isKinematic);
		Host.Run(1f);
		Assert.InRange(c.transform.position.z, 7f, 8.2f);
		Assert.Equal(0f, c.transform.position.y, 3);
		Host.Run(1.5f);
		Assert.False(c.rigidbody.isKinematic);
		c.rigidbody.velocity = new Vector3(0f, 0f, 8f);
		c.throwTrain(true);
		Assert.True(p.gameObject.activeSelf);
		Assert.Null(p.transform.parent);
		Assert.Same(p.transform, PlayerLevel.cam.target);
		Assert.True(p.collider.isTrigger);
		Assert.False(c.gameObject.activeSelf);
		Assert.Equal(new Vector3(0f, 0f, 8f), c.dummy.GetComponentInChildren<Rigidbody>().velocity);
		Assert.False(c.dummy.GetComponentInChildren<Rigidbody>().isKinematic);
	}

	// J34: a drag on the stick steers the cart: down past half way takes the lower rail at a switch, up the upper one,
	// level the middle; dragged left it brakes.
	[Fact]
	public void StickPicksTheRailAndBrakes() {
		Player p = PlayerLevel.build();
		NewTrain c = cart(p);
		RailSwitch sw = new GameObject("Switch").AddComponent<RailSwitch>();
		sw.upPath = rail("Up", new Vector3(0f, 5f, -2f), new Vector3(0f, 5f, 20f), new Vector3(0f, 5f, 40f));
		sw.middlePath = rail("Middle", new Vector3(0f, 0f, -2f), new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 40f));
		sw.downPath = rail("Down", new Vector3(0f, -5f, -2f), new Vector3(0f, -5f, 20f), new Vector3(0f, -5f, 40f));
		Object.FindObjectOfType<PlayerTrainSwap>().SendMessage("OnTriggerEnter", p.collider);
		c.SendMessage("OnTriggerEnter", sw.middlePath.collider);
		Host.Run(0.5f);
		Host.SetMouse(center, true);
		Host.Frame();
		Host.SetMouse(center + new Vector3(0f, -200f, 0f), true);
		Host.Frame();
		Assert.Equal(new Vector2(0f, -1f), c.getAxis());
		sw.SendMessage("OnTriggerEnter", c.collider);
		Host.Run(0.1f);
		Assert.Equal(-5f, c.transform.position.y, 2);
		Host.SetMouse(center + new Vector3(0f, 200f, 0f), true);
		Host.Frame();
		sw.SendMessage("OnTriggerEnter", c.collider);
		Host.Run(0.1f);
		Assert.Equal(5f, c.transform.position.y, 2);
		float z = c.transform.position.z;
		Host.SetMouse(center + new Vector3(-200f, 0f, 0f), true);
		Host.Run(1f);
		float braking = c.transform.position.z - z;
		Assert.InRange(braking, 3f, 6.5f);
		Host.SetMouse(center, false);
		Host.Frame();
		Assert.Equal(Vector2.zero, c.getAxis());
	}

	// A moving platform through the points, the platform (with Platform) placed at the first.
	static MovedPlatform mover(float duration, params Vector3[] at) {
		MovedPlatform m = null;
		Host.Build(() => {
			m = new GameObject("Mover").AddComponent<MovedPlatform>();
			m.platform = new GameObject("Platform").AddComponent<Platform>().transform;
			m.points = System.Array.ConvertAll(at, v => PlayerLevel.child(m.transform, "Point", v));
			m.clipsName = new string[0];
			m.duration = duration;
		});
		Host.Frame();
		return m;
	}

	// J35: a switched-on moving platform eases through its points; at the end of its run it throws the hero standing on
	// it forward and up.
	[Fact]
	public void MovingPlatformRunsAndThrowsTheHero() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		MovedPlatform m = mover(1f, Vector3.zero, new Vector3(0f, 4f, 2f));
		m.platform.SendMessage("OnCollisionEnter", new Collision { collider = p.collider });
		m.SendMessage("turnOn");
		Host.Run(0.5f);
		Assert.InRange(m.platform.position.y, 1.5f, 2.5f);
		Assert.Equal(0f, p.rigidbody.velocity.z);
		Host.Run(0.55f);
		near(new Vector3(0f, 4f, 2f), m.platform.position);
		Assert.Equal(7.5f, p.rigidbody.velocity.z);
		Assert.InRange(p.rigidbody.velocity.y, 12f, 14f);
	}

	// J35: a cycling platform, started after its delay, turns back at its last point and goes on; a RelativeMove body
	// makes the same steps.
	[Fact]
	public void CyclingPlatformCarriesARelativeMover() {
		PlayerLevel.build();
		PlayerLevel.go();
		MovedPlatform m = mover(0.5f, Vector3.zero, new Vector3(0f, 4f, 0f));
		m.isCycle = true;
		m.delay = 0.5f;
		RelativeMove crate = new GameObject("Crate").AddComponent<RelativeMove>();
		crate.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		crate.obj = m.platform;
		Host.Frame();
		m.SendMessage("turnOn");
		Host.Run(0.45f);
		Assert.Equal(Vector3.zero, m.platform.position);
		Host.Run(0.8f);
		Assert.InRange(m.platform.position.y, 1.5f, 2.5f);
		Assert.Equal(m.platform.position.y, crate.transform.position.y, 0);
		Host.Run(0.5f);
		Assert.InRange(m.platform.position.y, 0.5f, 2f);
	}

	// J35: JointThisShit hangs the hero on a carrier (kinematic, his scripts off, a cinematic pose) and lets him go; a
	// RigidbodyMagnet draws a body onto its magnet in its time, keeps it there as the magnet moves, and sends its message
	// after the delay once it lets go.
	[Fact]
	public void CarriersHoldAndReleaseBodies() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		JointThisShit hang = new GameObject("Hang").AddComponent<JointThisShit>();
		hang.shit = p.rigidbody;
		hang.toObject = new GameObject("Carrier");
		hang.playerCinematic = 5;
		hang.SendMessage("TurnOn");
		Assert.Same(hang.toObject.transform, p.transform.parent);
		Assert.True(p.rigidbody.isKinematic);
		Assert.False(p.enabled || p.getSpring().enabled);
		Assert.Equal(5, p.GetComponent<Animator>().GetInteger("Cinematic"));
		hang.SendMessage("TurnOff");
		Assert.Null(p.transform.parent);
		Assert.True(p.enabled && p.getSpring().enabled && !p.rigidbody.isKinematic);

		RigidbodyMagnet magnet = new GameObject("Magnet").AddComponent<RigidbodyMagnet>();
		magnet.obj = new GameObject("Block").AddComponent<Rigidbody>();
		magnet.magnet = PlayerLevel.child(magnet.transform, "Pole", new Vector3(0f, 4f, 0f));
		Inbox inbox = new GameObject("Door").AddComponent<Inbox>();
		magnet.messageOnDisconnect = new ObjectMessageInfo { obj = inbox.gameObject, message = "turnOn", delay = 0.5f };
		magnet.SendMessage("connectRigidbody");
		Host.Run(0.5f);
		Assert.InRange(magnet.obj.position.y, 1.5f, 2.5f);
		Host.Run(0.6f);
		magnet.magnet.position = new Vector3(0f, 6f, 1f);
		Host.Run(0.1f);
		Assert.Equal(new Vector3(0f, 6f, 1f), magnet.obj.position);
		magnet.SendMessage("disconnectRigidbody");
		Assert.False(magnet.obj.isKinematic);
		Host.Run(0.4f);
		Assert.Empty(inbox.got);
		Host.Run(0.2f);
		Assert.Equal(new[] { "turnOn" }, inbox.got);
	}

	// J35: a teleport shrinks the hero into it, stops him, brings him out at its out point turned back, grows him there
	// and sets him going again.
	[Fact]
	public void TeleportMovesTheHeroToItsOutPoint() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		Teleport tp = new GameObject("Teleport").AddComponent<Teleport>();
		tp.inParticle = tp.gameObject.AddComponent<ParticleSystem>();
		tp.epicenterIn = PlayerLevel.child(tp.transform, "In", new Vector3(0f, 1f, 2f));
		TeleportPoint exit = new GameObject("Exit").AddComponent<TeleportPoint>();
		exit.outPoint = PlayerLevel.child(exit.transform, "Out", new Vector3(0f, 10f, 30f));
		exit.epiPoint = PlayerLevel.child(exit.transform, "Epi", new Vector3(0f, 11f, 30f));
		exit.particles = exit.gameObject.AddComponent<ParticleSystem>();
		tp.outPoints = new TeleportPoint[] { exit };
		tp.SendMessage("OnTriggerEnter", p.collider);
		Host.Run(0.2f);
		Assert.False(p.active || p.enabled);
		Assert.True(p.transform.localScale.x < 0.5f && tp.inParticle.isPlaying);
		Host.Run(1.2f);
		near(exit.outPoint.position, p.transform.position);
		Assert.True(p.reverce);
		Host.Run(0.3f);
		Assert.True(exit.particles.isPlaying);
		Assert.Equal(Vector3.one, p.transform.localScale);
		Assert.True(p.active && p.enabled && !p.rigidbody.isKinematic);
	}

	// J35: a bounce pad hit by the hero starts its animation, whose end launches him; a fan pushes him along its axis
	// with his spring off and Fun on; a catch-and-jump zone holds his rise at maxLift and pushes him on as he leaves.
	[Fact]
	public void PadsFansAndLiftsPushTheHero() {
		Player p = PlayerLevel.build();
		PlayerLevel.go();
		Bounce pad = new GameObject("Pad").AddComponent<Bounce>();
		Animator padAnim = pad.gameObject.AddComponent<Animator>();
		pad.SendMessage("OnCollisionEnter", new Collision { collider = p.collider });
		Assert.True(padAnim.GetBool("Start"));
		p.rigidbody.velocity = Vector3.zero;
		pad.SendMessage("bounceEnd");
		Host.Run(0.02f);
		Assert.Equal(11.43f, p.rigidbody.velocity.z, 2);
		Assert.InRange(p.rigidbody.velocity.y, 15f, 22.9f);

		Fun fan = new GameObject("Fan").AddComponent<Fun>();
		fan.axis = Vector3.up;
		fan.SendMessage("OnTriggerEnter", p.collider);
		Assert.Equal(0f, p.rigidbody.velocity.y);
		for(int i = 0; i < 10; i++) { fan.SendMessage("OnTriggerStay", p.collider); Host.Frame(); }
		Assert.True(p.GetComponent<Animator>().GetBool("Fun") && !p.getSpring()._activated);
		Assert.True(p.rigidbody.velocity.y > 2f);
		fan.SendMessage("OnTriggerExit", p.collider);
		Assert.False(p.GetComponent<Animator>().GetBool("Fun"));
		Assert.True(p.getSpring()._activated);

		catchAndJump lift = new GameObject("Lift").AddComponent<catchAndJump>();
		lift.gameObject.AddComponent<MeshRenderer>();
		lift.maxVelocity = 9f;
		Host.Frame();
		lift.SendMessage("OnTriggerEnter", p.collider);
		lift.SendMessage("OnTriggerStay", p.collider);
		Host.Run(0.2f);
		Assert.Equal(2f, p.rigidbody.velocity.y);
		lift.SendMessage("OnTriggerExit", p.collider);
		Host.Frame();
		Assert.Equal(9f, p.rigidbody.velocity.z);
	}
}
