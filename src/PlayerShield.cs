/*
 * Shows a tinted, translucent shield around the player. enableShield picks a colour by ShieldType
 * and starts the pulse. Update then swings the alpha by 25% either way and the scale by 10% either
 * way on each frame. The shield switches off through disableShield or when the player dies. Button
 * reads type to let GroundTraps shields ignore ground traps.
 */
using UnityEngine;

public class PlayerShield : MonoBehaviour {
	public ShieldType type;
	private bool pulse;
	private Vector3 defScale;
	private float defAlpha;


	void Start () {
		defScale = transform.localScale;
	}

	public void enableShield(ShieldType _type){
		Color col = Color.white;
		col.a = 0f;
		if(_type == ShieldType.Fire){
			col = new Color(1f,0f,0f,0.15f);
		}else if(_type == ShieldType.Electric){
			col = new Color(0f,0f,1f,0.15f);
		}else if(_type == ShieldType.Poison){
			col = new Color(0f,1f,0f,0.15f);
		}else if(_type == ShieldType.Kittens){
			col = new Color(1f,0f,0.67f,0.15f);
		}else if(_type == ShieldType.GroundTraps){
			col = new Color(0.78f,0f,0.86f,0.15f);
		}
		renderer.material.SetColor("_Color",col);
		renderer.enabled = true;
		type = _type;
		defAlpha = col.a;
		pulse = true;
	}

	void Update(){
		if(pulse){
			float pingPong = Mathf.PingPong(Time.time*2.5f,1);
			// PingPong over 0.2 minus 0.1 gives a value from -0.1 to 0.1, repeating about every
			// 1.3 seconds.
			float scalePulse = Mathf.PingPong(Time.time*.3f,.2f)-.1f;
			Color col = renderer.material.GetColor("_Color");
			col.a = Mathf.Lerp(defAlpha-defAlpha*.25f,defAlpha+defAlpha*.25f,pingPong);
			renderer.material.SetColor("_Color",col);
			transform.localScale = defScale+defScale*scalePulse;

			if (Player.obj.isDie){
				disableShield();
			}
		}
	}
	
	public void disableShield(){
		type = ShieldType.None;
		renderer.enabled = false;
		pulse = false;
	}
}
