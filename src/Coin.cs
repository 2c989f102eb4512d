/*
 * Collectible coin that, when the player touches it, shrinks nearby light and alternate-coin
 * objects and flies into the player with rising speed. It then bursts and destroys its parent.
 * Each coin's animator starts after its own random delay, staggering the idle animations.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour {


	public ParticleSystem followParticle;
	public ParticleSystem boomParticle;
	public GameObject[] alterCoin;

	Animator anim;
	Ani ani;

	float followSpeed = 6;

	float randomTime;

	bool animEnabled;

	// Use this for initialization
	void Start ()
	{
		anim = transform.GetComponent<Animator>();
		anim.enabled = false;

		// The integer overload gives 0 to 29, so the delay is 0.0 to 2.9 seconds.
		float rand = Random.Range(0, 30) / 10f;

		randomTime = Time.time + rand;

		ani = Ani.getAnimator();
	}

	Player player;
	bool startFollow;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag=="Player")
		{
			player = other.GetComponent<Player>();
			anim.SetBool("Start", true);
			StartCoroutine(delayAndDestroy());
		}
	}

	void callbackAlter(Transform _obj)
	{
		_obj.gameObject.SetActive (false);
	}

	IEnumerator delayAndDestroy()
	{

		// Disabling the collider keeps the pickup from triggering more than once.
		collider.enabled = false;

		// LightPanel is a sibling under the same parent; it is made non-static so it can be
		// scaled.
		Transform plane = transform.parent.FindChild("LightPanel");
		if(plane != null)
		{
			plane.gameObject.isStatic = false;
			if(ani != null)
			{
				ani.scale(plane, Vector3.zero, .3f, Ani.Easing.Linear);
			}
			else
			{
				plane.gameObject.SetActive(false);
			}
		}

		yield return new WaitForSeconds(.1f);

		if(alterCoin != null)
		{
			foreach (GameObject _obj in alterCoin)
			{
				if(ani != null)
					ani.scale(_obj.transform, Vector3.zero, .3f, Ani.Easing.Linear, new AnimCallback(callbackAlter));
				else
					callbackAlter(_obj.transform);
			}
		}


		startFollow = true;
		followParticle.Play();
		// followSpeed rises from 6 to 36 in ten 0.1-second steps before the burst.
		for (int i =1; i <= 10; i++)
		{
			followSpeed += 3f;
			yield return new WaitForSeconds(.1f);
		}
		boomParticle.Play();
		MeshRenderer mesh = transform.GetComponent<MeshRenderer>();
		mesh.enabled = false;
		yield return new WaitForSeconds(3);

		Destroy (transform.parent.gameObject);
	}

	void Update()
	{
		if (!animEnabled && Time.time >= randomTime)
		{
			if(anim == null)
				Debug.Log(name);
			anim.enabled = true;
			animEnabled = true;
		}
		
		if(startFollow)
			transform.parent.position = Vector3.Lerp(transform.parent.position, player.transform.position, Time.deltaTime * followSpeed);
	}
}
