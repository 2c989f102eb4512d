/*
 * Answers movement questions for the player from three Aura volumes: ground, side and cap. Each
 * activity maps by name to a rule about which volumes touch ground, slides or leg slides. The
 * manager also forwards material names and resets to the auras.
 */
using UnityEngine;

public class AuraManager : MonoBehaviour {
	
	public Aura ground;
	public Aura side;
	public Aura cap;
	[HideInInspector]
	public bool onRope;
	
	
	bool output;
	
	public bool canI(PlayerActivity activity)
	{
		// Dispatch builds "can" plus the enum name, so any PlayerActivity value not listed,
		// including a renamed one, falls to the default and is allowed.
		switch( "can"+activity.ToString())
		{
		case "canRun":
		return canRun();
		case "canCatch":
			return canCatch();
		case "canJump":
			return canJump();
		case "canJumpForward":
			return canJumpForward();
		case "canJumpUp":
			return canJumpUp();
		case "canJumpBackward":
			return canJumpBackward();
		case "canWallSmack":
			return canWallSmack();
		default:
			return true;
		}
	}
	
	public string getGroundMatName()
	{
		return ground.getMaterialName();
	}
	
	public string getWallMatName()
	{
		return side.getMaterialName();
	}
	
	/// <summary>
	/// The ground aura is reset before its collider is turned off, so its flags and counts do not
	/// depend on exit events from the disabled trigger.
	/// </summary>
	public void disableGround()
	{
		ground.resetGround();
		ground.collider.enabled = false;
	}
	
	public void enableGround()
	{
		ground.collider.enabled = true;
	}
	
	/// <summary>
	/// The side aura is reset with resetGround, which clears only its ground state and leaves its
	/// slide counts.
	/// </summary>
	public void resetAuras()
	{
		ground.resetGround();
		side.resetGround();
	}
	
	public void resetGroundAura()
	{
		ground.resetGround();
	}
	
	public void resetSideAura()
	{
		side.resetGround();
	}
	
	public Transform getWall()
	{
		return side.getWall();
	}
	
	
	#region Jump Conditions**********************************************
	
	/// <summary>
	/// Priority order: plain ground 1, leg slide 2, slide 3, nothing 0. Touching ground and a slide
	/// together reports 1.
	/// </summary>
	public int getGroundType()
	{
		if(ground.isOnGround())
		{
			return 1;
		}else
		if(ground.isOnLegSlide())
		{
			return 2;
		}else
		if(ground.isOnSlide())
		{
			return 3;
		}else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Wall smack needs the ground aura free while both side and cap touch plain ground; slides on
	/// side or cap do not count.
	/// </summary>
	bool canWallSmack()
	{
		if(!groundTouch()&&side.isOnGround()&&cap.isOnGround())
		{
			return true;
		}
		return false;
	}
	
	bool canRun()
	{
		if(ground.isOnGround() || ground.isOnLegSlide())
		{
			if(!sideTouch())
			{
				return true;
			}
		}
		return false;
		
	}
	
	/// <summary>
	/// Catching needs something at the side and nothing at the cap, regardless of ground.
	/// </summary>
	bool canCatch()
	{
		if(!capTouch()&&sideTouch())
		{
			return true;
		}
		return false;
	}
	
	bool canJump()
	{
		if(canJumpForward()||canJumpBackward()||canJumpUp())
		{
			return true;
		}
		return false;
	}
	
	bool canJumpForward()
	{
		if(ground.isOnGround() || ground.isOnLegSlide())
		{
			if(!sideTouch()&&!capTouch())
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Jumping up needs footing plus either something at the side or an idle platform.
	/// </summary>
	bool canJumpUp()
	{
		if(ground.isOnGround() || ground.isOnLegSlide())
		{
			if(sideTouch()||ground.isOnIdlePanel())
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Jumping backward needs the ground aura free while both side and cap are blocked.
	/// </summary>
	bool canJumpBackward()
	{
		if(!groundTouch()&&sideTouch()&&capTouch())
		{
			return true;
		}
		return false;
	}
	#endregion************************************************************
	
	/// <summary>
	/// Clears the side aura's ground, slide and leg slide state, so sideTouch is false until the
	/// side aura's next Stay.
	/// </summary>
	public void resetCanCatch()
	{
		side.resetGround();
		side.resetSlide();
		side.resetLegSlide();
	}
	
	bool groundTouch()
	{
		if(ground.isOnGround()||ground.isOnSlide()||ground.isOnLegSlide())
		{
			return true;
		}
		return false;
	}
	
	bool sideTouch()
	{
		if(side.isOnGround()||side.isOnSlide()||side.isOnLegSlide())
		{
			return true;
		}
		return false;
	}
	
	bool capTouch()
	{
		if(cap.isOnGround()||cap.isOnSlide()||cap.isOnLegSlide())
		{
			return true;
		}
		return false;
	}
	
}
