/*
 * Cutscene camera that temporarily replaces the main camera, flies to a shot point with letterbox
 * bars, holds, flies back and hands control back. Awake saves the object's placed pose as the shot
 * point and parks the camera at x = 100. Start optionally plays after one second. showScreenCor
 * disables the main camera, which resetPosition has remembered in mainCam, and sends the
 * messageOnStart, messageOnShow and messageOnEnd lists at each phase. disableCamera re-enables the
 * main camera and deactivates this object. The bars move through Ani between local y of ±1 and
 * ±0.72.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Cinema camera.
/// </summary>
public class CinemaCamera : MonoBehaviour {
	public Transform topLine;
	public Transform bottomLine;
	public float showTime = 1.5f;
	public float hideTime = 1.5f;
	public float transitionTime = 2.0f;
	public float delay = 3f;
	public bool playOnStart = true;

	public ObjectWithString[] messageOnStart;
	public ObjectWithString[] messageOnShow;
	public ObjectWithString[] messageOnEnd;

	Transform showPoint;
	Animation anim;
	Ani ani;
	AudioListener audioListener;
	Camera camera;

	float delta;

	GameObject mainCam;

	Vector3 topFrom;
	Vector3 bottomFrom;
	Vector3 topTo;
	Vector3 bottomTo;

	void Awake()
	{
		// A new empty object keeps the original pose, because this transform moves during the
		// shot.
		GameObject obj = new GameObject();
		showPoint = obj.transform;
		showPoint.position = transform.position;
		showPoint.rotation = transform.rotation;
		transform.position =  new Vector3(100, 0, 0);

		topFrom = new Vector3(0, 1f, .5f);
		bottomFrom = new Vector3(0, -1f, .5f);
		topTo = new Vector3(0, .72f, .5f);
		bottomTo = new Vector3(0, -.72f, .5f);

		anim = transform.GetComponent<Animation>();
		ani = Ani.getAnimator();

		audioListener = transform.GetComponent<AudioListener>();
		camera = transform.GetComponent<Camera>();
	}

	void Start()
	{
		if (playOnStart)
			StartCoroutine("delayForPlayOnStart");
	}



	IEnumerator delayForPlayOnStart()
	{
		yield return new WaitForSeconds(1);
		topLine.gameObject.SetActive(true);
		bottomLine.gameObject.SetActive(true);

		showScreen(showPoint);		
	}

	#region public

	public void showScreen(Transform _point)
	{
		StartCoroutine("showScreenCor",_point);
	}

	/// <summary>
	/// Calls the named method on each target through SendMessage, skipping entries whose obj is
	/// null.
	/// </summary>
	void sendMessageInStack(ObjectWithString[] objs)
	{
		foreach (ObjectWithString _item in objs)
		{
			if(_item.obj != null)
				_item.obj.gameObject.SendMessage(_item.newString);
		}
	}
	#endregion

	#region Cameras
	IEnumerator showScreenCor(Transform _point)
	{
		resetPosition();
		// Must follow resetPosition, which stores Camera.main in mainCam; once the main camera is
		// deactivated, Camera.main no longer finds it.
		Camera.main.gameObject.SetActive(false);
		camera.enabled = true;
		audioListener.enabled = true;
		showBlackLines();

		float startTime = Time.time;
		sendMessageInStack(messageOnStart);

		// Lerping from the current position by deltaTime * 3 is an exponential approach: at 60 fps
		// each frame covers 5% of the remaining distance. The loop stops on time, not on arrival.
		while (Time.time < startTime + transitionTime)
		{
			transform.position = Vector3.Lerp(transform.position, _point.position, Time.deltaTime * 3);
			transform.rotation = Quaternion.Slerp(transform.rotation, _point.rotation, Time.deltaTime * 3);
			yield return new WaitForEndOfFrame();
		}

		sendMessageInStack(messageOnShow);
		yield return new WaitForSeconds(delay);
		hideBlackLines();
		
		startTime = Time.time;
		while (Time.time < startTime + transitionTime)
		{
			transform.position = Vector3.Lerp(transform.position, mainCam.transform.position, Time.deltaTime * 3);
			transform.rotation = Quaternion.Slerp(transform.rotation, mainCam.transform.rotation, Time.deltaTime * 3);
			yield return new WaitForEndOfFrame();
		}
		sendMessageInStack(messageOnEnd);
		// Snaps exactly onto the main camera, since the approach loop never quite reaches it.
		resetPosition();
		disableCamera();
	}

	public void playAnimationByName(string name)
	{
		anim.Play(name);
	}

	public void resetPosition()
	{
		// With the main camera already off, this falls back to the stored mainCam, which exists
		// only after a previous call found Camera.main.
		if (Camera.main == null)
		{
			transform.position = mainCam.transform.position;
			transform.rotation = mainCam.transform.rotation;
		}
		else
		{
			transform.position = Camera.main.transform.position;
			transform.rotation = Camera.main.transform.rotation;
			mainCam = Camera.main.gameObject;
		}
	}

	public void disableCamera()
	{
		// Order matters: the main camera comes back before this object deactivates itself and its
		// coroutines stop.
		mainCam.SetActive(true);
		gameObject.SetActive(false);
	}
	#endregion

	#region Internal_functions
	public void showBlackLines()
	{
		ani.localMove(topLine, topTo, showTime, Ani.Easing.QuadEaseOut);
		ani.localMove(bottomLine, bottomTo, showTime, Ani.Easing.QuadEaseOut);
	}

	public void hideBlackLines()
	{
		ani.localMove(topLine, topFrom, hideTime, Ani.Easing.QuadEaseIn);
		ani.localMove(bottomLine, bottomFrom, hideTime, Ani.Easing.QuadEaseIn);
	}
	#endregion
}
