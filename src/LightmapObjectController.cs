/*
 * On scene start, sets each listed renderer's lightmap index to its active or inactive value,
 * depending on onOnStart. LightmapObject switches one renderer between two indices and tracks its
 * state in isOn.
 */
using UnityEngine;

public class LightmapObjectController : MonoBehaviour {
	public LightmapObject[] objs;
	public bool onOnStart;
	
	void Start () {
		if(onOnStart) {
			foreach(LightmapObject obj in objs) {
				obj.turnOn();
			}
		}
		else {
			foreach(LightmapObject obj in objs) {
				obj.turnOff();
			}
		}
	}
	
	private void turnOn() {
		foreach(LightmapObject obj in objs) {
			obj.turn();
		}
	}
	
	private void turnOff() {
		foreach(LightmapObject obj in objs) {
			obj.turn();
		}
	}
}

[System.Serializable]
public class LightmapObject : ObjectWithInt {
	/// <summary>
	/// Switches to whichever index isOn does not currently hold. If obj has no Renderer, nothing
	/// changes, including isOn.
	/// </summary>
	public override void turn() {
		Renderer r = obj.GetComponent<Renderer>();
		
		if(r != null) {
			if(!isOn) {
				r.lightmapIndex = valueActive;
				isOn = !isOn;
			}
			else {
				r.lightmapIndex = valueUnactive;
				isOn = !isOn;
			}
		}
	}
	
	public void turnOn() {
		Renderer r = obj.GetComponent<Renderer>();
		
		if(r != null) {
			r.lightmapIndex = valueActive;
			isOn = true;
		}
	}
	
	public void turnOff() {
		Renderer r = obj.GetComponent<Renderer>();
		
		if(r != null) {
			r.lightmapIndex = valueUnactive;
			isOn = false;
		}
	}
}
