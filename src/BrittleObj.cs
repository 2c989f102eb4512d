/*
 * Breaks this rigidbody into its child pieces on a hard impact, on touching a Trap-tagged collider
 * or trigger, or on a sudden loss of kinetic energy between physics steps. FixedUpdate stores the
 * previous step's energy and velocity, so brokeMe can give the pieces the motion from before the
 * impact. The done flag makes sure breaking happens only once.
 */
using UnityEngine;

public class BrittleObj : MonoBehaviour {
	public SoundObject soundObj;
	public float hardness = 1;
	public float pieceMass = 1;
	private float energy;
	private Vector3 lastVelocity;
	private bool done;
	
	void Start () {
		lastVelocity = Vector3.zero;
	}

	void OnCollisionEnter (Collision coll){
		// Impact test: a body of mass 2 hitting at relative speed 20 gives 0.5*2*400 = 400, and
		// 400/20 = 20, so it breaks only when hardness is below 0.2.
		if (coll.rigidbody != null && !done && RelativeKineticEnergy(coll.rigidbody, coll.relativeVelocity)/20 > hardness*100) {
			brokeMe(coll.relativeVelocity * coll.rigidbody.mass/rigidbody.mass, coll.transform);
		}
		
		if (coll.transform.tag == "Trap" && !done) {
			brokeMe(lastVelocity);
		}
		
	}
	void OnTriggerEnter (Collider other){
		if (other.tag == "Trap" && !done) {
			brokeMe(lastVelocity);
		}
	}
		
	void FixedUpdate(){
		if(!done){
			float curEnergy = KineticEnergy(rigidbody); 
			float energyChange = curEnergy - energy;
			// A drop of more than hardness*100 within one step breaks the object; with hardness 1,
			// energy falling from 500 to 350 does.
			if (energyChange < -hardness*100) {
				brokeMe(lastVelocity);
			}
			energy = curEnergy;
			lastVelocity = rigidbody.velocity;
		}
	}

	void brokeMe(Vector3 velocity, Transform destructor = null){
		done = true;
		
		if (soundObj != null) {
			soundObj.SendMessage("playAudio");
		}

		Transform current;
		Transform[] objs = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i ++) {
			current = transform.GetChild(i);
			objs[i] = current;
			if(!current.gameObject.isStatic){
				if(current.collider != null)
				{
					Rigidbody rb = current.gameObject.AddComponent<Rigidbody>();
					rb.interpolation = RigidbodyInterpolation.Interpolate;
					rb.mass = pieceMass;
					rb.velocity = velocity;
					current.collider.enabled = true;
				}else{
					ParticleSystem part = current.GetComponent<ParticleSystem>();
					if(part != null)
						part.Play();
				}
			}
		}
		// Children are unparented in a second pass, because detaching them inside the first loop
		// would shift the GetChild indices and childCount.
		for (int i = 0; i < objs.Length; i++) {
			objs[i].parent = null;
		}
		
		if(destructor !=null && destructor.tag == "Player"){
			Player player = destructor.GetComponent<Player>();
			player.resetAuras();
		}

		Destroy(this.gameObject);
	}

	float KineticEnergy(Rigidbody rb) {
		return 0.5f * rb.mass * Mathf.Pow(rb.velocity.magnitude, 2);
	}

	float RelativeKineticEnergy(Rigidbody rb, Vector3 relVelocity) {
		return 0.5f * rb.mass * Mathf.Pow(relVelocity.magnitude, 2);
	}
}
