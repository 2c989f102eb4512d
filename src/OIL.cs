/*
 * Acts as an oil pool. At start it records which mesh vertices carry the marker color, and
 * getEpicenter returns one of them at random, in world space, for bubbles to rise to. Rigidbodies
 * entering the trigger get heavy drag. Objects with the listed tags spawn a temporary splash clone
 * at the surface height. The object named SubCam gets the camera bubble effect attached to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OIL : MonoBehaviour{
	
	public Color colorForBubble = Color.red;
	public OILBubble[] bubbles;
	public ParticleSystem splash;
	public ParticleSystem cameraBubbles;
	
	private List < int > vertexIndexes;
	private Mesh mesh;
	
	private float lastTime;
	
	void Start(){
		collectSurfaceVertex();
	}
	
	void collectSurfaceVertex(){
		vertexIndexes = new List < int >();
		
		mesh = this.GetComponent< MeshFilter >().mesh;
		
		Color[] colors = mesh.colors;
		for(int i = 0; i < colors.Length; i++){
			// Matching uses exact color equality, so only vertices painted exactly colorForBubble
			// are collected.
			if ( colorForBubble.Equals( mesh.colors[i] ) ){
				vertexIndexes.Add(i);
			}
		}
	}
	
	public Vector3 getEpicenter(){
		// Integer Random.Range excludes its upper bound, so the index lies in 0..Count-1; at least
		// one marked vertex must exist.
		int randomIndex = Random.Range( 0, vertexIndexes.Count );
		return transform.TransformPoint( mesh.vertices[ vertexIndexes[randomIndex] ] );
	}
	
	void OnTriggerEnter(Collider other){
		if( other.rigidbody != null ){
			
			other.rigidbody.drag = 30f;
			other.rigidbody.angularDrag = 1f;
			
			if(other.tag == "Player" || other.tag == "Dynamic" || other.tag == "RagDoll"){
	
				Vector3 pos = other.transform.position;
				pos.y = splash.transform.position.y;
	
				GameObject obj = Instantiate(splash.gameObject,pos,splash.transform.rotation) as GameObject;
				ParticleSystem ps = obj.GetComponent < ParticleSystem >();
				ps.Play();
				// The clone is deactivated and destroyed after 2 seconds.
				StartCoroutine( "disableObj", ps.gameObject );
			}
			
			if(other.name == "SubCam"){
				Transform cameraTransform = Camera2D.getCamera().subCamera;
				if( cameraBubbles != null ){
					cameraBubbles.transform.parent = cameraTransform;
					cameraBubbles.transform.localPosition = new Vector3( 0f, -0.2f, 0.5f );
					cameraBubbles.Play();
				}
			}
		}
	}
	
	IEnumerator disableObj( GameObject obj ){
		yield return new WaitForSeconds(2);
		obj.SetActive(false);
		Destroy(obj);
	}
}
