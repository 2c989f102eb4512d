/*
 * Trap or scripted-event trigger. A matching collider entering starts a timed sequence: it plays
 * effects, shakes the camera and shuts down colliders, then either drops the animated object's
 * children as physics bodies or starts an animator clip. It can then turn those bodies into
 * DieTriggers, and finally clears the player's drag and destroys the parent. The done flag lets
 * the trigger fire once. A ground trap lets a player with a GroundTraps shield pass, but fires
 * from OnTriggerStay if the shield type changes while the player is still inside.
 */
using System.Collections;
using UnityEngine;

public class AnimatorStart : ObjActivator
{
    public Animator anim;
    public float delay;
    public float animationSpeed = 1f;
    public float destroyAfter;
    public float disableColliderAfter;
    public ParticleSystem particles;
    public QualityObjects qualityParticles;
    public SoundObject soundObject;
    public bool isRigid;
    /// <summary>
    /// Compared with the entering collider's tag; subTag is a second accepted tag. This field hides
    /// the inherited Component.tag.
    /// </summary>
    public string tag = "Player";
    public string subTag = string.Empty;
    public bool isCameraShake;
    public float cameraShakeTime;
    public float cameraShakeForce = 0.08f;
    public bool activateDieTrigger;
    public bool killPlayer = true;
    public bool killEnemy = true;
    public Spline soulPath;
    public float delayActivateRigid;
    public bool isReverce;
    public Button button;
    public int clipNum;
    public bool disableColliderSize = true;
    public bool isGroundTrap;
    public bool manyTimeAnim;
    private Transform player;
    /// <summary>
    /// Set when a trigger starts the sequence and never reset here, so trigger-driven activation
    /// happens once.
    /// </summary>
    private bool done;
    /// <summary>
    /// True while a shielded player stands in a ground trap, so OnTriggerStay can fire the trap
    /// once the shield no longer guards against ground traps.
    /// </summary>
    private bool checkShield;

    // Use this for initialization
    private void Start()
    {
        // With a button assigned, the button is handed this transform and OnTriggerEnter ignores
        // all colliders.
        if(button != null) button.setControlObj(transform);
    }

    public override void TurnOn(Collider other = null, bool fromCheckpoint = false)
    {
        // Both arguments are ignored, and done is not checked, so every direct call starts another
        // run of the sequence.
        StartCoroutine("returnDrag");
    }

    private void turnOn()
    {
        TurnOn();
    }

