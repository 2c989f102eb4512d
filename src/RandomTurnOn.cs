/*
 * When onStart is set, picks one entry of objs at random on Start and sends it TurnOn, or turnOn
 * when turnThisOn is set. An empty array or a null pick sends nothing.
 */
using UnityEngine;

public class RandomTurnOn : MonoBehaviour{
	public GameObject[] objs;
	public bool turnThisOn;
	public bool onStart = true;
		
	void Start () {
		if(onStart)
			TurnOn();
	}

	private void TurnOn(){
		int index = -1;
		if(objs.Length > 1){
			index = Random.Range(0,objs.Length);
		}else
		if(objs.Length == 1){
			index = 0;
		}
		sendMessageAtIndex(index);
	}
	
	private void sendMessageAtIndex(int _index){
		if(_index >= 0 && objs[_index] != null){
			if(!turnThisOn){
				objs[_index].SendMessage("TurnOn");
			}else{
				objs[_index].SendMessage("turnOn");
			}
		}
	}
}
