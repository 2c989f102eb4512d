/*
 * Turns a character into a physics ragdoll when it dies, or breaks it apart in one of several
 * death styles. turnOn either throws a brittle skeleton apart or adds a Rigidbody to each assigned
 * bone slot and waits for the end of the frame. It then gives each bone a share of totalMass and a
 * CharacterJoint to its parent bone, and disables the animation, IK, movement and collider
 * components. burnDoll, electricDieCor and throwSkeleton instead detach each part's child named
 * "Bone" and fling it, filling the throwedBones list that fixedConnectToThis also reads.
 * setPoseFromDoll copies another doll's local pose onto this one, and fixedConnectToThis pins an
 * outside object to a bone with a FixedJoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;

/// <summary>
/// этот клас выполняет катсомное создание рэгдола
/// он состоит из множества Transforms и rigidbodys
/// все кости позиционируются в соответствии с позой персонажа, который сдох
/// после этого рэгдол пинает само
/// </summary>
public class RagDoll : MonoBehaviour
{
    /// <summary>
    /// Split across bones in turnOnProcess by fixed fractions that sum to 1: with 50, the pelvis
    /// gets 5, ribcage 10, head 5, each thigh 3.5, calf 2.5 and foot 1.5, and the arms mirror the
    /// legs.
    /// </summary>
    public int totalMass = 50;

    public Transform pelvis;
    public Transform ribcage;
    public Transform head;
    public Transform lThigh;
    public Transform lCalf;
    public Transform lFoot;
    public Transform rThigh;
    public Transform rCalf;
    public Transform rFoot;
    public Transform lUpperarm;
    public Transform lForearm;
    public Transform lPalm;
    public Transform rUpperarm;
    public Transform rForearm;
    public Transform rPalm;
    /// <summary>
    /// cape and model sit outside the fifteen named slots: cape is only used for pose copying, and
    /// model is hidden by throwSkeleton for dolls not tagged "Player".
    /// </summary>
    public Transform cape;
    public Transform model;

    /// <summary>
    /// When true, turnOn throws the skeleton apart instead of building a jointed ragdoll, and
    /// fixedConnectToThis attaches to the first thrown bone.
    /// </summary>
    public bool isBrittle;

    public ParticleSystem flame;
    public ParticleSystem poison;
    public ParticleSystem electric;
    public Material burnedBones;
    public Material electricBones;

    /// <summary>
    /// Bone slot names spelled as getPart accepts them, so setPoseFromDoll can look up each slot on
    /// both dolls.
    /// </summary>
    private string[] nameArr;
    /// <summary>
    /// Staging values for fixedConnectToThis, copied into locals by its coroutine before the first
    /// yield.
    /// </summary>
    private Transform connectedObj;
    private float connectDuration;
    private Transform connectedPart;

    /// <summary>
    /// Bones detached from their parts by throwBone or showBone; recreated empty at the start of
    /// each throwing death and read by electricDieCor and fixedConnectToThis.
    /// </summary>
    private List<Transform> throwedBones;

    /// <summary>
    /// Set by turnOnProcess once the bone rigidbodies exist, so later turnOn calls do nothing.
    /// </summary>
    private bool isOn;

    /// <summary>
    /// Fetched in turnOn and read by setupBone for the in-water drag check.
    /// </summary>
    private Player player;

    private void Awake()
    {
        createNameArr();
    }

    private void createNameArr()
    {
        if (nameArr == null)
        {
            nameArr = new string[] { "pelvis", "ribcage", "head", "lThigh", "lCalf", "lFoot", "rThigh", "rCalf", "rFoot", "lUpperarm", "lForearm", "lPalm", "rUpperarm", "rForearm", "rPalm" };
        }
    }

    /// <summary>
    /// Copies local position and rotation, so the pose matches only when both dolls share the same
    /// bone layout.
    /// </summary>
    public void setPoseFromDoll(RagDoll _doll)
    {
        // Called here as well as in Awake so the name list exists even on a doll whose Awake has
        // not run yet.
        createNameArr();

        for (int i = 0; i < nameArr.Length; i++)
        {
            copyBoneToBoneByName(_doll, this, nameArr[i]);
        }

        // Finger, toe and cape chains hang below the named slots, so they are copied by walking
        // their children.
        copyChildBonesRecurs(_doll.cape, cape);
        copyChildBonesRecurs(_doll.lPalm, lPalm);
        copyChildBonesRecurs(_doll.rPalm, rPalm);
        copyChildBonesRecurs(_doll.lFoot, lFoot);
        copyChildBonesRecurs(_doll.rFoot, rFoot);
    }

    private void copyChildBonesRecurs(Transform boneSource, Transform boneDest)
    {
        // An unassigned cape, palm or foot on either doll is skipped.
        if (boneSource == null || boneDest == null)
        {
            return;
        }
        copyBoneToBone(boneSource, boneDest);

        // Only children tagged "Bone" are followed, and each needs a same-named direct child under
        // the destination; unmatched branches are skipped together with their subtrees.
        for (int i = 0; i < boneSource.childCount; i++)
        {
            if (boneSource.GetChild(i).tag == "Bone")
            {
                Transform child = boneDest.FindChild(boneSource.GetChild(i).name);
                if (child != null)
                {
                    copyChildBonesRecurs(boneSource.GetChild(i), child);
                }
            }
        }
    }

    private void copyBoneToBoneByName(RagDoll source, RagDoll dest, string name)
    {
        copyBoneToBone(source.getPart(name), dest.getPart(name));
    }

    private void copyBoneToBone(Transform sourceBone, Transform destBone)
    {
        if (sourceBone == null || destBone == null)
        {
            return;
        }
        destBone.localPosition = sourceBone.localPosition;
        destBone.localRotation = sourceBone.localRotation;
    }

    public void turnOn(Vector3 velocity)
    {
        // player is cached before the isOn check so setupBone can read it during turnOnProcess.
        player = Player.getPlayer();
        if (!isOn)
        {
            if (isBrittle)
            {
                throwSkeleton(velocity);
            }
            else
            {
                // Non-brittle dolls get a SoulPuff effect parented to the ribcage, so it follows
                // the torso as it falls, then start the ragdoll build.
                GameObject puff = Resources.Load<GameObject>("Bonuses/SoulPuff");
                GameObject smoke = Instantiate(puff, ribcage.position, ribcage.rotation) as GameObject;
                smoke.transform.parent = ribcage;
                // Started by name, which passes velocity as the coroutine's single argument.
                StartCoroutine("turnOnProcess", velocity);
            }
        }
    }

    public void turnOn()
    {
        turnOn(Vector3.zero);
    }

    public void freezeDoll()
    {
        turnKinematicDoll(true);
    }

    public void unFreezeDoll()
    {
        turnKinematicDoll(false);
    }

    /// <summary>
    /// удаляет блок костей и бинтов, оставляет кость. еще есть флаг - сгорела ли кость
    /// </summary>
    private void throwBone(Transform part, Vector3 veloc, bool isBurned = false)
    {
        if(part == null)
        {
            return;
        }
        // Finds the direct child named "Bone", hides the part's children tagged "Stuff", then
        // unparents the bone so it keeps flying after this object is deactivated.
        Transform bone = part.FindChild("Bone");
        for (int i = 0; i < part.childCount; i++)
        {
            if (part.GetChild(i).tag == "Stuff")
            {
                part.GetChild(i).gameObject.SetActive(false);
            }
        }
        
        if (bone != null)
        {
            bone.parent = null;
            // throwedBones must already be a list; each caller resets it before its first
            // throwBone.
            throwedBones.Add(bone);
            throwBonePart(bone, veloc, isBurned);
        }
    }

    private void throwBonePart(Transform part, Vector3 veloc, bool isBurned = false)
    {
        // burnedBones is optional; without it a burned bone keeps its own material.
        if(isBurned && burnedBones != null)
        {
            part.renderer.material = burnedBones;
        }
        
        part.gameObject.SetActive(true);
        part.rigidbody.isKinematic = false;
        // Drag is copied from this doll's own Rigidbody, so the doll must have one.
        part.rigidbody.drag = rigidbody.drag;
        part.rigidbody.velocity = veloc;
    }

    private void showBone(Transform part, Material mat)
    {
        if (part == null)
        {
            return;
        }
        // Same detaching as throwBone, but the bone stays kinematic and frozen in place,
        // optionally given the material mat.
        Transform bone = part.FindChild("Bone");
        for (int i = 0; i < part.childCount; i++)
        {
            if (part.GetChild(i).tag == "Stuff")
            {
                part.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (bone != null)
        {
            bone.parent = null;
            if (mat != null)
            {
                bone.renderer.material = mat;
            }
            throwedBones.Add(bone);
            bone.gameObject.SetActive(true);
            bone.rigidbody.isKinematic = true;
        }
    }

    public void showFlame()
    {
        if (flame != null)
        {
            // Unparented first so the effect survives the doll being deactivated, as burnDoll does
            // right after.
            flame.transform.parent = null;
            flame.gameObject.SetActive(true);
            flame.Play();
        }
    }

    public void electricDie()
    {
        StartCoroutine("electricDieCor");
    }

    IEnumerator electricDieCor()
    {
        // Velocity is saved before the body turns kinematic, and later handed to every bone when
        // they drop.
        Vector3 veloc = rigidbody.velocity;
        rigidbody.isKinematic = true;

        if (transform.tag == "Player")
        {
            Player.obj.hide();
        }

        electric.transform.parent = null;
        electric.gameObject.SetActive(true);
        electric.Play();

        // All bones appear frozen in the electricBones material for one second while the effect
        // plays.
        throwedBones = new List<Transform>();
        showBone(pelvis, electricBones);
        showBone(ribcage, electricBones);
        showBone(head, electricBones);
        showBone(lThigh, electricBones);
        showBone(lCalf, electricBones);
        showBone(lFoot, electricBones);
        showBone(rThigh, electricBones);
        showBone(rCalf, electricBones);
        showBone(rFoot, electricBones);
        showBone(lUpperarm, electricBones);
        showBone(lForearm, electricBones);
        showBone(lPalm, electricBones);
        showBone(rUpperarm, electricBones);
        showBone(rForearm, electricBones);
        showBone(rPalm, electricBones);

        yield return new WaitForSeconds(1f);
        electric.Stop();

        // Bones then become dynamic; passing isBurned as true swaps electricBones for burnedBones
        // when that is assigned.
        foreach (Transform part in throwedBones)
        {
            throwBonePart(part, veloc, true);
        }
    }

    public void poisonDie()
    {
        // showPoison detaches the effect before this object is switched off, so it keeps playing.
        showPoison();
        transform.gameObject.SetActive(false);
    }

    public void showPoison()
    {
        if (poison != null)
        {
            poison.transform.parent = null;
            poison.gameObject.SetActive(true);
            float velocityMagnitude = rigidbody.velocity.magnitude;
            // Emission speed is one tenth of the body's speed, so moving at 20 gives a startSpeed
            // of 2, and the effect is turned to face along the velocity.
            poison.startSpeed = velocityMagnitude / 10;

            poison.transform.LookAt(poison.transform.position + rigidbody.velocity);
            poison.Play();
        }
    }

    public void burnDoll(Vector3 veloc)
    {
        showFlame();

        throwedBones = new List<Transform>();
        throwBone(pelvis, veloc, true);
        throwBone(ribcage, veloc, true);
        throwBone(head, veloc, true);
        throwBone(lThigh, veloc, true);
        throwBone(lCalf, veloc, true);
        throwBone(lFoot, veloc, true);
        throwBone(rThigh, veloc, true);
        throwBone(rCalf, veloc, true);
        throwBone(rFoot, veloc, true);
        throwBone(lUpperarm, veloc, true);
        throwBone(lForearm, veloc, true);
        throwBone(lPalm, veloc, true);
        throwBone(rUpperarm, veloc, true);
        throwBone(rForearm, veloc, true);
        throwBone(rPalm, veloc, true);

        // Every detached bone has no parent any more, so deactivating the doll leaves the burning
        // bones in the scene.
        transform.gameObject.SetActive(false);
    }

    public void throwSkeleton(Vector3 veloc)
    {
        throwedBones = new List<Transform>();
        throwBone(pelvis, veloc);
        throwBone(ribcage, veloc);
        throwBone(head, veloc);
        throwBone(lThigh, veloc);
        throwBone(lCalf, veloc);
        throwBone(lFoot, veloc);
        throwBone(rThigh, veloc);
        throwBone(rCalf, veloc);
        throwBone(rFoot, veloc);
        throwBone(lUpperarm, veloc);
        throwBone(lForearm, veloc);
        throwBone(lPalm, veloc);
        throwBone(rUpperarm, veloc);
        throwBone(rForearm, veloc);
        throwBone(rPalm, veloc);

        // The player is hidden through Player.obj; other dolls hide only their model, leaving this
        // object active.
        if (transform.tag == "Player")
        {
            Player.obj.hide();
        }
        else
        {
            model.gameObject.SetActive(false);
        }
    }

    private void turnKinematicDoll(bool kinematic)
    {
        // Bones without a Rigidbody, as before turnOnProcess has added them, are skipped.
        setBoneKinematic(pelvis, kinematic);
        setBoneKinematic(ribcage, kinematic);
        setBoneKinematic(head, kinematic);
        setBoneKinematic(lThigh, kinematic);
        setBoneKinematic(lCalf, kinematic);
        setBoneKinematic(lFoot, kinematic);
        setBoneKinematic(rThigh, kinematic);
        setBoneKinematic(rCalf, kinematic);
        setBoneKinematic(rFoot, kinematic);
        setBoneKinematic(lUpperarm, kinematic);
        setBoneKinematic(lForearm, kinematic);
        setBoneKinematic(lPalm, kinematic);
        setBoneKinematic(rUpperarm, kinematic);
        setBoneKinematic(rForearm, kinematic);
        setBoneKinematic(rPalm, kinematic);
    }

    private void setBoneKinematic(Transform bone, bool kinematic)
    {
        if (bone != null && bone.rigidbody != null)
        {
            bone.rigidbody.isKinematic = kinematic;
        }
    }

    public void addExplosionAtPosition(Vector3 pos, float power, float radius)
    {
        // Only the ribcage body receives the impulse, with an upwards modifier of 1; the joints
        // built in turnOnProcess link it to the other bones.
        addExplosionAtPositionForBone(ribcage, pos, power, radius);
    }

    private void addExplosionAtPositionForBone(Transform bone, Vector3 pos, float power, float radius)
    {
        if (bone.rigidbody != null)
        {
            bone.rigidbody.AddExplosionForce(power, pos, radius, 1, ForceMode.Impulse);
        }
    }

    IEnumerator turnOnProcess(Vector3 velocity)
    {
        // Every bone gets a Rigidbody before any joint is made, because setupBone links each joint
        // to its parent's body.
        addRigidbody(pelvis);
        addRigidbody(ribcage);
        addRigidbody(head);
        addRigidbody(lThigh);
        addRigidbody(lCalf);
        addRigidbody(lFoot);
        addRigidbody(rThigh);
        addRigidbody(rCalf);
        addRigidbody(rFoot);
        addRigidbody(lUpperarm);
        addRigidbody(lForearm);
        addRigidbody(lPalm);
        addRigidbody(rUpperarm);
        addRigidbody(rForearm);
        addRigidbody(rPalm);

        // Set before the yield, so a second turnOn while this coroutine waits does nothing.
        isOn = true;
        yield return new WaitForEndOfFrame();


        // The pelvis is the root body and gets no joint; every other bone joints to its parent
        // bone.
        setupBone(pelvis, totalMass * 0.1f, velocity);
        // The ribcage pivots at the midpoint of the ribcage and pelvis positions, the head at its
        // parent's position, and each limb bone at its own origin.
        setupBone(ribcage, totalMass * 0.2f, velocity, pelvis, (ribcage.position + pelvis.position) / 2f);
        setupBone(head, totalMass * 0.1f, velocity, ribcage, head.parent.position);
        setupBone(lThigh, totalMass * 0.07f, velocity, pelvis, lThigh.position);
        setupBone(lCalf, totalMass * 0.05f, velocity, lThigh, lCalf.position);
        setupBone(lFoot, totalMass * 0.03f, velocity, lCalf, lFoot.position);
        setupBone(rThigh, totalMass * 0.07f, velocity, pelvis, rThigh.position);
        setupBone(rCalf, totalMass * 0.05f, velocity, rThigh, rCalf.position);
        // A doll without a right foot still builds, with the right calf ending the leg.
        if (rFoot != null)
        {
            setupBone(rFoot, totalMass * 0.03f, velocity, rCalf, rFoot.position);
        }

        setupBone(lUpperarm, totalMass * 0.07f, velocity, ribcage, lUpperarm.position);
        setupBone(lForearm, totalMass * 0.05f, velocity, lUpperarm, lForearm.position);
        setupBone(lPalm, totalMass * 0.03f, velocity, lForearm, lPalm.position);

        setupBone(rUpperarm, totalMass * 0.07f, velocity, ribcage, rUpperarm.position);
        setupBone(rForearm, totalMass * 0.05f, velocity, rUpperarm, rForearm.position);
        setupBone(rPalm, totalMass * 0.03f, velocity, rForearm, rPalm.position);

        // Runs after the setupBone calls, which still see the original "Player" tag for the water
        // drag check.
        disableOther();
    }

    private void disableOther()
    {
        // Hands control to the bone bodies: the retag ends the "Player" drag check, Animator,
        // LookAtIK, PlayerSpring, the collider and Enemy are disabled where present, and the root
        // body turns kinematic so it no longer moves on its own.
        transform.tag = "RagDoll";
        Animator anim = transform.GetComponent<Animator>();
        if (anim != null)
        {
            anim.enabled = false;
        }

        LookAtIK lookIK = transform.GetComponent<LookAtIK>();
        if (lookIK != null)
        {
            lookIK.enabled = false;
        }

        PlayerSpring playerSpr = transform.GetComponent<PlayerSpring>();
        if (playerSpr != null)
        {
            playerSpr.enabled = false;
        }

        if (transform.collider != null)
        {
            transform.collider.enabled = false;
        }

        Enemy enemy = transform.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.enabled = false;
        }

        if (transform.rigidbody != null)
        {
            transform.rigidbody.isKinematic = true;
        }
    }

    public void fixedConnectToThis(Transform obj, string part, float duration = 0)
    {
        // A part name unknown to getPart connects to the ribcage. Brittle dolls use
        // throwedBones[0] instead, which needs throwSkeleton to have detached at least one bone;
        // it is the pelvis bone when the pelvis has one.
        connectedPart = getPart(part);
        if (isBrittle)
        {
            connectedPart = throwedBones[0];
        }
        connectedObj = obj;
        connectDuration = duration;
        StartCoroutine("fixedConnectToThisProc");
    }

    IEnumerator fixedConnectToThisProc()
    {
        // Read before the first yield, so a second connection in the same frame keeps its own.
        Transform connectedObj = this.connectedObj, connectedPart = this.connectedPart;
        float connectDuration = this.connectDuration;
        // Both ends need a Rigidbody before the joint links them; existing bodies are kept.
        addRigidbody(connectedObj);
        addRigidbody(connectedPart);
        yield return new WaitForEndOfFrame();
        // An existing Joint on the object is reused and retargeted instead of adding a second one.
        Joint joint = connectedObj.GetComponent<Joint>();
        if (joint == null)
        {
            joint = connectedObj.gameObject.AddComponent<FixedJoint>();
        }
        joint.connectedBody = connectedPart.rigidbody;
        // The anchor is the part's position in the attached object's local space, so the pair
        // stays at its current offset.
        joint.anchor = joint.transform.InverseTransformPoint(connectedPart.position);

        // A duration of 0 keeps the joint for good; a positive one destroys it after that many
        // seconds.
        if (connectDuration > 0)
        {
            yield return new WaitForSeconds(connectDuration);
            Destroy(joint);
        }
    }

    private void addRigidbody(Transform bone)
    {
        if (bone == null)
        {
            return;
        }
        if (bone.rigidbody == null)
        {
            bone.gameObject.AddComponent<Rigidbody>();
        }
    }

    private void setupBone(Transform bone, float mass, Vector3 velocity, Transform parent = null, Vector3 anchor = new Vector3())
    {
        // Bone colliders are switched on here, while disableOther later turns off the doll's own
        // collider.
        if (bone.collider != null)
        {
            bone.collider.enabled = true;
        }
        bone.rigidbody.mass = mass;
        bone.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // Drag of 10 applies only while the doll is still tagged "Player" and the player is in
        // water.
        if (player != null && transform.tag == "Player" && player.isInWater)
        {
            bone.rigidbody.drag = 10f;
        }
        // Bodies already kinematic keep still; only dynamic ones inherit the death velocity.
        if (!bone.rigidbody.isKinematic)
        {
            bone.rigidbody.velocity = velocity;
        }
       
        if (parent != null)
        {
            CharacterJoint joint = bone.gameObject.AddComponent<CharacterJoint>();
            joint.connectedBody = parent.rigidbody;
            // The world-space anchor is converted into the bone's local space, the space
            // CharacterJoint.anchor uses.
            joint.anchor = bone.InverseTransformPoint(anchor);
        }
    }

    public Transform getPart(string part)
    {
        // Names match nameArr; any other string, including a misspelling, returns ribcage.
        switch (part)
        {
            case "pelvis":
                return pelvis;
            case "ribcage":
                return ribcage;
            case "head":
                return head;
            case "lThigh":
                return lThigh;
            case "lCalf":
                return lCalf;
            case "lFoot":
                return lFoot;
            case "rThigh":
                return rThigh;
            case "rCalf":
                return rCalf;
            case "rFoot":
                return rFoot;
            case "lUpperarm":
                return lUpperarm;
            case "lForearm":
                return lForearm;
            case "lPalm":
                return lPalm;
            case "rUpperarm":
                return rUpperarm;
            case "rForearm":
                return rForearm;
            case "rPalm":
                return rPalm;
            default:
                return ribcage;
        }
    }
}
