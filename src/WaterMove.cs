/*
 * Bakes per-vertex colors into the water mesh at start by casting rays along each vertex normal
 * and measuring distances to non-trigger colliders. Red marks vertices within 0.1 of a hit. Blue
 * holds the smallest hit distance divided by waterDeep. Alpha is scaled by waterOpacity. Every
 * frame it scrolls the main and foam textures.
 */
using UnityEngine;

public class WaterMove : MonoBehaviour{
	
	public bool shootOnce = false;
	
	public float scrollSpeed = 0.1f;
	public float foamScrollSpeed = 0.05f;
	public float waterOpacity = 0.5f;
	public float waterDeep = 1f;
	
	private Color[] colors;
	private Mesh mesh;
	
	void Start () {
		MeshFilter mf = transform.GetComponent<MeshFilter>();
		mesh = mf.mesh;
		
		Vector3[] vertices = mesh.vertices;
						
		colors = new Color[vertices.Length];
		
		Vector3[] normals = mesh.normals;
		
		for (int i=0;i<mesh.vertexCount;i++){
			
			Vector3 vertexPosition = transform.TransformPoint (mesh.vertices[i]);
						
			colors[i] = Color.blue;
			
			RaycastHit[] hits;
			
			Vector3 directionRay = transform.rotation * normals[i];
			Debug.DrawRay( vertexPosition, directionRay );
			
			// The ray starts 500 units out along the normal and casts back 1000, so it passes
			// through the vertex and reaches 500 units beyond it.
			Vector3 raysStart = vertexPosition + directionRay *500f;
			
			hits = Physics.RaycastAll (raysStart, -directionRay, 1000.0f);
			
			for ( int n = 0; n < hits.Length; n++){
				
				if(hits[n].collider.isTrigger){
					continue;
				}
				
				float distance = Vector3.Distance(hits[n].point, vertexPosition);
				float distToCastPos = Vector3.Distance(hits[n].point, raysStart);
				float vertexDistToCastPos = Vector3.Distance(vertexPosition,raysStart);
				
				// This hit lies between the ray start and the vertex, meaning geometry sits above
				// the vertex along its normal.
				if( vertexDistToCastPos > distToCastPos ){
					Color blueness = Color.blue;
					blueness.a = 0.0f;
					colors[i] = colors[i] + blueness;
					
					if(hits[n].collider.tag == "Shore"){
						colors[i].a = 0.05f;
					}
					
				} else if (distance < 0.1f){
					Color redness = Color.red;
					redness.a = 0.0f;
					colors[i] = colors[i] + redness;
				}
				
				// For example, with waterOpacity 0.5, alpha 1 and distance 0.2, the minimum is 0.2
				// and the alpha becomes 0.4.
				colors[i].a = Mathf.Min( colors[i].a, distance )/waterOpacity;
				if( colors[i].b != 0 ){
					colors[i].b = Mathf.Min( colors[i].b, distance/waterDeep);
				} else {
					colors[i].b = distance/waterDeep;
				}
				
				
				// shoot once phase
				if( shootOnce ){
					break;		
				}
			}
			
		}
		
		mesh.colors = colors;
	}
	
	void Update () {
		float offset = Time.time * scrollSpeed;	
		float foamOffset = Time.time * foamScrollSpeed;

		renderer.material.SetTextureOffset("_MainTex", new Vector2(0,offset));
		renderer.material.SetTextureOffset("_Foam", new Vector2(foamOffset*2,foamOffset*2));
	}
	
}
