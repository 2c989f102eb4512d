using UnityEngine;

/// <summary>
/// Has no behaviour; it can work only as a tag component.
/// </summary>
public class FreeItem : MonoBehaviour {
    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
}
