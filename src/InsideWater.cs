/*
 * Switches camera fog and player state when the camera or the player enters or leaves this water
 * volume. Separate counters track how many of this object's trigger colliders each of them
 * overlaps. Entry effects run on the first overlap, and exit effects run once the last overlap
 * ends. Entering gives the player drag, a dive, a bubble effect and a looped underwater sound.
 * Leaving removes the drag, restores the ambience theme and makes the player jump out.
 */
using UnityEngine;

public class InsideWater : MonoBehaviour{
	
	private Color defFogColor;
	private Camera2D camScr ;
	private BoxCollider[] colliders;
	private int playerCollisions =0 , cameraCollisions = 0;
	
	public Color waterColor;
	public GameObject bubbles;
	
	void Start () {
		colliders = GetComponents <BoxCollider>();
	}
	
	void OnTriggerEnter(Collider other) {
		camScr = Camera2D.obj;
		Player player = Player.getPlayer();
		
		if (other.tag == "MainCamera"){
			
			cameraCollisions++;
			
			if (cameraCollisions > 1) {
				return;
			}
			
			if (!camScr.underwater) {
				// The current fog color is saved before switching, so turnCameraView(false) can
				// restore it later.
				defFogColor = RenderSettings.fogColor;
				turnCameraView(true);
			}
		}
		if (other.tag == "Player"){
			playerCollisions++;
			
			if(playerCollisions > 1) {
				return;
			}
			
			player.dive();
			player.rigidbody.drag = 10f;
			
			GameObject go = Instantiate( bubbles, other.transform.position, bubbles.transform.rotation ) as GameObject;
			Bubbles bu = go.GetComponent< Bubbles >();
			bu.setTarget(player.rigidbody);
			
			SoundManager.obj.playLoopedAudio("Underwater", ChannelType.Ambience, 0.3f );
		}
	}
	
	void OnTriggerStay(Collider other) {
		if (other.tag=="Player") {
			Player player = Player.getPlayer();

			// Re-applies drag and the dive on each stay callback while the player is inside but
			// not flagged as in water.
			if (!player.isInWater) {
				player.rigidbody.drag = 10f;
				Debug.Log("Dive");
				player.dive();
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		
		camScr = Camera2D.obj;
		Player player = Player.getPlayer();
		
		if (other.tag == "MainCamera" && camScr.underwater) {
			
			cameraCollisions--;
			
				if (cameraCollisions > 0) {
					return;
				}
				
				cameraCollisions = 0;
				
				turnCameraView(false);
		} if (other.tag=="Player"){
			
			playerCollisions--;
			
			if (playerCollisions > 0) {
				return;
			}
			playerCollisions = 0;
			player.rigidbody.drag = 0f;
			SoundManager.obj.playAmbienceTheme();
			player.jumpFromWater();
		}
	}
	
	bool isPointInColliders( Vector3 _pos ){
		bool result = false;
		foreach(BoxCollider box in colliders){
			if( box.bounds.Contains(_pos)){
				result = true;
			}
		}
		return result;
	}
	
	void turnCameraView(bool inside = true){
		if(inside){
			camScr.insideWater();
			RenderSettings.fogColor = waterColor;
			RenderSettings.fogStartDistance = -3f;
			RenderSettings.fogEndDistance = 17.5f;		
		}else{
			camScr.outsideWater();
			RenderSettings.fogColor = defFogColor;
			RenderSettings.fogStartDistance = 38f;
			RenderSettings.fogEndDistance = 40f;
		}
	}
}
