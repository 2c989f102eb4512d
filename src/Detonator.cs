/*
 * turnOn eases this object to point's position over detonationTime and, on arrival, sends boom to
 * bomb if one is set.
 */
using UnityEngine;

public class Detonator : MonoBehaviour {

	public GameObject bomb;
	public Transform point;
	public float detonationTime = 0.3f;
	
	private Ani anim;

	void Start () {
		anim = Ani.getAnimator();
	}
	
	public void turnOn (){
		anim.move (transform, point.position, detonationTime, Ani.Easing.QuadEaseOut, string.Empty, boom);
	}

	private void boom (Transform _obj){
			if (bomb != null){
					bomb.SendMessage ("boom");
			}
	}

}
