/*
 * Releases this object from its joint and destroys the subDestroy objects, then one frame later
 * kicks its own Rigidbody with force as an impulse.
 */
using UnityEngine;
using System.Collections;

public class DestroyJointTrigger : TagTrigger
{
    public Vector3 force;
    public Transform[] subDestroy;

    public override void run(Transform destructor)
    {
        var hinge = transform.GetComponent<Joint>();
        if (hinge != null)
        {
            Destroy(hinge);
        }
        StartCoroutine("scenarioCoroutine");

        foreach (var _obj in subDestroy)
        {
            if (_obj != null)
            {
                Destroy(_obj.gameObject);
            }
        }
    }

    private IEnumerator scenarioCoroutine()
    {
        // Waiting to the end of the frame lets the joint's destruction take effect before the
        // impulse is applied.
        yield return new WaitForEndOfFrame();

        if (rigidbody != null)
        {
            rigidbody.AddForce(force, ForceMode.Impulse);
        }
    }
}
