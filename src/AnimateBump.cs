/*
 * Scrolls textures on one material of this object's renderer over time. The spec flag takes
 * precedence. Otherwise either the normal map or the main texture moves, and the illumination map
 * moves too when its flag is set.
 */
using UnityEngine;

public class AnimateBump : MonoBehaviour {

	public bool isNormal;
	public bool wihIllumin;
	public bool isSpec;
	
	private Material mat;
	public int index = 1;
	public float xSpeed = 8.0f;
	public float ySpeed = 6.0f;
	
	// Use this for initialization
	void Start () 
		{
			mat = renderer.materials[index];
		}
	
	// Update is called once per frame
	void Update () 
		{
			// Offsets grow linearly with elapsed time, with speeds in hundredths of a UV unit per
			// second. An xSpeed of 8 gives 0.08 per second, so a full texture width passes every
			// 12.5 seconds.
			float offsetX = Time.time * xSpeed/100;
			float offsetY = Time.time * ySpeed/100;
			
			if(isSpec)
			{
				// The Y-derived offset goes into the horizontal component and the X-derived one
				// into the vertical.
				mat.SetTextureOffset ("_SpecMap", new Vector2(offsetY, offsetX));	
			}else{
				if(isNormal)
					mat.SetTextureOffset ("_BumpMap", new Vector2(offsetY, offsetX));	
				else mat.SetTextureOffset ("_MainTex", new Vector2(offsetY, offsetX));	
			
				if(wihIllumin)
					mat.SetTextureOffset ("_Illum", new Vector2(offsetY, offsetX));	
			}
		
			
		}
}
