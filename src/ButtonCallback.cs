/*
 * Forwards TurnOn to the linked button as a checkpoint press, when a button is set.
 */
using UnityEngine;

public class ButtonCallback : ObjActivator {
	public Button button;

	public override void TurnOn (Collider _other = null, bool fromCheckpoint = false){
		if(button != null){
			button.clickIfCan(true);
		}
	}
}
