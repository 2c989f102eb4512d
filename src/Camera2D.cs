/*
 * Keeps a camera rig beside its target. Awake stores the default settings, and Update runs
 * setCameraPosition while isActive is set. That method builds a desired position in buferVector
 * from the target plus distance, height and forward offsets, then eases the rig toward it on
 * unscaled time. The child subCamera carries the visible lag offset and the shake, while the rig
 * does the following and turning. Trigger scripts change settings through paired set and reset
 * methods, and a look point overrides all following. Static iAm and me give other scripts access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Camera2D : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and used by the static shake helpers; it is separate from me, which
	/// getCamera fills by a tag lookup.
	/// </summary>
	[HideInInspector]
	public static Camera2D iAm;
	public static Camera2D me;
	public Transform target;
	[HideInInspector]
	public Transform curControl;
	/// <summary>
	/// Default side offset on x. Awake copies it into curDistance, which is the value following
	/// actually uses, so zones change curDistance and read this as the value to restore.
	/// </summary>
	public int distance = 7;
	public float upperTo = 2f;
	/// <summary>
	/// Added to z only after moveForward has set useForrwardDelta; defToForward keeps this value
	/// for resetToForward.
	/// </summary>
	public int toForward = 10;
	/// <summary>
	/// Per-second lerp rate for x and y only; z always follows at a fixed rate of 1.5.
	/// </summary>
	public float moveSpeed = 3f;
	public float returnSpeedTime = 1f;
	[HideInInspector]
	public bool isActive = true;
	public bool useForrwardDelta;
	public bool underwater;
	public Transform waterPlane;
	public ParticleSystem waterBubbles;
	public ParticleSystem overWaterBubbles;
	public Transform subCamera;
	/// <summary>
	/// Added to x after any constraint is applied, so it still shifts the camera when x is pinned.
	/// </summary>
	[Range(0f, 10f)]
	public float plusToDistance;
	private float shakeAmount = 0.05f;
	private float decreaseFactor = 1f;
	private Vector3 constraint = Vector3.zero;
	private int curDistance;
	private float defUpperTo;
	private Vector3 lookPos;
	private bool inLerp;
	private float defMoveSpeed;
	private Vector3 buferVector;
	private float screenWidth;
	private float screenHeight;
	private Player player;
	private bool isLook;
	private Vector3 zer;
	private Quaternion zerroRot;
	private float shake;
	private int defToForward;
	private bool permanentShake;
	private Vector3 oldVelocity;
	private float lookAtSpeed = 1.5f;
	private float defLookAtSpeed;
	/// <summary>
	/// Cap on forwordDelta, the z look-ahead toward the side the player faces.
	/// </summary>
	private float defForwordDelta = 3f;
	private float yDelta;
	private Transform lookPoint;
	private GrayscaleEffect grayscale;
	private float forwordDelta;
	private bool oldReverce = true;
	private Camera lookCamera;
	private Transform lookObject;
	/// <summary>
	/// Extra z offset held until the game starts, then shrunk to zero over that many unscaled
	/// seconds.
	/// </summary>
	private float deltaBeforeStart = 4f;
	private CameraClearFlags defClearFlags;
	private GameObject dummy;
	/// <summary>
	/// Returns the sub-camera's Camera, not whatever Camera.main returns.
	/// </summary>
	public Camera main
	{
		get
		{
			return this.lookCamera;
		}
	}
	public static Camera2D obj
	{
		get
		{
			return Camera2D.getCamera();
		}
	}
	private void Awake()
	{
		Camera2D.iAm = this;
		this.defToForward = this.toForward;
		this.zer = new Vector3(0f, 270f, 0f);
		this.zerroRot = base.transform.rotation;
		this.defMoveSpeed = this.moveSpeed;
		this.defLookAtSpeed = this.lookAtSpeed;
		base.transform.parent = null;
		this.player = Player.getPlayer();
		if (this.target == null)
		{
			this.target = this.player.transform;
		}
		this.oldReverce = Player.obj.reverce;
		this.lookCamera = this.subCamera.camera;
		this.grayscale = this.subCamera.GetComponent<GrayscaleEffect>();
		this.curDistance = this.distance;
		this.defUpperTo = this.upperTo;
		this.setCameraPosition();
		if (this.subCamera != null)
		{
			this.subCamera.collider.enabled = true;
		}
		// Recorded so that switchCameraDpepth(true) can restore the scene camera's original clear
		// flags.
		this.defClearFlags = Camera.main.clearFlags;
		if (this.underwater)
		{
			this.insideWater();
		}
	}
	public void switchCameraDpepth(bool toDepth)
	{
		if (!toDepth)
		{
			Camera.main.clearFlags = CameraClearFlags.SolidColor;
		}
		else
		{
			Camera.main.clearFlags = this.defClearFlags;
		}
	}
	public Camera getLookCamera()
	{
		return this.lookCamera;
	}
	public GrayscaleEffect getGrayscaleEffect()
	{
		return this.grayscale;
	}
	public void insideWater()
	{
		this.underwater = true;
		// Water effects apply only at quality 3; at lower levels only the underwater flag changes.
		if (this.waterPlane != null && GlobalVariables.quality == 3)
		{
			Material material = this.waterPlane.renderer.material;
			material.SetFloat("_BumpAmt", 40f);
			if (this.waterBubbles != null)
			{
				this.waterBubbles.Play();
			}
			this.waterPlane.gameObject.SetActive(true);
		}
	}
	public void seLookPoint(Transform _lookPoint)
	{
		this.lookPoint = _lookPoint;
	}
	public void outsideWater()
	{
		this.underwater = false;
		if (this.waterPlane != null && GlobalVariables.quality == 3)
		{
			Material material = this.waterPlane.renderer.material;
			material.SetFloat("_BumpAmt", 0f);
			if (this.overWaterBubbles != null)
			{
				this.overWaterBubbles.Play();
			}
			this.waterPlane.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// These static helpers forward to iAm; only shakeCamStatic checks iAm for null first.
	/// </summary>
	public static void startShakeStatic(float _shakeAmount = 0.08f)
	{
		Camera2D.iAm.startShake(_shakeAmount);
	}
	public static void stopShakeStatic()
	{
		Camera2D.iAm.stopShake();
	}
	public static void shakeCamStatic(float _shake = 0.2f, float _shakeAmount = 0.08f)
	{
		if (Camera2D.iAm != null)
		{
			Camera2D.iAm.shakeCam(_shake, _shakeAmount);
		}
	}
	/// <summary>
	/// A permanent shake lasts until stopShake; at quality 0 or 1 both calls are ignored.
	/// </summary>
	public void startShake(float _shakeAmount = 0.08f)
	{
		if (GlobalVariables.quality > 1)
		{
			this.shakeAmount = _shakeAmount;
			this.permanentShake = true;
		}
	}
	public void setConstraint(Vector3 _constraint)
	{
		this.constraint = _constraint;
	}
	public void resetConstraint()
	{
		this.constraint = Vector3.zero;
	}
	public void setToForward(int _toForward)
	{
		this.toForward = _toForward;
	}
	public void resetToForward()
	{
		this.toForward = this.defToForward;
	}
	public void setLookAtSpeed(int newLookAtSpeed)
	{
		this.lookAtSpeed = newLookAtSpeed;
	}
	public void reserLookAtSpeed()
	{
		this.lookAtSpeed = this.defLookAtSpeed;
	}
	public void disableUpperTo()
	{
		this.upperTo = this.defUpperTo;
	}
	public void stopShake()
	{
		if (GlobalVariables.quality > 1)
		{
			this.permanentShake = false;
		}
	}
	/// <summary>
	/// One-off shake. _shake counts down in unscaled seconds, so 0.2 shakes for about 0.2 s, and
	/// each frame offsets the sub-camera by up to _shakeAmount.
	/// </summary>
	public void shakeCam(float _shake = 0.2f, float _shakeAmount = 0.08f)
	{
		if (GlobalVariables.quality > 1)
		{
			this.shake = _shake;
			this.shakeAmount = _shakeAmount;
		}
	}
	public void setNewMoveSpeed(float _newSpeed)
	{
		this.moveSpeed = _newSpeed;
	}
	public void resetSpeed()
	{
		base.StartCoroutine("returnSpeed");
	}
	/// <summary>
	/// Ramps moveSpeed linearly from its current value back to the default over returnSpeedTime.
	/// For example, going from 10 to a default of 3 over 1 s gives 6.5 at 0.5 s, and the final
	/// assignment lands exactly on the default.
	/// </summary>
	private IEnumerator returnSpeed()
	{
		float startTime = Time.time;
		float fromSpeed = this.moveSpeed;
		if (Camera2D.iAm == null)
		{
			Camera2D.iAm = this;
		}
		while (Time.time - startTime < this.returnSpeedTime)
		{
			this.moveSpeed = fromSpeed + (this.defMoveSpeed - fromSpeed) * ((Time.time - startTime) / this.returnSpeedTime);
			yield return new WaitForEndOfFrame();
		}
		this.moveSpeed = this.defMoveSpeed;
		yield break;
	}
	public void disableLookAt()
	{
		this.isLook = false;
		this.lookObject = null;
	}
	/// <summary>
	/// A null argument keeps any earlier lookObject; if there is none, rotation turns toward the
	/// target.
	/// </summary>
	public void enableLookAt(Transform _lookObj = null)
	{
		if (_lookObj != null)
		{
			this.lookObject = _lookObj;
		}
		this.isLook = true;
	}
	/// <summary>
	/// -999 is a sentinel meaning keep the current upperTo.
	/// </summary>
	public void setCurDistance(int _newDistance, int _newUpperTo = -999)
	{
		this.curDistance = _newDistance;
		if (_newUpperTo != -999)
		{
			this.upperTo = _newUpperTo;
		}
	}
	public void moveForward()
	{
		this.useForrwardDelta = true;
	}
	private void setCameraPosition()
	{
		// A look point overrides following: the rig eases to its pose and the sub-camera eases
		// back to its local origin. The early return skips all offsets and the shake.
		if (this.lookPoint != null)
		{
			base.transform.position = Vector3.Lerp(base.transform.position, this.lookPoint.position, Time.unscaledDeltaTime * 3f);
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, this.lookPoint.rotation, Time.unscaledDeltaTime * 3.3f);
			this.subCamera.localPosition = Vector3.Lerp(this.subCamera.localPosition, Vector3.zero, Time.unscaledDeltaTime * 3.3f);
			this.subCamera.localRotation = Quaternion.Slerp(this.subCamera.localRotation, Quaternion.Euler(Vector3.zero), Time.unscaledDeltaTime * 3.3f);
			return;
		}
		// Desired position: a target at (0, 1, 20) with curDistance 7 and upperTo 2 gives (7, 3,
		// 20) before the later offsets.
		this.buferVector = this.target.position;
		this.buferVector.x = this.target.position.x + this.curDistance;
		this.buferVector.y += this.upperTo;
		if (this.useForrwardDelta)
		{
			this.buferVector.z += this.toForward;
		}
		// Rotation is left alone while inLerp, because lerpLookAt turns the rig itself then. When
		// there is no look target, it eases back to the rotation captured in Awake.
		if (this.isLook)
		{
			if (!this.inLerp)
			{
				if (this.lookObject != null)
				{
					base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(this.lookObject.transform.position - base.transform.position), Time.unscaledDeltaTime * this.lookAtSpeed);
				}
				else
				{
					base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(this.target.transform.position - base.transform.position), Time.unscaledDeltaTime * this.lookAtSpeed);
					this.lookObject = null;
				}
			}
		}
		else if (!this.inLerp)
		{
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, this.zerroRot, Time.unscaledDeltaTime * this.lookAtSpeed);
			this.lookObject = null;
		}
		// Look-ahead: after start, rigidbody targets get a z offset on the side the player faces,
		// growing 1.3 units per second up to 3. A direction flip resets it to 0, so it builds up
		// again on the new side.
		if (this.target.rigidbody != null && Interface.obj.started)
		{
			if (Player.obj.reverce != this.oldReverce)
			{
				this.forwordDelta = 0f;
			}
			if (this.forwordDelta < this.defForwordDelta)
			{
				this.forwordDelta += Time.unscaledDeltaTime * 1.3f;
			}
			else if (this.forwordDelta > this.defForwordDelta)
			{
				this.forwordDelta = this.defForwordDelta;
			}
			if (Player.obj.reverce)
			{
				this.buferVector.z -= this.forwordDelta;
			}
			else
			{
				this.buferVector.z += this.forwordDelta;
			}
			this.oldReverce = Player.obj.reverce;
		}
		if (Interface.obj.started && this.deltaBeforeStart > 0f)
		{
			this.deltaBeforeStart -= Time.unscaledDeltaTime;
			if (this.deltaBeforeStart < 0f)
			{
				this.deltaBeforeStart = 0f;
			}
		}
		// Before start, the remaining deltaBeforeStart (4 at first) is added toward the side the
		// player faces.
		if (this.deltaBeforeStart > 0f)
		{
			if (Player.obj.reverce)
			{
				this.buferVector.z -= this.deltaBeforeStart;
			}
			else
			{
				this.buferVector.z += this.deltaBeforeStart;
			}
		}
		// Each non-zero constraint component pins that axis, so an axis cannot be pinned to
		// exactly 0. Constraints apply only while the target is tagged Player.
		if (this.constraint.magnitude != 0f && this.target.tag == "Player")
		{
			if (this.constraint.x != 0f)
			{
				this.buferVector.x = this.constraint.x;
			}
			if (this.constraint.y != 0f)
			{
				this.buferVector.y = this.constraint.y;
			}
			if (this.constraint.z != 0f)
			{
				this.buferVector.z = this.constraint.z;
			}
		}
		this.buferVector.x += this.plusToDistance;
		if (UberMind.instance.isIpad)
		{
			this.buferVector.x += 3f;
		}
		Vector3 position = Vector3.zero;
		// Before start, a player target is placed directly; otherwise x and y ease at moveSpeed
		// and z at 1.5 per second.
		if (this.target.tag == "Player" && !Interface.obj.started)
		{
			position = this.buferVector;
		}
		else
		{
			position = new Vector3(Mathf.Lerp(base.transform.position.x, this.buferVector.x, Time.unscaledDeltaTime * this.moveSpeed), Mathf.Lerp(base.transform.position.y, this.buferVector.y, Time.unscaledDeltaTime * this.moveSpeed), Mathf.Lerp(base.transform.position.z, this.buferVector.z, Time.unscaledDeltaTime * 1.5f));
		}
		base.transform.position = position;
		if (this.subCamera != null)
		{
			// The rig's remaining lag shifts the sub-camera. Depth lag goes to local x, clamped to
			// ±5 (8 becomes 5). Height lag is forced non-positive, so the view only drops. Each
			// part eases at 1.3 per second, and each frame's step is capped at 0.06.
			float depthLag = this.buferVector.z - base.transform.position.z;
			float heightLag = this.buferVector.y - base.transform.position.y;
			if (heightLag > 0f)
			{
				heightLag *= -1f;
			}
			Vector3 localPosition = this.subCamera.localPosition;
			if (Mathf.Abs(depthLag) > 5f)
			{
				depthLag = ((depthLag <= 0f) ? -5f : 5f);
			}
			localPosition.x = Mathf.Lerp(localPosition.x, depthLag, Time.unscaledDeltaTime * 1.3f);
			localPosition.y = Mathf.Lerp(localPosition.y, heightLag, Time.unscaledDeltaTime * 1.3f);
			this.subCamera.localPosition = Vector3.MoveTowards(this.subCamera.localPosition, localPosition, 0.06f);
		}
		// Shake adds a random offset of radius shakeAmount each frame. The else resets the
		// countdown to zero once it has run out and no permanent shake is on.
		if (this.shake > 0f || this.permanentShake)
		{
			this.subCamera.localPosition += UnityEngine.Random.insideUnitSphere * this.shakeAmount;
			this.shake -= Time.unscaledDeltaTime * this.decreaseFactor;
		}
		else
		{
			this.shake = 0f;
		}
	}
	/// <summary>
	/// Over one second, turns the rig toward the target from a point curDistance back along x. That
	/// point's z is kept from falling behind the rig on the side the player faces, and inLerp stops
	/// setCameraPosition from fighting this rotation.
	/// </summary>
	private IEnumerator lerpLookAt()
	{
		this.inLerp = true;
		this.lookPos = base.transform.position;
		this.lookPos.x -= this.curDistance;
		float startTime = Time.time;
		while (Time.time - startTime <= 1f)
		{
			if (!this.player.reverce)
			{
				if (this.lookPos.z < base.transform.position.z)
				{
					this.lookPos.z = base.transform.position.z;
				}
			}
			else if (this.lookPos.z > base.transform.position.z)
			{
				this.lookPos.z = base.transform.position.z;
			}
			this.lookPos = Vector3.Lerp(this.lookPos, this.target.transform.position, (Time.time - startTime) / 1f);
			base.transform.LookAt(this.lookPos);
			yield return new WaitForEndOfFrame();
		}
		this.inLerp = false;
		yield break;
	}
	private void Update()
	{
		// Once the player dies, a new empty object at the player's pose becomes the target, so the
		// camera holds at that spot; the dummy check makes this happen only once.
		if (Player.obj.isDie && this.dummy == null)
		{
			this.dummy = new GameObject();
			this.dummy.transform.position = Player.obj.transform.position;
			this.dummy.transform.rotation = Player.obj.transform.rotation;
			this.target = this.dummy.transform;
		}
		if (this.isActive)
		{
			this.setCameraPosition();
		}
	}
	public static Camera2D getCamera()
	{
		// Found lazily via the MainCamera tag, on that object or its parent, because the tagged
		// object may be the sub-camera; the result is cached in me afterwards.
		if (Camera2D.me == null)
		{
			GameObject camObj = GameObject.FindGameObjectWithTag("MainCamera");
			Camera2D.me = camObj.GetComponent<Camera2D>();
			if (Camera2D.me == null && camObj.transform.parent != null)
			{
				Camera2D.me = camObj.transform.parent.GetComponent<Camera2D>();
			}
		}
		return Camera2D.me;
	}
}
