/*
 * Clickable ground that sends the player, if one exists, to the mouse position.
 */
using UnityEngine;

public class TouchableGround : Touchable
{
	public TouchableGround()
	{
		ignoreWhileWalking = false;
		canDrop = false;
		pointerName = "goto";
	}

	public override void onClick ()
	{
		base.onClick ();
		
		if ( Character.player != null ) {
			Character.player.goToMousePosition();
		}
	}
}
