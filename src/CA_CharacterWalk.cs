/*
 * Walks a character to the position of targetPosition and finishes when goToPosition calls back.
 * If no character is set it uses Character.player. If there is still none, it logs a warning and
 * finishes at once so the cutscene goes on.
 */
using UnityEngine;

public class CA_CharacterWalk : CutsceneAction
{
    public Character character;
    public Transform targetPosition;

    public CA_CharacterWalk()
    {
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        // The fallback is written into the field, so later runs keep that same character.
        if (character == null)
            character = Character.player;
        if (character == null)
        {
            Debug.LogWarning(GetType().Name + ": Character not found.");
            this.done = true;
            return;
        }
        this.character.goToPosition(targetPosition.position, new Utils.Callback(onTravelComplete));
    }

    protected void onTravelComplete()
    {
        this.done = true;
    }
}
