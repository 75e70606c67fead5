/*
 * Draws an axis cross as editor gizmos at an object's position, sized by its local scale. All
 * three lines are yellow when the object is selected, and otherwise red, green and blue along x, y
 * and z.
 */
using UnityEngine;

public class DrawEmpty : MonoBehaviour
{
    private void OnDrawGizmosSelected()
    {
        DrawEmpty.drawGizmos(gameObject, true);
    }

    private void OnDrawGizmos()
    {
        DrawEmpty.drawGizmos(gameObject, false);
    }

    public static void drawGizmos(GameObject o, bool selected){
        DrawEmpty.drawGizmos(o.transform.position, selected, o.transform.localScale);
    }

    public static void drawGizmos(Vector3 position, bool selected, Vector3 scale = new Vector3())
    {
        // A scale whose components sum to zero, such as the default zero vector, becomes one unit
        // per axis so that the cross stays visible.
        if (scale.x + scale.y + scale.z == 0)
        {
            scale = Vector3.one;
        }

        
        if(selected)
        {
            Gizmos.color = Color.yellow;
        } else
        {
            Gizmos.color = Color.black;
        }
        

        if(!selected)
        {
            Gizmos.color = Color.red;
        }

        // Each line runs from minus to plus the scale on its own axis; for example, scale.x 2 at x
        // 5 draws the x line from 3 to 7.
        Vector3 p1 = new Vector3(position.x - scale.x, position.y, position.z);
        Vector3 p2 = new Vector3(position.x + scale.x, position.y, position.z);

        Gizmos.DrawLine(p1, p2);

        if(!selected)
        {
            Gizmos.color = Color.green; 
        }

        p1 = new Vector3(position.x, position.y - scale.y, position.z);
        p2 = new Vector3(position.x, position.y + scale.y, position.z);

        Gizmos.DrawLine(p1, p2);

        if(!selected)
        {
            Gizmos.color = Color.blue;
        }
        p1 = new Vector3(position.x, position.y, position.z - scale.z);
        p2 = new Vector3(position.x, position.y, position.z + scale.z);

        Gizmos.DrawLine(p1, p2);
    }
}
