// Tests of the tween helper, the splines and the FinalIK look-at core, through the game's scripts.
using RootMotion.FinalIK;
using SplineUtilities;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts with Host.Reset, builds scene objects (some inside a Host.Build block), then
/// advances the game with Host.Frame or Host.Run and asserts on transforms, callback counters and,
/// in most tests, on an empty Host.exceptions. The camera, button and spline tests drive the game's
/// own components, while the tween and easing tests call the Ani helper directly. Listener and near
/// are shared helpers. Listener counts callbacks sent by method name, and near compares vectors
/// within a tolerance.
/// </summary>
public class TweenSplineIKTests {
	/// <summary>
	/// The callback is given to goTo as the string "onArrive", so the counter shows whether it
	/// fired and how many times.
	/// </summary>
	public class Listener : MonoBehaviour {
		public int arrived;
		void onArrive() { arrived++; }
	}

	/// <summary>
	/// Tween and spline positions are floats, so most checks compare by distance, with a default
	/// tolerance of 1e-3.
	/// </summary>
	static void near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) {
		Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " got " + actual);
	}

	// The menu camera flies to a view point; the 2 s turn calls back, the 2.3 s move ends exactly on the point.
	[Fact]
	public void MenuCameraFliesToViewPointAndCallsBack() {
		Host.Reset();
		Transform point = new GameObject("ShopPoint").transform;
		point.position = new Vector3(5f, 2f, -3f);
		point.rotation = Quaternion.Euler(10f, 90f, 0f);
		MenuCamera cam = new GameObject("MenuCamera").AddComponent<MenuCamera>();
		CameraPointWithName shop = new CameraPointWithName();
		shop.name = CameraPoint.Shop;
		shop.point = point;
		cam.viewPoints = new CameraPointWithName[] { shop };
		Listener menu = new GameObject("Menu").AddComponent<Listener>();
		Host.Frame();

		cam.goTo("Shop", menu.gameObject, "onArrive");
		// After one second the camera must be strictly between x 0.5 and 4.5, so it has left the
		// origin but not reached x 5, and the callback has not fired.
		Host.Run(1f);
		Assert.Equal(0, menu.arrived);
		Vector3 halfway = cam.transform.position;
		Assert.True(halfway.x > 0.5f && halfway.x < 4.5f);
		// The total is now 2.1 s, which is past the 2 s turn, so the callback fires once and the
		// rotation matches exactly.
		Host.Run(1.1f);
		Assert.Equal(1, menu.arrived);
		Assert.True(cam.transform.rotation == point.rotation);
		// The total is now 2.4 s, which is past the 2.3 s move, so the position is compared
		// exactly, with no tolerance.
		Host.Run(0.3f);
		Assert.Equal(point.position, cam.transform.position);
		// Running longer must not send the callback again.
		Host.Run(1f);
		Assert.Equal(1, menu.arrived);
		Assert.Empty(Host.exceptions);
	}

	// AnimatedButtonScale hides to zero and shows back to one through the named easings, a request during a run queued.
	[Fact]
	public void AnimatedButtonScaleHidesAndShows() {
		Host.Reset();
		AnimatedButtonScale button = null;
		Host.Build(() => {
			button = new GameObject("Panel", typeof(RectTransform)).AddComponent<AnimatedButtonScale>();
			button.easingIn = Ani.Easing.QuadEaseIn;
			button.easingOut = Ani.Easing.ElasticEaseOut;
		});
		Host.Frame();
		button.hide();
		// A single 0.1 s frame leaves the scale strictly between 0 and 1, which shows the hide is
		// still in progress.
		Host.Frame(0.1f);
		float mid = button.transform.localScale.x;
		Assert.True(mid > 0f && mid < 1f);
		Host.Run(0.4f);
		Assert.Equal(Vector3.zero, button.transform.localScale);
		// The hide is requested 0.1 s into the show, so it is queued, and the final state is
		// hidden at zero with showed false.
		button.show();
		Host.Frame(0.1f);
		button.hide();
		Host.Run(1f);
		Assert.Equal(Vector3.zero, button.transform.localScale);
		Assert.False(button.showed);
		button.show();
		Host.Run(0.5f);
		Assert.Equal(Vector3.one, button.transform.localScale);
		Assert.True(button.showed);
	}

	// Tweens run on unscaled time (while paused), a new tween replaces the running one of its channel, destroyed targets are dropped.
	[Fact]
	public void TweensRunWhilePausedReplaceAndDrop() {
		Host.Reset();
		Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
		int calls = 0;
		// A time scale of zero pauses scaled time, so these tweens can only finish if they run on
		// unscaled time.
		Time.timeScale = 0f;
		// The scale tween at 86 replaces this one, so its +10 never fires. The move uses its own
		// channel and adds 100, and the last scale adds 1, giving 101.
		Ani.getAnimator().scale(a, Vector3.zero, 0.5f, Ani.Easing.Linear, t => calls += 10);
		Ani.getAnimator().move(a, new Vector3(0f, 4f, 0f), 0.5f, Ani.Easing.QuadEaseOut, "", t => calls += 100);
		Ani.getAnimator().scale(a, new Vector3(2f, 2f, 2f), 0.5f, Ani.Easing.ElasticEaseOut, t => { Assert.Same(a, t); calls++; });
		Ani.getAnimator().move(b, Vector3.one, 0.5f, Ani.Easing.Linear);
		Host.Frame();
		// b is destroyed while its tween is still running, and the run must throw nothing.
		Object.Destroy(b.gameObject);
		Host.Run(0.6f);
		Assert.Equal(new Vector3(2f, 2f, 2f), a.localScale);
		Assert.Equal(new Vector3(0f, 4f, 0f), a.position);
		Assert.Equal(101, calls);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void EasingsStartAndEndOnTheirValues() {
		// The arguments are time, start, change and duration, so at time 0 every easing gives 3
		// and at time 1.5 it gives 3 + 2 = 5.
		foreach(string name in System.Enum.GetNames(typeof(Ani.Easing))) {
			Assert.Equal(3f, Ani.easingByString(name, 0f, 3f, 2f, 1.5f), 4);
			Assert.Equal(5f, Ani.easingByString(name, 1.5f, 3f, 2f, 1.5f), 4);
		}
		// With a duration of zero, the end value 5 is returned.
		Assert.Equal(5f, Ani.easingByString("Linear", 0f, 3f, 2f, 0f));
		// At the half-way time, QuadEaseIn gives 0.5² = 0.25 and QuadEaseOut gives the mirrored
		// 0.75.
		Assert.Equal(0.25f, Ani.QuadEaseIn(0.5f, 0f, 1f, 1f), 5);
		Assert.Equal(0.75f, Ani.QuadEaseOut(0.5f, 0f, 1f, 1f), 5);
		Assert.Equal(0.5f, Ani.QuadEaseInOut(1f, 0f, 1f, 2f), 5);
		Assert.Equal(1f, Ani.CircEaseOut(1f, 0f, 1f, 1f), 5);
		Assert.Equal(0f, Ani.CircEaseIn(0f, 0f, 1f, 1f), 5);
		// ElasticEaseOut overshoots past the end value early, at a time of 0.2.
		Assert.True(Ani.ElasticEaseOut(0.2f, 0f, 1f, 1f) > 1f);
	}

	static Spline makeSpline(params Vector3[] at) {
		Spline spline = new GameObject("Rail").AddComponent<Spline>();
		for(int i = 0; i < at.Length; i++) {
			GameObject n = new GameObject("Node" + i);
			n.transform.parent = spline.transform;
			n.transform.position = at[i];
			// customValue holds the node's index, so interpolated values can be checked against
			// the node order.
			n.AddComponent<SplineNode>().customValue = i;
		}
		return spline;
	}

	// SplineAnimator carries an object along a rail of SplineNodes at even speed, facing along it, and stops at the end.
	[Fact]
	public void SplineAnimatorFollowsTheNodes() {
		Host.Reset();
		Spline spline = makeSpline(new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(20f, 0f, 0f));
		SplineAnimator cart = null;
		Host.Build(() => {
			cart = new GameObject("Cart").AddComponent<SplineAnimator>();
			cart.spline = spline;
			cart.speed = 0.5f;
		});
		// With nodes spaced 10 apart and a speed of 0.5, one second reaches half the 20-unit rail,
		// at x 10.
		Host.Run(1f);
		near(new Vector3(10f, 0f, 0f), cart.transform.position, 0.2f);
		near(Vector3.right, cart.transform.forward);
		// Three seconds would pass the end, so the cart stops exactly on the last node.
		Host.Run(2f);
		Assert.Equal(new Vector3(20f, 0f, 0f), cart.transform.position);
		Assert.Equal(20f, spline.Length, 3);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void SplineCurvesThroughNodesWithClosestPointAndWrap() {
		Host.Reset();
		Spline spline = makeSpline(new Vector3(0f, 0f, 0f), new Vector3(10f, 10f, 0f), new Vector3(20f, 0f, 0f), new Vector3(30f, 10f, 0f));
		SplineNode[] nodes = spline.GetComponentsInChildren<SplineNode>();
		// Each zigzag chord is √200 ≈ 14.14 long, and the curve through the nodes must be longer
		// than all three chords together.
		Assert.True(spline.Length > 3f * Mathf.Sqrt(200f));
		foreach(SplineNode n in nodes) {
			near(n.Position, spline.GetPositionOnSpline(n.PosInSpline));
			Assert.Equal(n.customValue, spline.GetCustomValueOnSpline(n.PosInSpline), 4);
		}
		// The zigzag is symmetric, so nodes 1 and 2 sit at mirrored parameters that add up to 1.
		Assert.Equal(1f, nodes[1].PosInSpline + nodes[2].PosInSpline, 4);
		// (10, 12) lies just above node 1, so the closest-point search lands on that node's
		// parameter.
		float p = spline.GetClosestPointParam(new Vector3(10f, 12f, 0f), 5, 0f, 1f, 0.01f);
		Assert.Equal(nodes[1].PosInSpline, p, 3);
		Assert.Equal(0f, spline.GetClosestPointParam(new Vector3(-5f, -5f, 0f), 5, 0f, 1f, 0.01f));
		// Moving the last node must move the spline's end point at parameter 1.
		nodes[3].Position = new Vector3(40f, 10f, 0f);
		near(new Vector3(40f, 10f, 0f), spline.GetPositionOnSpline(1f));

		// 1.25 wraps to 0.25 with Loop, reflects to 0.75 with PingPong, and clamps to 1 with Once.
		Assert.Equal(0.25f, SplineUtils.WrapValue(1.25f, 0f, 1f, WrapMode.Loop), 5);
		Assert.Equal(0.75f, SplineUtils.WrapValue(1.25f, 0f, 1f, WrapMode.PingPong), 5);
		Assert.Equal(1f, SplineUtils.WrapValue(1.25f, 0f, 1f, WrapMode.Once));
		Assert.Equal(0f, SplineUtils.WrapValue(-0.5f, 0f, 1f, WrapMode.ClampForever));
		Assert.Equal(0.5f, SplineUtils.WrapValue(0.5f, 0f, 1f, WrapMode.Clamp));
	}

	// LookAtIK turns the head toward IKPosition by IKPositionWeight, from the same pose each frame.
	[Fact]
	public void LookAtIKTurnsTheHeadTowardThePoint() {
		Host.Reset();
		GameObject enemy = new GameObject("Enemy");
		Transform head = new GameObject("Head").transform;
		head.parent = enemy.transform;
		// The head is at height 2, level with the target (5, 2, 0), so full weight turns it to
		// face +x.
		head.localPosition = new Vector3(0f, 2f, 0f);
		LookAtIK look = null;
		Host.Build(() => {
			look = enemy.AddComponent<LookAtIK>();
			look.solver.head.transform = head;
			look.solver.IKPosition = new Vector3(5f, 2f, 0f);
			look.solver.IKPositionWeight = 1f;
		});
		Host.Frame();
		Assert.True(look.solver.initiated);
		near(Vector3.right, head.forward);
		look.solver.IKPositionWeight = 0.5f;
		Host.Run(0.5f);
		// Half weight gives 45°, halfway between the rest direction and +x.
		Assert.Equal(45f, Vector3.Angle(Vector3.forward, head.forward), 1);
		look.solver.IKPositionWeight = 0f;
		Host.Frame();
		// At zero weight the head returns to its rest direction, so each frame starts from the
		// same pose and does not build on the last one.
		near(Vector3.forward, head.forward);
		// A disabled component leaves the head unchanged, even at full weight.
		look.enabled = false;
		look.solver.IKPositionWeight = 1f;
		Host.Frame();
		near(Vector3.forward, head.forward);
		Assert.Empty(Host.exceptions);
	}
}
