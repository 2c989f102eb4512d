/*
 * Applies a buoyancy force at an offset point whenever that point is less than floatHeight above
 * waterLevel.
 */
using UnityEngine;

public class Floater : MonoBehaviour
{
    public float waterLevel;              
    public float floatHeight;            
    public Vector3 buoyancyCentreOffset;  
    public float bounceDamp;              
   
    void FixedUpdate()
    {
        Vector3 actionPoint = transform.position + transform.TransformDirection(buoyancyCentreOffset);
        // With waterLevel 0 and floatHeight 2, a point at y = -1 gives 1.5, and a point at y = 2
        // gives 0, which means no lift.
        float forceFactor = 1f - ((actionPoint.y - waterLevel) / floatHeight);
           
        if (forceFactor > 0f)
        {
            // Upward velocity scaled by bounceDamp subtracts from the lift, which damps bobbing.
            Vector3 uplift = -Physics.gravity * (forceFactor - rigidbody.velocity.y * bounceDamp);
            rigidbody.AddForceAtPosition(uplift, actionPoint);
        }
    }
}
