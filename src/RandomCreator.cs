/*
 * Instantiates one randomly chosen prefab from objs at this object's position and rotation, on
 * Start when createOnStart is set. An empty array or a null entry creates nothing.
 */
using UnityEngine;

public class RandomCreator : MonoBehaviour{
	public GameObject[] objs;
	public bool createOnStart;
	
	void Start () {
		if(createOnStart)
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
		createAtIdex(index);
	}
	
	private void createAtIdex(int _index){
		if(_index >= 0 && objs[_index] != null){
			GameObject obj = Instantiate(objs[_index],transform.position,transform.rotation) as GameObject;
		}
	}
}
