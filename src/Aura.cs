/*
 * Tracks what one trigger volume around the player touches: ground, slides, water, rope and idle
 * platforms, plus which side the last ground object lies on. OnTriggerEnter and OnTriggerExit
 * count overlapping Ground, Slide and LegSlide colliders, and OnTriggerStay raises the state
 * flags. Those three flags clear only when their count drops to zero, so leaving one of two
 * overlapping grounds keeps the aura grounded. The reset methods let an owner clear state by hand.
 */
using UnityEngine;

public class Aura : MonoBehaviour
	{
	bool onGround;
	bool onIdlePanel;
	bool inWater;
	bool onRope;
	bool onSlide;
	bool onLegSlide;
	/// <summary>
	/// wallTouch and groundTouch are 1 when the touched object has greater z or y than this aura,
	/// -1 otherwise, and 0 once all ground is left.
	/// </summary>
	int wallTouch;
	int groundTouch;
	int slideTouch;
	int legSlideTouch;
	Transform wall;
	Transform ground;

    int groundCount; //ground triggers count

	float groundCollisionSpeed;
	bool bigFall;
	string materialName;
	
	public bool isOnGround() {return onGround;}
	public bool isOnIdlePanel() {return onIdlePanel;}
	public bool isOnSlide() {return onSlide;}
	public bool isOnLegSlide() {return onLegSlide;}
	public bool isInWater() {return inWater;}
	public bool isOnRope() {return onRope;}
	public int getWallTouch() {return wallTouch;}
	public Transform getWall() {return wall;}
	public Transform getGround() {return ground;}
	public string getMaterialName() {return materialName;}
	
	public void setOnIdlePanel(bool _mark) {onIdlePanel = _mark;}
	
	/// <summary>
	/// Enter only counts overlaps; the matching flags are raised by OnTriggerStay.
	/// </summary>
	void OnTriggerEnter(Collider other)
		{
		if(other.tag == "Ground")
		{
			groundCount++;
		}else
		if(other.tag == "LegSlide")
		{
			legSlideTouch++;
		}else
		if(other.tag == "Slide")
		{
			slideTouch++;
		}
	}
		
		
	void OnTriggerStay(Collider other)
		{
			if(other.tag == "Ground")
			{
				// Every Ground collider in contact runs this, so with several grounds the last one
				// processed sets materialName, wall and ground.
				setMatName(other);
				onGround = true;
				checkGroundTouch(other.transform);
				checkWallTouch(other.transform);
			}else
			if(other.tag == "Water")
			{
				inWater = true;
			}else
			if(other.tag == "Rope")
			{
				onRope = true;
			}else
			if(other.tag == "IdlePlatform")
			{
				onIdlePanel = true;
			}else
			if(other.tag == "Slide")
			{
				setMatName(other);
				onSlide = true;
			}else
			if(other.tag == "LegSlide")
			{
				setMatName(other);
				onLegSlide = true;
			}
		}
		
	/// <summary>
	/// A collider with no physics material reports Default, while an empty name means nothing is
	/// touched.
	/// </summary>
	void setMatName(Collider _other)
	{
		if(_other.sharedMaterial != null)
		{
			materialName = _other.sharedMaterial.name;
		}else
		{
			materialName = "Default";
		}
	}
	
	/// <summary>
	/// Clears the count and flag without waiting for exits. A ground still overlapping raises
	/// onGround again on its next Stay, and its later exit is clamped so the count cannot go below
	/// zero.
	/// </summary>
	public void resetGround()
	{
		groundCount = 0;
		materialName = string.Empty;
		onGround = false;
	}
	
	public void resetSlide()
	{
		slideTouch = 0;
		materialName = string.Empty;
		onSlide = false;
	}
	
	public void resetLegSlide()
	{
		legSlideTouch = 0;
		materialName = string.Empty;
		onLegSlide = false;
	}
		
		void OnTriggerExit(Collider other)
		{
		if(other.tag == "Ground")
			{
            // The material name is cleared on every Ground exit, even when other grounds remain,
            // until the next Stay restores it.
            materialName = string.Empty;
				groundCount--;
                if (groundCount < 0) groundCount = 0;

                if (groundCount == 0)
                {
                    onGround = false;
                    groundTouch = 0;
                    wallTouch = 0;
                }
			}else
				if(other.tag == "Water")
				{
					inWater = false;
					
				}else
				if(other.tag == "Rope")
				{
					onRope = false;
				}else
				if(other.tag == "IdlePlatform")
				{
					onIdlePanel = false;
				}else
				if(other.tag == "Slide")
				{
					slideTouch--;
					if(slideTouch < 0) slideTouch = 0;
					if(slideTouch == 0)
					{
						materialName = string.Empty;
						onSlide = false;
					}
				}else
				if(other.tag == "LegSlide")
				{
					legSlideTouch--;
					if(legSlideTouch < 0) legSlideTouch = 0;
					if(legSlideTouch == 0)
					{
						materialName = string.Empty;
						onLegSlide = false;
					}
				}
				
			
			
			
		}
		
		void checkWallTouch(Transform obj)
		{
			// The side is judged by z position alone.
			if(transform.position.z < obj.position.z)
			{
				wallTouch = 1;
			}else
			{
				wallTouch = -1;
			}
			
			wall = obj;
		}
		
		void checkGroundTouch(Transform obj)
		{
			if(transform.position.y < obj.position.y)
			{
				groundTouch = 1;
			}else
			{
				groundTouch = -1;
			}
			
			ground = obj;
		}
		
		
	
	}
