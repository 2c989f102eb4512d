/*
 * Moves the menu camera rig to named view points and reports arrival. goTo finds the Transform
 * whose CameraPoint name matches, then jumps or animates there and sends the given message to the
 * given object.
 */
using UnityEngine;

public class MenuCamera : MonoBehaviour {
	public CameraPointWithName[] viewPoints;
	Ani anim;
	GameObject cbObj;
	string cbMess;

	void Start () {
		anim = Ani.getAnimator();
	}
	
	public void goTo(string placeName, GameObject objToCallback, string callbackMessage, bool instantly = false){
		Transform placeTr= getPointByName(placeName);
		cbObj = objToCallback;
		// The callback target is stored before the lookup, and an unknown name returns without any
		// callback.
		cbMess = callbackMessage;

		if(placeTr == null){
			return;
		}

		if(instantly){
			transform.position = placeTr.position;
			transform.rotation = placeTr.rotation;
			goToCallback(transform);
		}else{

			// Rotation ends after 2.0 seconds while the move lasts 2.3, so the callback fires on
			// rotation end, 0.3 seconds before the camera stops.
			Ani.getAnimator().stopAll();
			Ani.getAnimator().move(transform, placeTr.position,  2.3f, Ani.Easing.QuadEaseInOut);
			Ani.getAnimator().rotateQuaternion(transform, placeTr.rotation, 2.0f, Ani.Easing.QuadEaseInOut, goToCallback);	
		}

	}

	void goToCallback(Transform _obj){
		cbObj.SendMessage(cbMess);
	}
	
	private Transform getPointByName(string name){
		foreach(CameraPointWithName p in viewPoints){
			// The first point whose enum name equals the string wins.
			if(p.name.ToString() == name){
				return p.point;
			}
		}
		return null;
	}
}


/// <summary>
/// Menu builds its view point names and callback method names from these names.
/// </summary>
public enum CameraPoint{
	Default,
	Map,
	Levels,
	Achievements,
	Shop,
	ShopDress,
	Options,
	Alchemy
}

[System.Serializable]
public class CameraPointWithName{
	public CameraPoint name;
	public Transform point;
}
