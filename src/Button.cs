/*
 * A button that a Player or Enemy presses by trigger or collision, or that other code presses
 * through TurnOn or clickIfCan. A press slides the button from 'from' to 'to' with the Ani
 * tweener. On arrival, callBack sends turnOn or turnOff to each registered control object, with
 * the choice inverted when reverce is set. A press can also stop the player and aim Camera2D at
 * showPoint until playPlayerAfterDelay restores both. Unclicking, after autoUnclick seconds or
 * when the presser's collision ends, slides the button back and sends the opposite message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Button : ObjActivator {
	public Transform from; 
	public Transform to;
	public ParticleSystem particles;
	public QualityObjects qualityParticles;
	public float btnSpeed = 1f;
	public float showSpeed = 5;
	public bool stopTimeOnce = true;
	public bool enableLookAt = true;
	protected Ani anim;
	private bool clicked;
	public float autoUnclick;
	public bool unclickPlayerOut;
	public Transform showPoint; //point for cameraStop
	public bool reverce;
	public float playerStopTimeCamera;
	public float playerStopTime;
	public ButtonCallback triggerForCheckpoint;
	public bool isGroundTrap;
	private List<Transform> controlObj;
	private Camera2D cam;
	private bool playerStop;
	private bool fromCheckPnt;

	private void Awake(){
		controlObj = new List<Transform>();
	}

	private void OnTriggerEnter(Collider other){
		if(other.transform.tag == "Player" || other.transform.tag == "Enemy"){
			// A player whose shield type is GroundTraps does not press ground-trap buttons.
			if(isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps){
				return;
			}
			clickIfCan(false);
		}
	}

	/// <summary>
	/// fromCheckPnt is never cleared, so after one checkpoint press no later press stops the player
	/// or moves the camera.
	/// </summary>
	public void clickIfCan(bool fromCheckPoint = false){
		if(fromCheckPoint){
			fromCheckPnt = true;
		}
		if(!clicked){
			buttonClick();
		}
	}

	void OnCollisionEnter(Collision col){
		if(col.transform.tag == "Player" || col.transform.tag == "Enemy"){
			if(isGroundTrap && col.transform.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps){
				return;
			}
			clickIfCan(false);
		}
	}

	void OnCollisionExit(Collision col){
		if(col.transform.tag == "Player" || col.transform.tag == "Enemy"){
			if(clicked && unclickPlayerOut){
				buttonUnclick();
			}
		}
	}

	/// <summary>
	/// The last caller's _playerStop value applies to the whole button, not just to the object
	/// being added.
	/// </summary>
	public void setControlObj (Transform _obj, bool _playerStop = false){
		playerStop = _playerStop;
		if(controlObj == null){
			controlObj = new List<Transform>();
		}
		
		controlObj.Add(_obj);
	}

	private void autoUnclickProcess(){
		if(autoUnclick > 0)
			StartCoroutine("autoUnclickDelay");
	}

	IEnumerator autoUnclickDelay(){
		yield return new WaitForSeconds(autoUnclick);
		if(clicked)
			buttonUnclick();
	}

	void Start () {	
		transform.position = from.position;
		anim = Ani.getAnimator();
	}
	
	public void buttonClick(){
		if(fromCheckPnt == false){
			if(playerStop || playerStopTime > 0){
				if(playerStopTime>0)
					StartCoroutine("playPlayerAfterDelay");
				Player player = Player.getPlayer();
				player.stop();
				if(showPoint != null && enableLookAt){
					cam = Camera2D.obj;
					cam.target = showPoint;
					cam.setCurDistance(1,0);
				}
			}
		}
		clicked = true;
		if(triggerForCheckpoint != null){
			CheckpointInstantController.obj.addObjToActivate(triggerForCheckpoint.transform.GetSiblingIndex());
		}
		// With btnSpeed 0 or less, the button does not move and callBack runs at once.
		if(btnSpeed > 0)
			Ani.getAnimator().move(transform, to.position, btnSpeed, Ani.Easing.QuadEaseInOut, string.Empty, callBack);
		else
			callBack(transform);
		autoUnclickProcess();
		
		// Both particle references are cleared after use, so these effects run only on the first
		// press.
		if(particles != null){
			particles.Play();
			particles = null;
		}
		if(qualityParticles != null){
			qualityParticles.runParticles();
			qualityParticles = null;
		}

	}
		
	IEnumerator playPlayerAfterDelay(){
		Player player = Player.getPlayer();
		yield return new WaitForSeconds(playerStopTimeCamera);
		cam = Camera2D.obj;
		cam.disableLookAt();
		cam.resetSpeed();
		cam.setCurDistance(cam.distance,-999);
		cam.disableUpperTo();
		cam.target = player.transform;
		yield return new WaitForSeconds(playerStopTime);
		// With stopTimeOnce set, later presses skip the timed stop unless playerStop was set
		// through setControlObj.
		if(stopTimeOnce){
			playerStopTime = 0;
		}
		player.go();
	}
	
	public void buttonUnclick(){
		anim.move(transform, from.position, btnSpeed, Ani.Easing.QuadEaseInOut, string.Empty, callBack);
		clicked = false;
	}
	
	public override void TurnOn(Collider _other = null, bool fromCheckpoint = false){
		clickIfCan(fromCheckpoint);
	}
	
	private void callBack(Transform _obj){
		if(controlObj != null){
			foreach(Transform scObj in controlObj){
				// Operator precedence makes this (clicked && !reverce) || (reverce && !clicked),
				// so turnOn is sent when clicked differs from reverce; for example, unclicked and
				// reversed sends turnOn.
				if(clicked && !reverce || reverce && !clicked){
					scObj.SendMessage("turnOn");	
				}else{
					scObj.SendMessage("turnOff");				
				}
			}
		}
	}
}
