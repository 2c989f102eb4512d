/*
 * When triggered, pushes the cloth at the position transform's point as a velocity change over
 * radius 7.
 */
using UnityEngine;

public class ClothForce : TagTrigger
{

    public InteractiveCloth cloth;
    public Vector3 force;
    public Transform position;


    public override void run(Transform destructor)
    {
        if (cloth != null)
        {
            cloth.AddForceAtPosition(force, position.position, 7f, ForceMode.VelocityChange);
        }
    }
}
