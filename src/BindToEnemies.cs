using UnityEngine;

/// <summary>
/// Binds the activation of components of a Gameobjects to the condition number of Enemies.
/// </summary>
public class BindToEnemies : BindToSomething
{
    public bool ifLess = false;
    public bool ifGreater = false;
    public bool ifEqual = true;

    public int than;

    /// <summary>
    /// True when the number of active, enabled Enemy objects fits any enabled comparison. For
    /// example, ifLess with than = 1 fires when no enemies are left.
    /// </summary>
    protected override bool evaluate()
    {
        int count = 0;
        // Searches the whole scene every frame.
        foreach(Enemy enemy in FindObjectsOfType<Enemy>())
        {
            if(enemy.isActiveAndEnabled)
            {
                count++;
            }
        }

        if(this.ifEqual && count == this.than)
        {
            return true;
        }

        if(this.ifLess && count < this.than)
        {
            return true;
        }

        if(this.ifGreater && count > this.than)
        {
            return true;
        }

        return false;
    }
}