    private void turnOff()
    {

    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving cancels the pending shield check, and the trap stays armed for the next entry.
        if (other.tag == "Player") checkShield = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (checkShield && !done && other.tag == "Player" && Player.obj.shield.type != ShieldType.GroundTraps)
        {
            done = true;
            checkShield = false;
            TurnOn(other);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (button != null) return;

        if (((other.tag == tag) && !done) || ((other.tag == subTag) && !done))
        {
            // A shielded player is not harmed. checkShield defers the decision to OnTriggerStay
            // without setting done.
            if (isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps)
            {
                checkShield = true;
                return;
            }
            else
            {
                done = true;
                TurnOn(other);
            }
        }
    }
    
    private IEnumerator returnDrag()
    {
        // delay is split in half: effects, collider changes and the physics or animation start
        // come after the first half, and the drag reset after the second.
        yield return new WaitForSeconds(delay / 2);

        if (particles != null) particles.Play();

        if (qualityParticles != null) qualityParticles.runParticles();
        if (soundObject != null) soundObject.playAudio();

        if (isCameraShake)
        {
            // A non-positive shake time falls back to 0.2 seconds at force 0.08, ignoring
            // cameraShakeForce.
            if (cameraShakeTime > 0)
            {
                Camera2D.shakeCamStatic(cameraShakeTime, cameraShakeForce);
            }
            else
            {
                Camera2D.shakeCamStatic(0.2f, 0.08f);
            }
        }

        // With a positive disableColliderAfter, colliders on the animated object's children and on
        // this object are handled after that extra wait. Otherwise only the animated object's own
        // collider is handled, and at once.
        if (disableColliderAfter > 0)
        {
            yield return new WaitForSeconds(disableColliderAfter);

            // The as-casts expect BoxColliders; zeroing the size of any other collider type
            // throws, while disabling works for any type.
            for (int i = 0; i < anim.transform.childCount; i++)
            {
                Transform _child = anim.transform.GetChild(i);
                if (_child.collider != null)
                {
                    if (disableColliderSize)
                    {
                        BoxCollider coll = _child.collider as BoxCollider;
                        coll.size = Vector3.zero;
                    }
                    else
                    {
                        _child.collider.enabled = false;
                    }
                }
            }

            if (transform.collider != null)
            {
                BoxCollider coll = transform.collider as BoxCollider;
                if (disableColliderSize)
                {
                    coll.size = Vector3.zero;
                }
                else
                {
                    transform.collider.enabled = false;
                }
            }
        }
        else
        {
            if (anim.transform.collider != null)
            {
                BoxCollider coll = anim.transform.collider as BoxCollider;
                if (disableColliderSize)
                {
                    coll.size = Vector3.zero;
                }
                else
                {
                    anim.transform.collider.enabled = false;
                }
            }
        }

        // Physics mode switches the animator off so it stops driving the children. Each child with
        // a rigidbody becomes non-kinematic, gets a small downward push, and gets an enabled,
        // solid collider.
        if (isRigid)
        {
            anim.enabled = false;

            Vector3 _force = new Vector3(0, -1f, 0);
            for (int i = 0; i < anim.transform.childCount; i++)
            {
                Transform _obj = anim.transform.GetChild(i);
                if (_obj.rigidbody != null)
                {
                    _obj.rigidbody.isKinematic = false;
                    if (_obj.collider != null)
                    {
                        _obj.collider.enabled = true;
                    }
                    _obj.rigidbody.AddForce(_force);
                    if (_obj.collider != null) _obj.collider.isTrigger = false;
                }

                // A positive delayActivateRigid staggers the release child by child, including
                // after children without a rigidbody.
                if (delayActivateRigid > 0) yield return new WaitForSeconds(delayActivateRigid);
            }
        }
        else
        {
            // Animation mode drives the animator through its Reverce, Start and ClipNum
            // parameters.
            anim.speed = animationSpeed;
            anim.SetBool("Reverce", isReverce);
            anim.SetBool("Start", true);
            anim.SetInteger("ClipNum", clipNum);
        }

        if (manyTimeAnim)
        {
            // Clears the Start flag one frame after it is set so the animator can be triggered
            // again.
            StartCoroutine("setStartFalse");
        }

        // Only children with a rigidbody become lethal, each configured with the soul path and
        // kill flags.
        if (activateDieTrigger)
        {
            for (int i = 0; i < anim.transform.childCount; i++)
            {
                Transform _obj = anim.transform.GetChild(i);
                if (_obj.rigidbody == null) continue;

                _obj.gameObject.AddComponent<DieTrigger>();
                // GetComponent returns the first DieTrigger on the child, which is the one just
                // added only if the child had none before.
                DieTrigger trigg = _obj.GetComponent<DieTrigger>();
                trigg.soulPath = soulPath;
                trigg.killPlayer = killPlayer;
                trigg.killEnemy = killEnemy;
            }
        }

        yield return new WaitForSeconds(delay / 2);

        // The player's drag is reset to zero unless the player is in water.
        Player playerScr = Player.getPlayer();
        if (playerScr != null && Player.getPlayer().rigidbody != null && !playerScr.isInWater)
            Player.getPlayer().rigidbody.drag = 0;

        if (destroyAfter > 0)
        {
            // Subtracting the delays already spent makes destroyAfter count from activation. With
            // destroyAfter 5, delay 2 and disableColliderAfter 1, this waits 2 more seconds. Time
            // spent in delayActivateRigid waits is not subtracted.
            yield return new WaitForSeconds(destroyAfter - delay - disableColliderAfter);
            // The parent object is destroyed, so this component has to sit under a parent.
            Destroy(transform.parent.gameObject);
        }
    }

    private IEnumerator setStartFalse()
    {
        yield return new WaitForEndOfFrame();
        anim.SetBool("Start", false);
    }
}
