/*
 * Switches target objects on and off in a cycle by sending them TurnOn and TurnOff messages,
 * holding each state for activeSpan and then restSpan seconds. isOn decides at Start whether
 * cycling begins. TurnOn and TurnOff start and stop the coroutine by name.
 */
using UnityEngine;
using System.Collections;

public class TimeSpan : MonoBehaviour {
	public int					cycleCount;
	public Transform			obj;
	public Transform[]			multipleObj;
	public float				activeSpan = 1.0f;
	public float				restSpan = 1.0f;
	public bool					isOn;
	
	// Use this for initialization
	void Start () {
		if(isOn)
			TurnOn();
		else TurnOff();
	}
	
	public void TurnOn()
	{
		StartCoroutine("spsnCor");
		isOn = true;
	}
	
	public void TurnOff()
	{
		StopCoroutine("spsnCor");
		isOn = false;
	}

	IEnumerator spsnCor ()
	{
		// A cycle count of zero repeats forever. A positive count runs that many on/off cycles,
		// and a negative count runs none.
		if(cycleCount == 0)
		{
			while(true)
			{
				if(obj != null)
					obj.SendMessage("TurnOn");
				foreach(Transform _obj in multipleObj)
					_obj.SendMessage("TurnOn");

				yield return new WaitForSeconds(activeSpan);
				if(obj != null)
					obj.SendMessage("TurnOff");
				foreach(Transform _obj in multipleObj)
					_obj.SendMessage("TurnOff");

				yield return new WaitForSeconds(restSpan);
			}
		}
		
		for(int l = 0; l < cycleCount; l++)
		{
			if(obj != null)
					obj.SendMessage("TurnOn");
			foreach(Transform _obj in multipleObj)
				_obj.SendMessage("TurnOn");
			
			yield return new WaitForSeconds(activeSpan);
			if(obj != null)
				obj.SendMessage("TurnOff");
			foreach(Transform _obj in multipleObj)
				_obj.SendMessage("TurnOff");
			
			yield return new WaitForSeconds(restSpan);
		}
	}
}
