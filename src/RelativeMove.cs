/*
 * Each physics step, moves this rigidbody by the distance the obj transform moved since the
 * previous step.
 */
using UnityEngine;

public class RelativeMove : MonoBehaviour {

    public Transform obj;
    public bool reverce = true;

    bool isRigid = false;

    Vector3 oldPos;

    void Start() {
        if(rigidbody != null) {
            isRigid = true;
        }

        if(obj != null) {
            oldPos = obj.position;
        } else {
            oldPos = Vector3.zero;
        }
    }

    void FixedUpdate() {
        if (obj != null) {
            float distance = Vector3.Distance(oldPos, obj.position);
            if (distance > 0.0f) {
                // With reverce true the sign is flipped back, so this body follows obj's motion.
                // If obj goes from x=0 to x=2, pos is -2, then 2, and the body moves +2; with
                // reverce false it moves -2.
                Vector3 pos = oldPos - obj.position;
                if (reverce) {
                    pos *= -1f;
                }

                if (isRigid) {
                    rigidbody.MovePosition(transform.position + pos);
                }
            }

            // The previous position is recorded even without a rigidbody, so the next step
            // measures only new movement.
            oldPos = obj.position;
        }
    }

}
