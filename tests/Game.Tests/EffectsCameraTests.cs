// Tests of jobs that run on the engine alone: the tilt camera and a pulsing material.
using UnityEngine;
using Xunit;

public class EffectsCameraTests {
	// Tilting the device turns the camera toward 10° of yaw per unit of x tilt, easing in.
	[Fact]
	public void TiltTurnsTheCamera() {
		Host.Reset();
		AccelerometerCamera cam = new GameObject("Camera").AddComponent<AccelerometerCamera>();
		Host.SetAcceleration(new Vector3(0.5f, 0f, 0f));
		Host.Frame();
		float first = cam.transform.localEulerAngles.y;
		Assert.True(first > 0f && first < 1f);
		Host.Run(5f);
		Assert.Equal(5f, cam.transform.localEulerAngles.y, 1);
		Assert.Equal(359f, cam.transform.localEulerAngles.x, 1);
	}

	// ColorPulce ping-pongs its renderer's own material between the two colours, one way a second.
	[Fact]
	public void ColorPulsesOnTheRenderersMaterial() {
		Host.Reset();
		GameObject lamp = new GameObject("Lamp");
		MeshRenderer r = lamp.AddComponent<MeshRenderer>();
		Material shared = r.sharedMaterial;
		ColorPulce pulse = lamp.AddComponent<ColorPulce>();
		pulse.startColor = Color.black;
		pulse.endColor = Color.white;
		Host.Run(0.5f);
		Color mid = r.sharedMaterial.GetColor("_Color");
		Assert.NotSame(shared, r.sharedMaterial);
		Assert.InRange(mid.r, 0.4f, 0.6f);
		Host.Run(0.5f);
		Assert.InRange(r.sharedMaterial.GetColor("_Color").r, 0.95f, 1f);
		Host.Run(0.5f);
		Assert.InRange(r.sharedMaterial.GetColor("_Color").r, 0.4f, 0.6f);
	}
}
