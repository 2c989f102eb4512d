/*
 * Exposes a node's transform, position and rotation, plus its position along a Spline and its
 * length, which are stored as doubles and read as floats.
 */
using UnityEngine;

public class SplineNode : MonoBehaviour {
	
	public Transform Transform
	{
		get { return transform; }
	}
	
	public Vector3 Position
	{
		get { return Transform.position; }
		set { Transform.position = value; }
	}
	
	public Quaternion Rotation
	{
		get { return Transform.rotation; }
		set { Transform.rotation = value; }
	}
	
	public float PosInSpline
	{
		get { return (float)posInSpline; }
	}
	
	public float Length
	{
		get { return (float)length; }
	}
	
	public double posInSpline = 0f;
	public double length = 0f;
	
	public float customValue = 0;
	public Spline spline;
	
	/// <summary>
	/// Zeros only the spline values; customValue and the spline reference are left unchanged.
	/// </summary>
	public void Reset()
	{
		posInSpline = 0;
		length = 0;
	}
}
