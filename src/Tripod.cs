/*
 * Moves a physics-driven head that drifts around an idle point and sweeps its gaze over search
 * points, then aims at a victim and fires a ray. Start launches two endless coroutines: moveTripod
 * moves the head's rigidbody and tripodPatrol rotates it. killHim stops only the patrol and runs
 * lookAtHim, which turns the head to the victim while tinting beam, glass and light red. It then
 * sets target so FixedUpdate keeps tracking the victim, and briefly enables the death ray's
 * collider.
 */
using UnityEngine;
using System.Collections;
using RootMotion;
using RootMotion.FinalIK;

public class Tripod : MonoBehaviour {
	public Transform head,idlePoint,idleLook;
	public Transform[] searchPoints;
	public MeshRenderer lightBeam;
	public Light light;
	public MeshRenderer lightGlass;
	public ParticleSystem deathRay;
	public SoundObject robotIdle,deathRaySound;

	
	public float pointPatrolTime=2;
	public float moveSpeedDuration=3;
	
	
	public bool randomSearch;
	private int lookIndex=0;
	/// <summary>
	/// True while ordered patrol walks the search points backwards.
	/// </summary>
	private bool reverce;
	
	int randomPoint=-999;
	
	private Transform target;



	void Start () {
		StartCoroutine("moveTripod");
		StartCoroutine("tripodPatrol");
	}


	public void killHim(Collider _victim)
	{
		// Stopping by name works because tripodPatrol was started by name; moveTripod keeps
		// drifting the head.
		StopCoroutine("tripodPatrol");
		StartCoroutine("lookAtHim",_victim.transform);
	}


	void FixedUpdate()
	{
		if(target!=null)
		{
			Quaternion look=Quaternion.LookRotation(target.position-head.transform.position,Vector3.up);
			// Applied every physics step, so the head keeps facing the target once lookAtHim has
			// set it.
			head.rigidbody.MoveRotation(look);
		}
	}



	IEnumerator lookAtHim(Transform _target)
	{
		Debug.Log("CourutineStart");
		float starTime=Time.time;
		float dur=0.1f;

		while(Time.time<starTime+dur)
		{
			lerpColor(lightBeam,"_Color");
			lerpColor(lightGlass,"_TintColor");

			light.color=Color.Lerp(light.color,Color.red,Time.deltaTime*4);
		

			Quaternion newRot=Quaternion.LookRotation(_target.position-head.transform.position,Vector3.up);
			// With dur 0.1, delta is 0.5 at 0.05 s; each step slerps from the current rotation, so
			// the turn closes faster than linear.
			float delta=(Time.time-starTime)/dur;

			head.rigidbody.MoveRotation(Quaternion.Slerp(head.rigidbody.rotation,newRot,delta));

			yield return new WaitForFixedUpdate();
		}
		target=_target;
		// Each kill divides drag again, so a second kill leaves a ninth of the original.
		head.rigidbody.drag/=3;

		deathRay.Play();
		if(deathRaySound!=null)
			deathRaySound.SendMessage("playAudio");
		// The collider is enabled only during the second half second of the ray.
		yield return new WaitForSeconds(0.5f);
		deathRay.collider.enabled=true;
		yield return new WaitForSeconds(0.5f);
		if(deathRaySound!=null)
		{
			deathRaySound.SendMessage("stopAudio");
		}
		deathRay.collider.enabled=false;
	}

	void  lerpColor(MeshRenderer rend,string property)
	{
		Color color=rend.material.GetColor(property);
		Color red=Color.red;
		// Keeps the existing alpha so only the hue eases toward red.
		red.a=color.a;
		color=Color.Lerp(color,red,Time.deltaTime*4);
		
		rend.material.SetColor(property,color);

	}
	


	
	IEnumerator moveTripod()
	{
		while(true)
		{
			
			// Each two-second leg starts from the head's current position and ends up to 0.2 units
			// off idlePoint.
			Vector3 idlePointDelta=idlePoint.position+Random.insideUnitSphere*0.2f;
			Vector3 pos=head.position;
			float startTime=Time.time;
			float duration=2;
			while(Time.time<=startTime+duration)
			{
				// The eased fraction, called with start 0, change 1 and duration, is the lerp
				// factor for this leg.
				float delta = Ani.QuadEaseInOut(Time.time-startTime,0,1,duration);
				head.rigidbody.MovePosition(Vector3.Lerp(pos,idlePointDelta,delta));
				yield return new WaitForFixedUpdate();
			}
			

		}
	}
	
	
	IEnumerator tripodPatrol()
	{
		if(robotIdle!=null)
			robotIdle.SendMessage("playAudio");
		while(true)
		{
			randomPoint=Random.Range(0,searchPoints.Length);
			if(randomSearch)
			{
				// Draws again until the point differs from the last one, when there is another one.
				while(lookIndex==randomPoint && searchPoints.Length>1)
				{
					randomPoint=Random.Range(0,searchPoints.Length);
				}
				lookIndex=randomPoint;
			}
			Transform lookPos=searchPoints[lookIndex];
			// The start rotation is captured once so the slerp runs from a fixed origin.
			Quaternion rot=head.rotation;
			Quaternion newRot=Quaternion.LookRotation(lookPos.position-head.transform.position,Vector3.up);
			
			float startTime=Time.time;
			float duration=moveSpeedDuration;
			while(Time.time<=startTime+duration)
			{
				
				float delta = Ani.QuadEaseInOut(Time.time-startTime,0,1,duration);
				head.rigidbody.MoveRotation(Quaternion.Slerp(rot,newRot,delta));
				yield return new WaitForFixedUpdate();
				
			}
			startTime=Time.time;
			duration=pointPatrolTime;
			while(Time.time<=startTime+duration)
			{
				// Reasserts the reached rotation each physics step for pointPatrolTime.
				head.rigidbody.MoveRotation(newRot);
				yield return new WaitForFixedUpdate();	
			}
			// Ordered mode bounces between the ends and repeats each endpoint: with three points
			// the order is 0,1,2,2,1,0,0,1.
			if(!randomSearch)
			{
				if(!reverce)
				{
					lookIndex++;
					if(lookIndex==searchPoints.Length)
					{
						lookIndex--;
						reverce=true;
					}
				}else
				{
					lookIndex--;
					if(lookIndex<0)
					{
						lookIndex++;
						reverce=false;
					}
				}
			}
			
		}
	}
}
