/*
 * Logs its message and finishes inside start, so the cutscene moves straight on to the next
 * action.
 */
using UnityEngine;

public class CA_HelloWorld : CutsceneAction
{
	public string message="Hello World";

	public CA_HelloWorld ()
	{
	}

	public override void start (Cutscene owner)
	{
		base.start (owner);

		Debug.Log(this.message);

		this.done = true;
	}
}
