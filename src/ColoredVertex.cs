/*
 * Logs the index and color of each vertex of the attached mesh once at start.
 */
using UnityEngine;

public class ColoredVertex : MonoBehaviour{
	
	void Start () {
		MeshFilter mf = transform.GetComponent<MeshFilter>();
		Mesh mesh = mf.mesh;
		
		for(int i = 0; i < mesh.colors.Length; i++){
			
			Debug.Log( i+"=="+mesh.colors[i] );
			
		}
	}
	
	void Update () {
	
	}
}
