/*
 * Moves a Fire to one randomly chosen point and lights it, or puts it out.
 */
using UnityEngine;

public class FireWall : MonoBehaviour {
    public Transform[] points;
    public Fire fire;
    public bool isOn;
	
	void Start () {
		if(isOn) turnOn();
		else turnOff();
	}
	
	public void turnOn () {
        // The integer overload excludes the upper bound, so r runs from 0 to Length-1. points must
        // not be empty.
        int r = Random.Range(0, points.Length);
		fire.transform.position = points[r].position;
		fire.turnOn();
	}
	
	public void turnOff() {
        fire.turnOff();
	}
}
