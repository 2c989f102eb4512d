using UnityEngine;

/// <summary>
/// The mine cart's stick, worked by dragging on the screen as Controll reads it: the axis is the
/// drag from where the press began over a tenth of the screen width (x right, y up), at most 1
/// long, and zero while nothing is pressed.
/// </summary>
public class StickControll : MonoBehaviour
{
	private Vector2 pressPos;
	private Vector2 axis;

	public Vector2 getAxis()
	{
		return axis;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0)) pressPos = Input.mousePosition;
		if (!Input.GetMouseButton(0))
		{
			axis = Vector2.zero;
			return;
		}
		axis = ((Vector2)Input.mousePosition - pressPos) / (Screen.width / 10f);
		if (axis.magnitude > 1f) axis = axis / axis.magnitude;
	}
}
