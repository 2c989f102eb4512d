/*
 * Wakes sleeping physics objects when the trigger fires. run picks the root: rigidObject, or else
 * this object plus every additionalRigidObject entry. doThisWithObj walks that root and its
 * children, and makeObjAlive switches each Rigidbody it finds from kinematic to simulated and
 * applies the configured force, explosion, particles and tag change. Camera shake starts once per
 * run, and the once/done pair can limit the whole effect to a single run.
 */
using UnityEngine;

public class ActivateRigidbody : TagTrigger
{
    public string newTag = string.Empty;
    public Transform rigidObject;
    public Transform[] additionalRigidObject;
    public bool once;
    public Vector3 force;
    public float explosionForce;
    public bool explosionAtDestructor;
    public ParticleSystem particles;
    public QualityObjects qualityParticles;
    public float shakeRate;
    public bool recursively;
    /// <summary>
    /// Set on every run, but only consulted when once is true.
    /// </summary>
    private bool done;

    void Start()
    {
        if (button != null)
        {
            button.setControlObj(transform);
        }
    }


    /// <summary>
    /// Objects without a Rigidbody are skipped entirely, so the particle, quality particle and tag
    /// effects fire once for each awakened body rather than once per run.
    /// </summary>
    void makeObjAlive(Transform obj, Transform destructor = null)
    {
        if (obj.rigidbody != null)
        {
            obj.rigidbody.isKinematic = false;

            if (force.magnitude != 0)
            {
                obj.rigidbody.AddForce(force);
            }

            if (particles != null)
            {
                particles.Play();
            }

            if (qualityParticles != null)
            {
                qualityParticles.runParticles();
            }

            if (newTag.Length > 0)
            {
                transform.tag = newTag;
            }

            if (explosionForce > 0f)
            {
                // With explosionAtDestructor the blast starts at the transform passed to run,
                // otherwise at this trigger; the impulse uses radius 3 and an upward modifier of
                // -0.5.
                Vector3 expPos = explosionAtDestructor ? destructor.position : transform.position;
                obj.rigidbody.AddExplosionForce(explosionForce, expPos, 3f, -0.5f, ForceMode.Impulse);
            }
        }
    }

    void doThisWithObj(Transform _obj, Transform destructor)
    {
        if (_obj == null)
        {
            return;
        }

        makeObjAlive(_obj, destructor);

        // Without recursively only direct children are woken: a root with two children, one
        // holding a grandchild, wakes three bodies, or four when recursive.
        for (int i = 0; i < _obj.childCount; i++)
        {
            Transform childObj = _obj.GetChild(i);
            // A child with children is woken once when recursive, inside the recursion.
            if (recursively && childObj.childCount > 0)
            {
                doThisWithObj(childObj, destructor);
            }
            else
            {
                makeObjAlive(childObj, destructor);
            }
        }
    }

    public override void run(Transform destructor)
    {
        if (once && done) { return; }
        if (shakeRate > 0f)
        {
            Camera2D.shakeCamStatic(0.2f, shakeRate);
        }
        done = true;

        if (rigidObject != null)
        {
            doThisWithObj(rigidObject, destructor);
        }
        else
        {
            doThisWithObj(transform, destructor);
            if (additionalRigidObject.Length > 0)
            {
                foreach (Transform _obj in additionalRigidObject)
                {
                    doThisWithObj(_obj, destructor);
                }
            }
        }
    }
}
