/*
 * Scrolls parallax background layers along z as the main camera moves, each at its own speed
 * factor. Each layer is cloned once at start and the two pieces are kept end to end, fonSize
 * apart. When the leading piece passes -fonSize in local x, the other piece takes the lead, and
 * random layers re-pick one visible child.
 */
using UnityEngine;

[System.Serializable]
public class FonObj
	{
	public Transform fon;
	public float speed;
	public bool isRandom;
	[HideInInspector]
	public Transform fonCopy;
	}
public class BackgroundController : MonoBehaviour {
	public FonObj[] fons;
	
	Transform cam;
	float oldPos;
	Vector3 buffer;
	bool[] fonFirst;
	float fonSize;
	bool activated;
	
	void Start()
	{
		// The whole controller stays off when the first layer's first child has no sprite.
		SpriteRenderer rend = fons[0].fon.GetChild(0).GetComponent<SpriteRenderer>();
		if(rend.sprite != null)
		{
			activated = true;
		}else
		{
			return;
		}
		
		cam = Camera.main.transform;
		oldPos = cam.position.z;
		buffer = Vector3.zero;
		
		
		// One tile width, taken from the first layer and used for every layer: a sprite 10 wide
		// with 3 children gives 30.
		fonSize = rend.sprite.bounds.size.x*fons[0].fon.childCount;
		
		fonFirst = new bool[fons.Length];
		int i=0;
		foreach(FonObj ob in fons)
		{
			fonFirst[i] = false;
			
			Vector3 copyPos = ob.fon.position;
			copyPos.z += fonSize;
			ob.fonCopy = Instantiate(ob.fon,copyPos, ob.fon.rotation) as Transform;
			ob.fonCopy.parent = ob.fon.parent;
			if(ob.isRandom)
			{   
				setRandomObjects(ob.fon);
				setRandomObjects(ob.fonCopy);
			}
			i++;
		}
	}
	
	void setRandomObjects(Transform _obj)
	{
		for(int i=0; i < _obj.childCount; i++)
		{
			_obj.GetChild(i).gameObject.SetActive(false);
		}
		// Random.Range with ints excludes the upper bound, so the index always names an existing
		// child.
		_obj.GetChild(Random.Range(0, _obj.childCount)).gameObject.SetActive(true);
	}
	
	void Update()
	{
		if(!activated) 
		{
			return;
		}
		
		float camZ = cam.transform.position.z;
		int i=0;
		foreach(FonObj ob in fons)
		{
			if(!fonFirst[i])
			{
				if(ob.fon.localPosition.x < -fonSize)
				{
					fonFirst[i] = true;
					if(ob.isRandom) setRandomObjects(ob.fon);
				}
			}else
			{
				if(ob.fonCopy.localPosition.x < -fonSize)
				{
					fonFirst[i] = false;
					if(ob.isRandom) setRandomObjects(ob.fonCopy);
				}
			}
			
			if(fonFirst[i])
			{
				buffer = ob.fonCopy.position;
			}else
			{
				buffer = ob.fon.position;
			}
			
			// Each layer moves against the camera's z movement since the last frame, scaled by its
			// speed. If the camera moves 2 units and the speed is 0.5, the layer shifts by -1.
			buffer.z += (camZ - oldPos)*-1*ob.speed;
			
			// The leading piece moves and the other is set exactly fonSize beyond it, so gaps
			// never build up.
			if(fonFirst[i])
			{
				ob.fonCopy.position = buffer;
				buffer.z += fonSize;
				ob.fon.position = buffer;
			}else
			{
				ob.fon.position = buffer;
				buffer.z += fonSize;
				ob.fonCopy.position = buffer;
			}
			
			i++;
		}
		
		oldPos = cam.position.z;
	}
}
