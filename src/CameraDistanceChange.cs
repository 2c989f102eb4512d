/*
 * Trigger zone that takes over the shared camera when the player enters. It records itself as
 * curControl and applies its distance, height, forward offset, speed, look target, alternate
 * target point and axis constraint, then hides the objects in disableObjs. Leaving the zone, or
 * the enableTime timer firing, undoes this through disableMe. Zones with moveOnPath entries only
 * stop camera tracking until exit. Ground-trap zones ignore entry while the player's shield is the
 * ground-trap type, and enter from OnTriggerStay once that changes.
 */
using System.Collections;
using UnityEngine;
public class CameraDistanceChange : MonoBehaviour
{
	public int newDistance = 15;
	/// <summary>
	/// -999 here means leave the camera's current value.
	/// </summary>
	public int newUpperTo = -999;
	public int newForwardTo = -999;
	public int newSize;
	public int lookAtSpeed;
	public Transform cameraPoint;
	public float cameraSpeed;
	public bool lookAt;
	public Transform lookObject;
	public float enableTime;
	/// <summary>
	/// Multiplied component by component with the zone's or cameraPoint's position: (0, 0, 1) with
	/// a position of (5, 2, 40) pins the camera's z at 40.
	/// </summary>
	public Vector3 constraintAxis = Vector3.zero;
	public GameObject[] disableObjs;
	public Transform[] moveOnPath;
	public float velocityUpdate = 1f;
	public bool isGroundTrap;
	private Camera2D cam;
	private Transform playerTransform;
	private bool isDisabled;
	private bool inTrigger;
	private float t;
	private bool inMoveOnPath;
	private int defDistance = 7;
	private bool done;
	private bool checkShield;
	private void Start()
	{
	}
	private IEnumerator timer()
	{
		yield return new WaitForSeconds(this.enableTime);
		this.disableMe(false);
		yield break;
	}
	/// <summary>
	/// A path zone turns tracking back on; otherwise restores only if this zone still controls the
	/// camera, so a later zone's settings are kept.
	/// </summary>
	private void disableMe(bool _dis = false)
	{
		if (this.cam == null)
		{
			return;
		}
		if (this.inMoveOnPath)
		{
			this.inMoveOnPath = false;
			this.inTrigger = false;
			this.cam.isActive = true;
			return;
		}
		if (this.cam.curControl != base.transform)
		{
			return;
		}
		// A true value would make OnTriggerEnter ignore later entries; the calls shown all pass
		// false.
		this.isDisabled = _dis;
		this.inTrigger = false;
		if (this.cameraPoint != null)
		{
			this.cam.target = this.playerTransform;
		}
		if (this.constraintAxis.magnitude != 0f)
		{
			this.cam.resetConstraint();
		}
		this.cam.disableLookAt();
		// defDistance is the camera's default, recorded on entry; resetSpeed ramps the speed back
		// rather than jumping to it.
		this.cam.setCurDistance(this.defDistance, -999);
		this.cam.resetSpeed();
		this.cam.disableUpperTo();
		this.cam.resetToForward();
		this.cam.reserLookAtSpeed();
		if (this.disableObjs.Length > 0)
		{
			GameObject[] objs = this.disableObjs;
			for (int i = 0; i < objs.Length; i++)
			{
				GameObject obj = objs[i];
				obj.SetActive(true);
			}
		}
	}
	private void OnTriggerStay(Collider other)
	{
		// Runs the entry logic once the shield that was in place at entry is no longer the
		// ground-trap type.
		if (this.checkShield && !this.done && other.tag == "Player" && !this.inTrigger && Player.obj.shield.type != ShieldType.GroundTraps)
		{
			this.done = true;
			this.checkShield = false;
			this.OnTriggerEnter(other);
		}
	}
	private void OnTriggerEnter(Collider other)
	{
		if (this.isDisabled)
		{
			return;
		}
		if (other.tag != "Player")
		{
			return;
		}
		if (this.isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps)
		{
			this.checkShield = true;
			return;
		}
		this.done = true;
		// The path branch turns off camera tracking and sets no curControl; disableMe only turns
		// tracking back on for it.
		if (this.moveOnPath.Length > 0)
		{
			this.inTrigger = true;
			this.cam = Camera2D.obj;
			this.cam.isActive = false;
			this.t = 0f;
			this.inMoveOnPath = true;
		}
		else
		{
			this.inTrigger = true;
			this.cam = Camera2D.obj;
			if (this.cam == null)
			{
				return;
			}
			// Kept so that disableMe can hand the camera back to the player after cameraPoint
			// replaced the target.
			this.playerTransform = this.cam.target;
			if (this.cameraPoint != null)
			{
				this.cam.target = this.cameraPoint;
			}
			if (this.lookAt)
			{
				this.cam.enableLookAt(this.lookObject);
			}
			else
			{
				this.cam.disableLookAt();
			}
			// A later zone entering overwrites this, so this zone's exit then leaves the camera
			// alone.
			this.cam.curControl = base.transform;
			this.defDistance = this.cam.distance;
			if (this.cameraSpeed > 0f)
			{
				this.cam.setNewMoveSpeed(this.cameraSpeed);
			}
			else
			{
				this.cam.resetSpeed();
			}
			this.cam.setCurDistance(this.newDistance, this.newUpperTo);
			if (this.newForwardTo != -999)
			{
				this.cam.setToForward(this.newForwardTo);
			}
			if (this.lookAtSpeed > 0)
			{
				this.cam.setLookAtSpeed(this.lookAtSpeed);
			}
			if (this.cameraPoint != null)
			{
				this.cam.setConstraint(Vector3.Scale(this.constraintAxis, this.cameraPoint.position));
			}
			else
			{
				this.cam.setConstraint(Vector3.Scale(this.constraintAxis, base.transform.position));
			}
			if (this.disableObjs.Length > 0)
			{
				GameObject[] objs = this.disableObjs;
				for (int i = 0; i < objs.Length; i++)
				{
					GameObject obj = objs[i];
					obj.SetActive(false);
				}
			}
			if (this.enableTime > 0f)
			{
				base.StartCoroutine("timer");
			}
		}
	}
	private void Update()
	{
		// Height offset follows vertical speed: velocity 6 with velocityUpdate 2 gives upperTo 3.
		// A value of 1 turns this off; it runs only while the player is inside and this zone controls
		// the camera.
		if (this.inTrigger && this.cam != null && this.cam.curControl == base.transform && this.velocityUpdate != 1f && this.cam.target.rigidbody != null)
		{
			// The int cast truncates toward zero: a velocity of -7 with velocityUpdate 2 gives -3.
			this.cam.setCurDistance(this.newDistance, (int)(this.cam.target.rigidbody.velocity.y / this.velocityUpdate));
		}
	}
	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			this.checkShield = false;
			this.disableMe(false);
		}
	}
}
