// Tests of the hero's moves: control, ropes, swimming, mine cart, platforms, cameras.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static PlayerLevel;

// A level scene as a level bundle holds it: the Menu canvas with DB and the HUD (Interface with Go, pause and timer),
// the EventSystem, the player with all Player reaches (auras, spring, rope hook, sounds, bones), the follow camera rig
// (Camera2D over the MainCamera with its collider) and a strip of ground. It runs offline (loopback proxy).
public static class PlayerLevel {
	public static Player player;
	public static Interface hud;
	public static Camera2D cam;
	public static Collider ground;

	public static Player build() {
		Host.Reset();
		Host.Build(() => {
			hud = LevelScene.hud();
			make<EventSystem>("EventSystem");
			player = makePlayer();
			ground = box("Ground", "Ground", v(0f, -0.5f, 0f), v(1f, 1f, 100f));
			cam = LevelScene.camera();
			cam.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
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
		go.AddComponent<PlayerSoundController>();
		go.AddComponent<PlayerClothController>();
		RopeController hook = go.AddComponent<RopeController>();
		hook.root = child(go.transform, "HookRoot", v(0f, 1.5f, 0f));
		hook.hook = child(hook.root, "Hook", Vector3.zero).gameObject;
		Player p = go.AddComponent<Player>();
		Transform hips = child(go.transform, "Hips", Vector3.up);
		child(hips, "LeftHand", Vector3.zero);
		p.weapon = child(hips, "Weapon", Vector3.zero);
		p.catchPoint = child(go.transform, "CatchPoint", v(0f, 2f, 0.4f));
		p.ropePoint = new Transform[] { child(go.transform, "RopePoint", v(0f, 2f, 0f)), child(go.transform, "RopePoint1", v(0f, 2.2f, 0f)) };
		p.aura = child(go.transform, "Auras", Vector3.zero).gameObject.AddComponent<AuraManager>();
		p.aura.ground = aura(p.aura.transform, "GroundAura", Vector3.zero);
		p.aura.side = aura(p.aura.transform, "SideAura", v(0f, 1f, 0.5f));
		p.aura.cap = aura(p.aura.transform, "CapAura", v(0f, 2.2f, 0f));
		return p;
	}

	static Aura aura(Transform parent, string name, Vector3 at) {
		Transform t = child(parent, name, at);
		t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		return t.gameObject.AddComponent<Aura>();
	}

	public static Vector3 v(float x, float y, float z) { return new Vector3(x, y, z); }
	public static T make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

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

	// Go on the HUD, as the player starts the level.
	public static void go() {
		hud.go();
		Host.Frame();
	}

	// A tap (a touch shows as the mouse, as Unity reports it), held one frame.
	public static void tap(Vector3 at) {
		Host.SetMouse(at, true);
		Host.Frame();
		Host.SetMouse(at, false);
		Host.Run(0.05f);
	}
}

public class PlayerMovesTests : System.IDisposable {
	// What a level object gets by message.
	public class Inbox : MonoBehaviour {
		public System.Collections.Generic.List<string> got = new System.Collections.Generic.List<string>();
		void uncatch() { got.Add("uncatch"); }
		void turnOn() { got.Add("turnOn"); }
	}

	static readonly Vector3 center = v(512f, 384f, 0f);

	// Nothing thrown or reported as an error (offline, the device registration fails).
	public void Dispose() {
		Assert.Empty(Host.exceptions);
		Assert.DoesNotContain(Host.log, l => l.StartsWith("Error: ") && !l.Contains("registerDevice"));
	}

	static void near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
	}
	static void enter(Component c, Collider other) { c.SendMessage("OnTriggerEnter", other); }
	static void exit(Component c, Collider other) { c.SendMessage("OnTriggerExit", other); }
	static ObjectWithString[] send(Component to, string message) {
		return new ObjectWithString[] { new ObjectWithString { obj = to.transform, newString = message } };
	}

	// The animator's run speed drives the hero on ground and leg slides (leaning him down them either way he faces,
	// his ground aura off); a tap jumps him.
	[Fact]
	public void HeroRunsAndJumpsOnTap() {
		Player p = build();
		Animator anim = p.GetComponent<Animator>();
		anim.SetFloat("Velocity", 6f);
		go();
		Host.Run(0.1f);
		Assert.Equal(0f, p.rigidbody.velocity.z);
		touch(p.aura.ground, ground);
		Host.Run(0.1f);
		Assert.Equal(6f, p.rigidbody.velocity.z, 3);
		Assert.True(anim.GetBool("Run") && anim.GetInteger("GroundType") == 1);
		p.aura.resetGroundAura();
		touch(p.aura.ground, box("Slope", "LegSlide", v(0f, -1f, 0f), v(1f, 1f, 100f)));
		Host.Run(0.1f);
		Assert.Equal(2, anim.GetInteger("GroundType"));
		Assert.Equal(6f, p.rigidbody.velocity.z, 3);
		anim.Play("Locomotion.LegSlide");
		p.transform.position = Vector3.zero;
		Host.Run(0.1f);
		Assert.InRange(p.transform.eulerAngles.x, 330f, 350f);
		Assert.False(p.aura.ground.collider.enabled);
		p.turnBack();
		p.transform.position = v(0f, -0.3f, 0f);
		p.rigidbody.velocity = Vector3.zero;
		Host.Run(0.2f);
		Assert.InRange(p.transform.eulerAngles.x, 10f, 30f);
		p.turnForward(true);
		float y = p.transform.position.y;
		tap(center);
		Assert.True(p.isInJump());
		near(v(0f, 14f, 7.5f), p.rigidbody.velocity, 0.5f);
		Assert.Equal(1, DB.obj.getPlayerInfo().jumpCount);
		Host.Run(0.3f);
		Assert.True(p.transform.position.y > y + 2f);
	}

	// In the air against a wall (side and head touching) the hero clings and a tap kicks him off it backward; with a
	// ledge at his hands (head free) he hangs still and a tap climbs him onto it.
	[Fact]
	public void HeroClingsToWallsAndClimbsLedges() {
		Player p = build();
		go();
		Collider wall = box("Wall", "Ground", v(0f, 2f, 1f), v(1f, 10f, 1f));
		touch(p.aura.side, wall);
		touch(p.aura.cap, wall);
		Host.Run(0.1f);
		Assert.True(p.GetComponent<Animator>().GetBool("WallSmack") && p.rigidbody.drag == 2.5f);
		Assert.Equal(p.transform.Find("Hips/LeftHand"), p.weapon.parent);
		tap(center);
		Assert.True(p.reverce);
		near(v(0f, 15.4f, -6.75f), p.rigidbody.velocity, 0.5f);
		Host.Run(0.5f);
		Assert.True(p.transform.forward.z < -0.9f);

		p = build();
		go();
		p.transform.position = v(0f, 1f, 0f);
		touch(p.aura.side, box("Ledge", "Ground", v(0f, -1.8f, 3f), v(1f, 10f, 5f)));
		Host.Run(0.4f);
		Assert.True(p.rigidbody.isKinematic);
		near(v(0f, 1.2f, 0.1f), p.transform.position);
		tap(center);
		Host.Run(0.25f);
		near(v(0f, 3f, 0.4f), p.transform.position, 0.05f);
		Assert.True(!p.rigidbody.isKinematic && p.getSpring()._activated);
	}

	// Two spread fingers are a bonus touch, not a jump; in a ControlTrigg zone taps do nothing; a ReverceTrig turns
	// the hero round, and jumps go backward.
	[Fact]
	public void FingersAndZonesSteerTheControl() {
		Player p = build();
		touch(p.aura.ground, ground);
		go();
		Host.SetTouches(new Touch { position = new Vector2(100f, 100f) }, new Touch { position = new Vector2(400f, 100f) });
		tap(center);
		Assert.True(p.control.isBonusTouch() && !p.isInJump());
		Host.SetTouches();
		ControlTrigg zone = make<ControlTrigg>("NoControl");
		zone.disableControll = true;
		enter(zone, p.collider);
		Host.Run(0.1f);
		tap(center);
		Assert.False(p.isInJump());
		exit(zone, p.collider);
		ReverceTrig turn = make<ReverceTrig>("Turn");
		turn.SendMessage("OnCollisionEnter", new Collision { collider = p.collider });
		Assert.True(p.reverce);
		Host.Run(0.5f);
		Assert.True(p.transform.forward.z < -0.99f);
		tap(center);
		Assert.Equal(-7.5f, p.rigidbody.velocity.z, 2);
	}

	// By a hook hinge a tap in the air throws the hook: a rope of pieces reaches the hinge and its messages go out;
	// the hero hangs on the piece he touches; a tap jumps him off, the hinge hears "uncatch", the hook comes back. A
	// throw cut short by leaving the hinge's area brings the hook back too. A hinge nearer than a piece's length gets a
	// rope of one piece; a throw the hero dies in builds none.
	[Fact]
	public void HookIsThrownCaughtAndTakenBack() {
		Player p = build();
		go();
		Rigidbody hinge = make<Rigidbody>("Hinge");
		hinge.isKinematic = true;
		hinge.transform.position = v(0f, 6f, 3f);
		Inbox inbox = hinge.gameObject.AddComponent<Inbox>();
		RopeHinge area = make<RopeHinge>("HookArea");
		area.hinge = hinge;
		area.messageInfo = send(hinge, "turnOn");
		enter(area, p.collider);
		tap(center);
		Host.Run(0.2f);
		RopeController hook = p.getRopeHook();
		Rope[] pieces = hinge.GetComponentsInChildren<Rope>();
		Assert.True(hook.created && pieces.Length >= 8);
		ConfigurableJoint joint = pieces[0].GetComponent<ConfigurableJoint>();
		Assert.True(joint.lowAngularXLimit.limit == -45f && joint.highAngularXLimit.limit == 45f);
		Assert.Equal(new[] { "turnOn" }, inbox.got);
		Assert.Equal(1, DB.obj.getPlayerInfo().ropeThrowCount);
		enter(pieces[0], p.collider);
		Assert.True(p.isOnRope());
		Assert.Equal(2, p.GetComponents<HingeJoint>().Length);
		Host.Run(0.2f);
		tap(center);
		Assert.False(p.isOnRope());
		Assert.Equal(new[] { "turnOn", "uncatch" }, inbox.got);
		Assert.Empty(p.GetComponents<HingeJoint>());
		Host.Run(0.05f);
		Assert.Equal(8.25f, p.rigidbody.velocity.z, 2);
		Host.Run(0.3f);
		Assert.False(hook.created);
		Assert.Empty(hinge.GetComponentsInChildren<Rope>());
		Assert.Equal(hook.root, hook.hook.transform.parent);

		tap(center);
		Assert.True(hook.inThrow);
		exit(area, p.collider);
		Host.Run(0.3f);
		Assert.False(hook.inThrow || hook.created || hook.canCreate());
		Assert.Equal(hook.root, hook.hook.transform.parent);

		enter(area, p.collider);
		p.rigidbody.isKinematic = true;
		hinge.transform.position = p.transform.position + v(0f, 1.3f, 0f);
		tap(center);
		Host.Run(0.2f);
		Assert.True(hook.created);
		Assert.Single(hinge.GetComponentsInChildren<Rope>());
		hook.uncatch();
		Host.Run(0.3f);
		tap(center);
		p.prepareToDie();
		Host.Run(0.3f);
		Assert.False(hook.inThrow || hook.created);
		Assert.Equal(Vector3.zero, hook.hook.transform.localPosition);
	}

	// A level rope of segments tagged Rope (bodies and joints) through the points.
	static Rope[] ropeLine(bool slide, params Vector3[] at) {
		RopeLine line = null;
		Host.Build(() => {
			line = make<RopeLine>("RopeLine");
			line.isSlide = slide;
			foreach(Vector3 a in at) {
				Transform s = child(line.transform, "Segment", a);
				s.tag = "Rope";
				s.gameObject.AddComponent<Rigidbody>().useGravity = false;
				s.gameObject.AddComponent<CapsuleCollider>().isTrigger = true;
				s.gameObject.AddComponent<HingeJoint>();
				s.gameObject.AddComponent<Rope>();
			}
		});
		return line.GetComponentsInChildren<Rope>();
	}

	// A level rope is caught by the segment nearest the hands and can't be caught for a second after a jump off. One
	// that breaks at the first catch (or at a RopeBreakTrigg) loses its joints, and once let go is no rope. A slide rope
	// carries him down along it at its speed without gravity and lets him go past its lower end.
	[Fact]
	public void RopeLinesHoldBreakAndSlide() {
		Player p = build();
		go();
		Rope[] segs = ropeLine(false, v(0f, 4f, 0f), v(0f, 3f, 0f), v(0f, 2f, 0f));
		enter(segs[2], p.collider);
		Assert.Same(segs[2].rigidbody, p.GetComponent<HingeJoint>().connectedBody);
		Host.Run(0.2f);
		tap(center);
		Host.Run(0.5f);
		enter(segs[1], p.collider);
		Assert.False(p.isOnRope());
		Host.Run(0.6f);
		enter(segs[1], p.collider);
		Assert.True(p.isOnRope());
		p.throwRope();

		segs = ropeLine(false, v(0f, 4f, 5f), v(0f, 3f, 5f), v(0f, 2f, 5f));
		segs[0].transform.parent.GetComponent<RopeLine>().breakInStart = true;
		Host.Run(0.2f);
		enter(segs[2], p.collider);
		Host.Frame();
		Assert.True(p.isOnRope() && segs[0].GetComponent<HingeJoint>() == null && segs[1].GetComponent<HingeJoint>() != null);
		RopeBreakTrigg breaker = make<RopeBreakTrigg>("Breaker");
		breaker.rope = segs[0].transform.parent;
		Host.Frame();
		enter(breaker, p.collider);
		Host.Frame();
		Assert.Null(segs[1].GetComponent<HingeJoint>());
		p.throwRope();
		Assert.All(segs, s => Assert.Equal("Untagged", s.tag));

		segs = ropeLine(true, v(0f, 10f, 0f), v(0f, 8f, 4f), v(0f, 6f, 8f));
		p.transform.position = v(0f, 8f, 0f);
		Host.Run(0.2f);
		enter(segs[0], p.collider);
		Assert.True(!p.rigidbody.useGravity && p.GetComponent<Animator>().GetBool("RopeSlide"));
		Host.Run(0.5f);
		Assert.InRange(p.rigidbody.velocity.magnitude, 9.7f, 10.3f);
		Assert.InRange(p.rigidbody.velocity.y / p.rigidbody.velocity.z, -0.55f, -0.45f);
		Host.Run(0.5f);
		Assert.True(p.rigidbody.useGravity && !p.GetComponent<Animator>().GetBool("RopeSlide"));
		Assert.True(p.transform.position.z > 8f);
	}

	// A chain is built of links from its top to its end; let go, it damps its swing and is ready after a second. A
	// RopeBreakTrigg on a chain loosens the link's joint and throws the hero off.
	[Fact]
	public void ChainRopeIsBuiltCaughtAndBroken() {
		Player p = build();
		go();
		ChainRope chain = null;
		Host.Build(() => {
			chain = make<ChainRope>("Chain");
			chain.from = child(chain.transform, "From", v(0f, 6f, 0f));
			chain.from.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			chain.to = child(chain.transform, "To", v(0f, 2f, 0f));
			chain.to.gameObject.AddComponent<ConfigurableJoint>();
			for(int i = 1; i <= 2; i++) {
				Transform link = child(chain.transform, "PartOfChain" + i, Vector3.zero);
				link.tag = "Rope";
				link.gameObject.AddComponent<Rigidbody>().useGravity = false;
				CapsuleCollider c = link.gameObject.AddComponent<CapsuleCollider>();
				c.radius = 0.1f;
				c.height = 1.2f;
				link.gameObject.AddComponent<ConfigurableJoint>();
				link.gameObject.AddComponent<Rope>().isChain = true;
				if(i == 1) chain.chain1 = link; else chain.chain2 = link;
			}
		});
		Host.Frame();
		Rope[] links = chain.GetComponentsInChildren<Rope>();
		Assert.True(chain.created && links.Length == 2);
		enter(links[1], p.collider);
		Assert.True(p.isOnRope());
		p.throwRope();
		Assert.False(chain.isRopeReady());
		Assert.Equal(5f, links[1].rigidbody.drag);
		Host.Run(1.1f);
		Assert.True(chain.isRopeReady());
		enter(links[1], p.collider);
		RopeBreakTrigg breaker = make<RopeBreakTrigg>("Breaker");
		breaker.rope = chain.transform;
		breaker.isChain = true;
		Host.Frame();
		enter(breaker, p.collider);
		Assert.False(p.isOnRope());
		Assert.Equal(1f, chain.chain1.GetComponent<ConfigurableJoint>().breakForce);
	}

	// A water volume with the bubbles it makes where the hero dives.
	static InsideWater water() {
		InsideWater w = null;
		Host.Build(() => {
			w = box("Water", "Water", v(0f, -5f, 0f), v(1f, 10f, 40f)).gameObject.AddComponent<InsideWater>();
			w.waterColor = Color.blue;
			w.bubbles = make<Bubbles>("Bubbles").gameObject;
		});
		return w;
	}

	static bool sounds(string clip) {
		return System.Array.Exists(SoundManager.obj.GetComponents<AudioSource>(), a => a.clip != null && a.clip.name == clip && a.isPlaying);
	}

	// Falling into water the hero dives (drag 10, bubbles on him, the underwater ambience; the camera's water fog and
	// plane); a held finger pulls him toward it without gravity, let go he sinks; leaving, he jumps out toward the finger.
	[Fact]
	public void HeroDivesSwimsAndLeavesTheWater() {
		Player p = build();
		go();
		InsideWater w = water();
		GlobalVariables.quality = 3;
		cam.waterPlane = child(cam.subCamera, "WaterPlane", Vector3.zero);
		cam.waterPlane.gameObject.AddComponent<MeshRenderer>();
		cam.waterPlane.gameObject.SetActive(false);
		Color fog = RenderSettings.fogColor;
		p.transform.position = v(0f, -2f, 0f);
		enter(w, p.collider);
		enter(w, cam.subCamera.collider);
		Assert.True(p.isInWater && p.rigidbody.drag == 10f && sounds("Underwater"));
		Assert.True(cam.underwater && cam.waterPlane.gameObject.activeSelf && RenderSettings.fogColor == Color.blue);
		Host.Run(0.5f);
		near(p.transform.position, Object.FindObjectsOfType<Bubbles>()[1].transform.position);
		Host.SetMouse(v(1000f, 700f, 0f), true);
		Host.Run(0.5f);
		Assert.True(!p.rigidbody.useGravity && p.GetComponent<Animator>().GetBool("Swim"));
		Assert.True(p.rigidbody.velocity.y > 0.5f && p.rigidbody.velocity.z > 1f);
		Host.SetMouse(v(1000f, 700f, 0f), false);
		Host.Run(0.1f);
		Assert.True(p.rigidbody.useGravity);
		exit(w, p.collider);
		exit(w, cam.subCamera.collider);
		Assert.False(p.isInWater);
		near(v(0f, 16.8f, 9f), p.rigidbody.velocity);
		Assert.True(sounds("AmbienceTheme") && RenderSettings.fogColor == fog && !cam.waterPlane.gameObject.activeSelf);
		Host.Run(3f);
		Assert.Single(Object.FindObjectsOfType<Bubbles>());
	}

	// Under an UnderwaterForceTrig the hero can't leave the water; leaving within 0.8 s of a dive gives no jump. A
	// Floater under its water level is lifted. A water cave fades the fog and the water over its time, then hides the
	// camera's water plane.
	[Fact]
	public void WaterStopsFloatsAndFades() {
		Player p = build();
		go();
		InsideWater w = water();
		enter(w, p.collider);
		UnderwaterForceTrig stopper = make<UnderwaterForceTrig>("Stopper");
		enter(stopper, p.collider);
		exit(w, p.collider);
		Assert.True(p.isInWater);
		exit(stopper, p.collider);
		p.rigidbody.velocity = Vector3.zero;
		enter(w, p.collider);
		exit(w, p.collider);
		Assert.True(!p.isInWater && p.rigidbody.velocity == Vector3.zero);

		Floater crate = make<Floater>("Crate");
		crate.gameObject.AddComponent<Rigidbody>();
		crate.floatHeight = 1f;
		crate.transform.position = v(0f, -1f, 0f);
		Host.Run(0.5f);
		Assert.True(crate.transform.position.y > -0.5f);

		WaterCave cave = make<WaterCave>("Cave");
		cave.water = make<MeshRenderer>("Surface").transform;
		cave.cameraWaterPlane = child(cam.subCamera, "WaterPlane", Vector3.zero);
		cave.cameraWaterPlane.gameObject.AddComponent<MeshRenderer>();
		RenderSettings.fogStartDistance = -3f;
		enter(cave, p.collider);
		Host.Run(1f);
		Assert.InRange(RenderSettings.fogStartDistance, 6f, 9f);
		Host.Run(1.1f);
		Assert.Equal(7f, cave.water.renderer.material.GetFloat("_BumpAmt"), 0);
		Assert.False(cave.cameraWaterPlane.gameObject.activeSelf);
	}

	// A rail: a spline tagged Rail, with its trigger, through the points.
	static Spline rail(string name, float y) {
		Spline s = box(name, "Rail", Vector3.zero, Vector3.one).gameObject.AddComponent<Spline>();
		for(int i = 0; i < 3; i++) child(s.transform, "Node", v(0f, y, 10f * i - 2f)).gameObject.AddComponent<SplineNode>();
		return s;
	}

	// The mine cart as a level holds it: the hidden train with its suspension (the cart, tagged Player, with NewTrain),
	// lizard model and crash dummy; the hidden stick; the trigger that swaps the hero into the cart.
	static NewTrain cart(Player p) {
		NewTrain c = null;
		Host.Build(() => {
			Transform train = new GameObject("Train").transform;
			StickControll stick = make<StickControll>("Stick");
			stick.gameObject.SetActive(false);
			c = child(train, "TrainSuspension", Vector3.zero).gameObject.AddComponent<NewTrain>();
			c.tag = "Player";
			c.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			c.gameObject.AddComponent<BoxCollider>();
			c.anim = c.gameObject.AddComponent<Animator>();
			c.controll = stick;
			c.lizardModel = child(c.transform, "Lizard", Vector3.zero);
			c.dummy = child(c.transform, "Dummy", Vector3.zero);
			c.dummy.gameObject.AddComponent<DynamicCrashedObj>();
			child(c.dummy, "Wreck", Vector3.zero).gameObject.AddComponent<Rigidbody>().isKinematic = true;
			c.dummy.gameObject.SetActive(false);
			train.gameObject.SetActive(false);
			PlayerTrainSwap swap = make<PlayerTrainSwap>("Swap");
			swap.player = p.transform;
			swap.train = train;
			swap.stickControll = stick.transform;
			swap.startTrainSpeed = 8f;
		});
		Host.Frame();
		enter(Object.FindObjectOfType<PlayerTrainSwap>(), p.collider);
		return c;
	}

	// Swapped into the mine cart the hero is hidden in it, the stick shows, the camera follows the cart; on a rail the
	// cart runs along it at its start speed and goes free past its end; the reverse switch hides the stick and lets the hero
	// out with its throw, followed by the camera, a trigger for 0.3 s; a crash hides the train and throws the wreck on with
	// the cart's velocity.
	[Fact]
	public void MineCartRunsTheRailAndCrashes() {
		Player p = build();
		go();
		NewTrain c = cart(p);
		Assert.True(!p.gameObject.activeSelf && c.gameObject.activeInHierarchy && c.controll.gameObject.activeSelf);
		Assert.Same(c.transform, cam.target);
		enter(c, rail("Rail", 0f).collider);
		Host.Run(1f);
		Assert.True(c.rigidbody.isKinematic);
		Assert.InRange(c.transform.position.z, 7f, 8.2f);
		Host.Run(1.5f);
		Assert.False(c.rigidbody.isKinematic);
		PlayerTrainSwap back = make<PlayerTrainSwap>("ReverseSwap");
		back.reverceSwitch = true;
		back.train = c.transform.parent;
		back.stickControll = c.controll.transform;
		back.playerForce = v(0f, 4f, 2f);
		Host.Frame();
		Vector3 before = p.rigidbody.velocity;
		enter(back, c.collider);
		Assert.True(p.gameObject.activeSelf && p.transform.parent == null && p.collider.isTrigger);
		Host.Frame();
		Assert.Equal(2f, p.rigidbody.velocity.z - before.z, 3);
		Assert.InRange(p.rigidbody.velocity.y - before.y, 3f, 4f);
		Assert.True(!c.controll.gameObject.activeSelf && !c.lizardModel.gameObject.activeSelf && c.gameObject.activeSelf);
		Assert.Same(p.transform, cam.target);
		Host.Run(0.15f);
		Assert.True(p.collider.isTrigger);
		Host.Run(0.15f);
		Assert.False(p.collider.isTrigger);
		c.rigidbody.velocity = v(0f, 0f, 8f);
		c.throwTrain(true);
		Assert.False(c.gameObject.activeSelf);
		Rigidbody wreck = c.dummy.GetComponentInChildren<Rigidbody>();
		Assert.True(!wreck.isKinematic && wreck.velocity == v(0f, 0f, 8f));
	}

	// Dragged down past half way the stick takes the lower rail at a switch, up the upper one; dragged left it brakes.
	[Fact]
	public void StickPicksTheRailAndBrakes() {
		Player p = build();
		NewTrain c = cart(p);
		RailSwitch sw = make<RailSwitch>("Switch");
		sw.upPath = rail("Up", 5f);
		sw.middlePath = rail("Middle", 0f);
		sw.downPath = rail("Down", -5f);
		enter(c, sw.middlePath.collider);
		Host.Run(0.5f);
		Host.SetMouse(center, true);
		Host.Frame();
		Host.SetMouse(center + v(0f, -200f, 0f), true);
		Host.Frame();
		Assert.Equal(new Vector2(0f, -1f), c.getAxis());
		enter(sw, c.collider);
		Host.Run(0.1f);
		Assert.Equal(-5f, c.transform.position.y, 2);
		Host.SetMouse(center + v(0f, 200f, 0f), true);
		Host.Frame();
		enter(sw, c.collider);
		Host.Run(0.1f);
		Assert.Equal(5f, c.transform.position.y, 2);
		float z = c.transform.position.z;
		Host.SetMouse(center + v(-200f, 0f, 0f), true);
		Host.Run(1f);
		Assert.InRange(c.transform.position.z - z, 3f, 6.5f);
	}

	// A moving platform (with Platform) through the points, placed at the first.
	static MovedPlatform mover(float duration, params Vector3[] at) {
		MovedPlatform m = null;
		Host.Build(() => {
			m = make<MovedPlatform>("Mover");
			m.platform = make<Platform>("Platform").transform;
			m.points = System.Array.ConvertAll(at, a => child(m.transform, "Point", a));
			m.duration = duration;
		});
		Host.Frame();
		return m;
	}

	// A switched-on moving platform eases through its points and at the end of its run throws the hero standing on
	// it forward and up. A cycling one, started after its delay, turns back and goes on; a RelativeMove body keeps up.
	[Fact]
	public void MovingPlatformsCarryAndThrow() {
		Player p = build();
		go();
		MovedPlatform m = mover(1f, Vector3.zero, v(0f, 4f, 2f));
		m.platform.SendMessage("OnCollisionEnter", new Collision { collider = p.collider });
		m.SendMessage("turnOn");
		Host.Run(0.5f);
		Assert.InRange(m.platform.position.y, 1.5f, 2.5f);
		Assert.Equal(0f, p.rigidbody.velocity.z);
		Host.Run(0.55f);
		near(v(0f, 4f, 2f), m.platform.position);
		Assert.Equal(7.5f, p.rigidbody.velocity.z);
		Assert.InRange(p.rigidbody.velocity.y, 12f, 14f);

		m = mover(0.5f, Vector3.zero, v(0f, 4f, 0f));
		m.isCycle = true;
		m.delay = 0.5f;
		RelativeMove crate = make<RelativeMove>("Crate");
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

	// JointThisShit hangs the hero on a carrier (kinematic, his scripts off, a pose) and lets him go; a
	// RigidbodyMagnet draws a body onto its magnet in its time, keeps it there, and after letting go sends its message;
	// let go while still drawing, it draws the body no more.
	[Fact]
	public void CarriersHoldAndReleaseBodies() {
		Player p = build();
		go();
		JointThisShit hang = make<JointThisShit>("Hang");
		hang.shit = p.rigidbody;
		hang.toObject = new GameObject("Carrier");
		hang.playerCinematic = 5;
		hang.SendMessage("TurnOn");
		Assert.True(p.transform.parent == hang.toObject.transform && p.rigidbody.isKinematic && !p.enabled && !p.getSpring().enabled);
		Assert.Equal(5, p.GetComponent<Animator>().GetInteger("Cinematic"));
		hang.SendMessage("TurnOff");
		Assert.True(p.transform.parent == null && p.enabled && p.getSpring().enabled && !p.rigidbody.isKinematic);

		RigidbodyMagnet magnet = make<RigidbodyMagnet>("Magnet");
		magnet.obj = make<Rigidbody>("Block");
		magnet.magnet = child(magnet.transform, "Pole", v(0f, 4f, 0f));
		Inbox door = make<Inbox>("Door");
		magnet.messageOnDisconnect = new ObjectMessageInfo { obj = door.gameObject, message = "turnOn", delay = 0.5f };
		magnet.SendMessage("connectRigidbody");
		Host.Run(0.5f);
		Assert.InRange(magnet.obj.position.y, 1.5f, 2.5f);
		Host.Run(0.6f);
		magnet.magnet.position = v(0f, 6f, 1f);
		Host.Run(0.1f);
		Assert.Equal(v(0f, 6f, 1f), magnet.obj.position);
		magnet.SendMessage("disconnectRigidbody");
		Assert.False(magnet.obj.isKinematic);
		Host.Run(0.4f);
		Assert.Empty(door.got);
		Host.Run(0.2f);
		Assert.Single(door.got);
		magnet.SendMessage("connectRigidbody");
		Host.Run(0.3f);
		magnet.SendMessage("disconnectRigidbody");
		Host.Run(1f);
		Assert.True(magnet.obj.position.y < 5f);
	}

	// A teleport shrinks the hero into it, stopped, and grows him out at its out point turned back, going again. A
	// bounce pad's animation end launches him; a fan pushes him along its axis (spring off, Fun on); a catch-and-jump zone
	// holds his rise at maxLift and pushes him on as he leaves.
	[Fact]
	public void TeleportsPadsFansAndLiftsMoveTheHero() {
		Player p = build();
		go();
		Teleport tp = make<Teleport>("Teleport");
		tp.inParticle = tp.gameObject.AddComponent<ParticleSystem>();
		tp.epicenterIn = child(tp.transform, "In", v(0f, 1f, 2f));
		TeleportPoint exitPoint = make<TeleportPoint>("Exit");
		exitPoint.outPoint = child(exitPoint.transform, "Out", v(0f, 10f, 30f));
		exitPoint.epiPoint = child(exitPoint.transform, "Epi", v(0f, 11f, 30f));
		exitPoint.particles = exitPoint.gameObject.AddComponent<ParticleSystem>();
		tp.outPoints = new TeleportPoint[] { exitPoint };
		enter(tp, p.collider);
		Host.Run(0.2f);
		Assert.True(!p.active && !p.enabled && p.transform.localScale.x < 0.5f && tp.inParticle.isPlaying);
		Host.Run(1.2f);
		near(exitPoint.outPoint.position, p.transform.position);
		Assert.True(p.reverce);
		Host.Run(0.3f);
		Assert.True(exitPoint.particles.isPlaying && p.transform.localScale == Vector3.one);
		Assert.True(p.active && p.enabled && !p.rigidbody.isKinematic);

		Bounce pad = make<Bounce>("Pad");
		Animator padAnim = pad.gameObject.AddComponent<Animator>();
		pad.SendMessage("OnCollisionEnter", new Collision { collider = p.collider });
		Assert.True(padAnim.GetBool("Start"));
		p.rigidbody.velocity = Vector3.zero;
		pad.SendMessage("bounceEnd");
		Host.Run(0.02f);
		Assert.Equal(11.43f, p.rigidbody.velocity.z, 2);
		Assert.InRange(p.rigidbody.velocity.y, 15f, 22.9f);

		Fun fan = make<Fun>("Fan");
		fan.axis = Vector3.up;
		enter(fan, p.collider);
		Assert.Equal(0f, p.rigidbody.velocity.y);
		for(int i = 0; i < 10; i++) { fan.SendMessage("OnTriggerStay", p.collider); Host.Frame(); }
		Assert.True(p.GetComponent<Animator>().GetBool("Fun") && !p.getSpring()._activated && p.rigidbody.velocity.y > 2f);
		exit(fan, p.collider);
		Assert.True(!p.GetComponent<Animator>().GetBool("Fun") && p.getSpring()._activated);

		catchAndJump lift = make<catchAndJump>("Lift");
		lift.gameObject.AddComponent<MeshRenderer>();
		lift.maxVelocity = 9f;
		Host.Frame();
		enter(lift, p.collider);
		lift.SendMessage("OnTriggerStay", p.collider);
		Host.Run(0.2f);
		Assert.Equal(2f, p.rigidbody.velocity.y);
		exit(lift, p.collider);
		Host.Frame();
		Assert.Equal(9f, p.rigidbody.velocity.z);
	}

	// Before Go the camera stands 7 beside, 2 above and 4 ahead of the hero; then it eases after him with a lead of 3
	// the way he faces; a shake (above the lowest quality) jolts the view, which settles back. TMPCam eases to 8 beside
	// and 2 above him; a LookAtCamera object faces the follow camera.
	[Fact]
	public void CamerasFollowTheHero() {
		Player p = build();
		near(v(7f, 2f, 4f), cam.transform.position);
		go();
		TMPCam tmp = make<TMPCam>("TmpCam");
		LookAtCamera sign = make<LookAtCamera>("Sign");
		p.rigidbody.isKinematic = true;
		p.transform.position = v(0f, 5f, 20f);
		Host.Run(6f);
		near(v(7f, 7f, 23f), cam.transform.position, 0.1f);
		near(v(8f, 7f, 20f), tmp.transform.position);
		near((cam.transform.position - sign.transform.position).normalized, sign.transform.forward);
		p.turnBack();
		Host.Run(6f);
		near(v(7f, 7f, 17f), cam.transform.position, 0.1f);
		Vector3 rest = cam.subCamera.localPosition;
		Camera2D.shakeCamStatic(0.3f, 0.5f);
		Host.Frame();
		Assert.NotEqual(rest, cam.subCamera.localPosition);
		Host.Run(5f);
		rest = cam.subCamera.localPosition;
		Assert.True(Mathf.Abs(rest.x) < 0.01f && Mathf.Abs(rest.y) < 0.01f);
		GlobalVariables.quality = 1;
		Camera2D.shakeCamStatic(0.3f, 0.5f);
		Host.Frame();
		near(rest, cam.subCamera.localPosition, 0.001f);
	}

	// In a CameraDistanceChange zone the camera stands at the zone's distance and height with its objects hidden;
	// leaving it gives the camera back its own distance and height (also where the height follows the hero's vertical
	// speed), and the objects. Leaving a path zone gives the camera back its follow.
	[Fact]
	public void CameraZoneChangesTheViewWhileInside() {
		Player p = build();
		go();
		p.rigidbody.isKinematic = true;
		CameraDistanceChange zone = make<CameraDistanceChange>("Zone");
		zone.transform.position = v(0f, 10f, 0f);
		zone.constraintAxis = Vector3.up;
		zone.disableObjs = new GameObject[] { new GameObject("Wall") };
		zone.velocityUpdate = 2f;
		enter(zone, p.collider);
		Host.Run(4f);
		near(v(15f, 10f, 0f), Vector3.Scale(cam.transform.position, v(1f, 1f, 0f)), 0.05f);
		Assert.False(zone.disableObjs[0].activeSelf);
		exit(zone, p.collider);
		Host.Run(4f);
		near(v(7f, 2f, 0f), Vector3.Scale(cam.transform.position, v(1f, 1f, 0f)), 0.05f);
		Assert.True(zone.disableObjs[0].activeSelf);
		CameraDistanceChange path = make<CameraDistanceChange>("PathZone");
		path.moveOnPath = new Transform[] { child(path.transform, "Point", v(0f, 5f, 5f)) };
		enter(path, p.collider);
		exit(path, p.collider);
		p.transform.position = v(0f, 0f, 10f);
		Host.Run(6f);
		near(v(7f, 2f, 13f), cam.transform.position, 0.1f);
	}

	// A second after the level opens, a cinema camera takes over from the main camera with black bars, flies to its
	// point, waits, flies back and gives the view back, with its messages at the start, the show and the end.
	[Fact]
	public void CinemaCameraShowsItsPointAndGivesTheViewBack() {
		build();
		GameObject main = Camera.main.gameObject;
		CinemaCamera cinema = null;
		Inbox[] inbox = new Inbox[3];
		Host.Build(() => {
			GameObject go = new GameObject("Cinema");
			go.transform.position = v(20f, 5f, 10f);
			go.AddComponent<Camera>().enabled = false;
			go.AddComponent<AudioListener>().enabled = false;
			go.AddComponent<Animation>();
			cinema = go.AddComponent<CinemaCamera>();
			cinema.topLine = child(go.transform, "Top", v(0f, 1f, 0.5f));
			cinema.bottomLine = child(go.transform, "Bottom", v(0f, -1f, 0.5f));
			for(int i = 0; i < 3; i++) inbox[i] = make<Inbox>("Listener");
			cinema.messageOnStart = send(inbox[0], "turnOn");
			cinema.messageOnShow = send(inbox[1], "turnOn");
			cinema.messageOnEnd = send(inbox[2], "turnOn");
		});
		Host.Run(1.1f);
		Assert.True(!main.activeSelf && cinema.camera.enabled);
		Assert.Single(inbox[0].got);
		Host.Run(2f);
		Assert.Single(inbox[1].got);
		near(v(20f, 5f, 10f), cinema.transform.position, 0.1f);
		Assert.Equal(0.72f, cinema.topLine.localPosition.y, 2);
		Host.Run(5f);
		Assert.Single(inbox[2].got);
		Assert.True(main.activeSelf && !cinema.gameObject.activeSelf);
	}
}
