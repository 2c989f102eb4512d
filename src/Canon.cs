/*
 * Fires the bullets held in its slots, nulling each slot once fired, so a bullet goes off only
 * once and hasAmmo counts what is left. Shoot fires the lowest loaded slot. AutoShoot fires every
 * loaded bullet, one per autoShootDelay, switching enableCollider off during the volley and back
 * on 0.2 s later.
 */
using System.Collections;
using UnityEngine;
public class Canon : MonoBehaviour
{
	public Bullet[] bullets;
	public Button button;
	public float autoShootDelay = 0.1f;
	public Collider enableCollider;
	public bool isCameraShake;
	private Animator anim;
	private void Start()
	{
		if (this.button != null)
		{
			this.button.setControlObj(base.transform, false);
		}
		this.anim = base.transform.GetComponent<Animator>();
	}
	public void AutoShoot()
	{
		base.StartCoroutine("auroShootProcess");
	}
	public void turnOn()
	{
		this.AutoShoot();
	}
	public bool hasAmmo()
	{
		int loaded = 0;
		for (int i = 0; i < this.bullets.Length; i++)
		{
			if (this.bullets[i] != null)
			{
				loaded++;
			}
		}
		return loaded > 0;
	}
	public void turnOff()
	{
	}
	private IEnumerator auroShootProcess()
	{
		int count = 0;
		if (this.enableCollider != null)
		{
			this.enableCollider.enabled = false;
		}
		for (int i = 0; i < this.bullets.Length; i++)
		{
			if (this.bullets[i] != null)
			{
				count++;
			}
		}
		// The count is taken first; each pass then fires the lowest remaining slot, so three
		// loaded bullets give three shots.
		for (int j = 0; j < count; j++)
		{
			int i = 0;
			while (i < this.bullets.Length)
			{
				if (this.shootBulletByIndex(i))
				{
					break;
				}
				i++;
			}
			yield return new WaitForSeconds(this.autoShootDelay);
		}
		if (this.enableCollider != null)
		{
			yield return new WaitForSeconds(0.2f);
			this.enableCollider.enabled = true;
		}
		yield break;
	}
	private bool shootBulletByIndex(int index)
	{
		if (this.bullets[index] != null)
		{
			this.bullets[index].Shoot();
			this.bullets[index] = null;
			// Each shot can shake the camera for about 0.2 s.
			if (this.isCameraShake)
			{
				Camera2D.shakeCamStatic(0.2f, 0.08f);
			}
			if (this.anim != null)
			{
				this.anim.SetBool("Start", true);
			}
			return true;
		}
		return false;
	}
	public void Shoot()
	{
		for (int i = 0; i < this.bullets.Length; i++)
		{
			if (this.shootBulletByIndex(i))
			{
				break;
			}
		}
	}
}
