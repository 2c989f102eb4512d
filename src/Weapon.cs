/*
 * A weapon that can be thrown as a free physics body, can have the colliders beneath it switched
 * on and off, and passes shooting requests to a Canon component on the same object. throwWeapon
 * detaches it and gives it a Rigidbody whose starting motion depends on flyMode. Activating and
 * deactivating walk the child hierarchy, except when the weapon is in Shot mode.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public Vector3 rotateVelocity;
	public enum FlyMode {Free, LookAtTarget, Rotate, Shot, };
	public FlyMode flyMode;

    private Transform target;
    private bool isFly;
    
	public void throwWeapon (Vector3 velocity, Transform _target) 
    {
        this.target = _target;
        this.gameObject.AddComponent<Rigidbody> ();
        Rigidbody rigid = this.GetComponent<Rigidbody>();

        rigid.interpolation = RigidbodyInterpolation.Interpolate;
        rigid.mass = 5;

        rigid.velocity = velocity;
        // Detaching from the parent lets the new physics body move on its own, apart from whatever
        // held it.
        this.transform.parent = null;
        this.collider.isTrigger = false;
        this.isFly = true;
        // Freezing X keeps the thrown weapon moving only in the Y-Z plane.
        this.rigidbody.constraints = RigidbodyConstraints.FreezePositionX;        
         
         
        // LookAtTarget turns the weapon toward the target once, at throw time, and Rotate gives it
        // a starting spin; Free and Shot keep only the launch velocity.
        if (this.flyMode.ToString () == "LookAtTarget") 
        {
            this.transform.LookAt (this.target);
        } 
        else if (this.flyMode.ToString () == "Rotate") 
        {
            this.rigidbody.angularVelocity = this.rotateVelocity;
        }
	}

	public void activateWeapon () 
    {
        this.setObjActivity (true);
	}
	
	public void deactivateWeapon () 
    {
        this.setObjActivity (false);
	}
	
	public void shoot ()
    {
        Canon canon = this.transform.GetComponent<Canon>();
        if (canon != null) canon.Shoot();
	}
	
	public bool canShoot () 
    {
        Canon canon = this.transform.GetComponent<Canon>();
        // Without a Canon the weapon reports that it cannot shoot.
        if (canon != null) return canon.hasAmmo();
		return false;
	}
    
	private void setObjActivity (bool activity) 
    {
        if (this.flyMode != FlyMode.Shot)
        {
            this.setObjActivityRecurs (activity, this.transform);
        }        
    }
    
    /// <summary>
    /// Walks every descendant depth-first, but not the root, and toggles each collider it finds; a
    /// DieTrigger on any child with a collider is marked as an enemy whichever way the toggle goes.
    /// </summary>
    private void setObjActivityRecurs(bool activity, Transform t) 
    {		

        for (int i = 0; i < t.childCount; i++)
        {
            Transform tr = t.GetChild (i);

            if (tr.collider != null)
            {                                
                tr.collider.enabled = activity;    
                DieTrigger dieTrigger = tr.GetComponent <DieTrigger>();
                if (dieTrigger != null) dieTrigger.isEnemy = true;
            }

            if (tr.childCount > 0)
            {
                this.setObjActivityRecurs (activity, tr);
            }
        }
    }
}
