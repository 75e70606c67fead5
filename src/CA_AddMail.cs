/*
 * Adds the object returned by ObjectCopier.Clone on its mail to the current save game, and
 * finishes once that object's read flag becomes true.
 */
using UnityEngine;


public class CA_AddMail : CutsceneAction
{
	protected Mail copy;
	public Mail mail = new Mail();

	public override void start (Cutscene owner)
	{
		base.start (owner);
		copy = ObjectCopier.Clone<Mail>(mail);
		SaveGame.current.add (copy);
	}

	public override void update (Cutscene owner)
	{
		base.update (owner);
		done = copy.read;
		if (done) {
			copy = null;
		}
	}
}
