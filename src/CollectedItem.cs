/*
 * A pickup that flies to a Player-tagged collider entering its trigger, shrinking over half a
 * second, then deactivates itself. Awake registers it with a CollectedItemInfo parent when there
 * is one and starts an idle motion on its parent through either an Animator or a RotateObject.
 * Subclasses hook in through collected, called as the flight begins, and disableMe, called at its
 * end.
 */
using UnityEngine;
using System.Collections;

public class CollectedItem : MonoBehaviour {

	public ParticleSystem particles;
	public Transform glow;

	private Transform target;
	protected Callback callback;
	protected Animator anim;
	protected RotateObject rot;

	private bool done;

	private float startTime = -100;

	private float defSpeed = 1; 
	private float defRadius; 
	private SphereCollider col; 

	void Awake(){
		col = transform.GetComponent<SphereCollider>();
		if (col != null){
			defRadius = col.radius;
		}

		// getCollectedParent's result must carry a CollectedItemInfo, since setItem is called on
		// it without a check.
		Transform _parent = CollectedItemInfo.getCollectedParent(transform);
		if (_parent != null){
			CollectedItemInfo ct = _parent.GetComponent<CollectedItemInfo>();
			ct.setItem(this);
		}

		if (transform.parent != null) {
			anim = transform.parent.GetComponent<Animator>();
			if (anim != null){
				// A random start point and speed keep neighbouring items out of step; without an
				// Animator, the parent must hold a RotateObject.
				float offset = Random.Range(0,1.1f);
				anim.speed = Random.Range(0.8f,1.1f);
				anim.Play("Item", 0, offset);
			}else{
				rot = transform.parent.GetComponent<RotateObject> ();
				rot.duration = Random.Range(0.8f,1.3f);
				rot.TurnOn(null, false);
			}
		}
	}

	public void setCallback (Callback _callback){
		callback = _callback;
	}

	public void boostColliderRadius (){
		if (col != null){
			// A radius of 0.5 becomes 3 until resetColliderRadius restores the value read in
			// Awake.
			col.radius = defRadius * 6;
		}
	}

	public void resetColliderRadius (){
		if (col != null){
			col.radius = defRadius;
		}
	}

	void OnTriggerEnter (Collider other ){
		if (other.tag == "Player") {
			collectMe(other.transform);
		}
	}

	private void collectMe (Transform _target){
		// done is set on the coroutine's first step, which runs inside StartCoroutine, so any
		// later trigger entry returns here.
		if (done)
			return;

		target = _target;
		StartCoroutine ("flyToTarget");
	}
	
	IEnumerator flyToTarget () {
		done = true;

		if (particles != null) {
			particles.Play();
		}

		collected ();

		float startTime = Time.time;
		float duration = 0.5f;
		Vector3 pos = transform.position;
		Vector3 toScale = new Vector3(0.1f,0.1f,0.1f);
		Vector3 upperTo = new Vector3 (0,1f,0);

		while (Time.time < startTime + duration) {
			float delta = (Time.time - startTime) / duration;

			transform.position = Vector3.Lerp (transform.position, target.position + upperTo, delta);
			transform.localScale = Vector3.Lerp (new Vector3(1,1,1), toScale, delta);

			if (glow != null){
				glow.localScale = Vector3.Lerp (new Vector3(1,1,1), Vector3.zero, delta);
			}

			yield return new WaitForEndOfFrame();
		}

		transform.localScale = toScale;

		if (particles != null) {
			// Detaching the particles keeps them playing after disableMe deactivates this object.
			particles.transform.parent = null;
		}

		if (glow != null){
			glow.gameObject.SetActive(false);
		}

		disableMe ();
	}

	virtual public void disableMe (){
		gameObject.SetActive (false);
	}

	virtual public void collected (){
	}
}
