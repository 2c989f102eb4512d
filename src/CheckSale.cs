/*
 * Requests a discount at start; each frame, shows the button and sets the timer to the remaining
 * time while the tier is above zero, otherwise hides it.
 */
using UnityEngine;

public class CheckSale : MonoBehaviour 
{
	public Timer timer;
	private bool done;
	private AnimatedButtonScale btn;
	void Start () 
	{
		btn = transform.GetComponent<AnimatedButtonScale>();
		UberMind.instance.discount.requestDiscount();
	}
	
	void Update () 
	{
		if (UberMind.instance.discount.tier > 0)
		{
			btn.show();
			timer.setTime( UberMind.instance.discount.timeLeft );
		}
		else
		{
			btn.hide();
		}
	}
}
