/*
 * Runs the same time-driven spline motion as a plain spline animator, and also tints the mesh each
 * frame by the spline's custom value at the current point.
 */
using UnityEngine;
using SplineUtilities;

[RequireComponent(typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour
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

        float value = spline.GetCustomValueOnSpline(newTime);

        transform.position = spline.GetPositionOnSpline(newTime);
        transform.rotation = spline.GetOrientationOnSpline(newTime);

        // Blends from red at value 0 to blue at value 1, so a value of 0.25 gives 0.75 red plus
        // 0.25 blue.
        renderer.material.color = Color.red * (1 - value) + Color.blue * value;
    }
}
