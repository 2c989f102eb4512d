/*
 * Moves and turns this object along a spline every frame: passedTime grows by speed per second,
 * offSet is added, and SplineUtils.WrapValue maps the sum into the 0..1 range the spline is
 * sampled over, using wrapMode.
 */
using UnityEngine;
using SplineUtilities;

public class SplineAnimator : MonoBehaviour
{
    public Spline spline;

    public float offSet = 0.0f;
    public float passedTime = 0.0f;

    public WrapMode wrapMode = WrapMode.Once;
    public float speed = 1.0f;

    void Update ()
    {
        passedTime += Time.deltaTime * speed;
        float newTime = SplineUtils.WrapValue(passedTime + offSet, 0, 1f, wrapMode);

        transform.position = spline.GetPositionOnSpline(newTime);
        transform.rotation = spline.GetOrientationOnSpline(newTime);
    }
}
