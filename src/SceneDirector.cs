/*
 * Inspector-driven helper that switches cameras and enables, disables or messages configured
 * objects, all chosen by index. Indexes are checked only against the array length.
 */
using UnityEngine;

/// <summary>
/// Scene director.
/// </summary>
public class SceneDirector : MonoBehaviour {
	public GameObject[] cameras;
	public ObjectWithString[] objects;

	public void switchCamera(int index)
	{
		// Turns every camera off first, so only the chosen one stays active.
		if (index < cameras.Length)
		{
			turnOffCameras();
			cameras[index].SetActive(true);
		}
	}

	#region Objects_manipulating
	public void enableObj(int index)
	{
		setActivation(index, true);
	}

	public void disableObj(int index)
	{
		setActivation(index, false);
	}

	public void sendMessage(int index)
	{
		// Calls the method named by newString on the object; a missing obj is skipped.
		if (index < objects.Length && objects[index].obj != null)
		{
			objects[index].obj.SendMessage(objects[index].newString);
		}
	}

	void setActivation(int index, bool mark)
	{
		if (index < objects.Length)
			objects[index].obj.gameObject.SetActive(mark);
	}

	void turnOffCameras()
	{
		for (int i=0; i < cameras.Length; i++)
		{
			cameras[i].SetActive(false);
		}
	}
	#endregion
}
