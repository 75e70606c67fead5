/*
 * Marks a named point in a cutscene: it carries an id, sets a yellow editorColor and finishes the
 * moment it starts.
 */
using UnityEngine;


public class CA_Chaptermark : CutsceneAction
{
    public string id = "";

    public CA_Chaptermark()
    {
        this.editorColor = new Color(0.9f, 0.9f, 0f);
    }

    public override void start(Cutscene owner)
    {
        base.start(owner);
        this.done = true;
    }
}
