/*
 * Shows or hides the crow each frame from game state. Its children and its box collider are
 * switched together when its role's condition holds, and a crow with role None is always hidden.
 */
using UnityEngine;

public class Crow : MonoBehaviour {
    public Role role = Role.None;
    public string guid = "";

    public enum Role {
        None,
        TalkedToWife,
        GotBug,
        Drama
    };

    /// <summary>
    /// Each instance gets a fresh GUID string when it is constructed.
    /// </summary>
    public Crow() {
        guid = Pathfinding.Util.Guid.NewGuid().ToString();
    }

    // Use this for initialization
    private void Start () {
    }

    // Update is called once per frame
    private void Update () {
        bool show = false;

        if(role == Role.TalkedToWife) {
            show = (WoodwifeHouse.talkedAboutMan || Inventory.Item.byKey("goldbug").hadItEver);
        } else if(role == Role.GotBug) {
            show = Inventory.Item.byKey("goldbug").hadItEver;
        } else if(role == Role.Drama) {
            show = WoodmanHouse.comingHome;
        } else {
            show = false;
        }

        // Any exception from toggling the children or the collider is ignored. A crow without a
        // BoxCollider still has its children updated, since they are set first.
        try {
            for(int i=0; i<transform.childCount; i++) {
                transform.GetChild(i).gameObject.SetActive(show);
            }
            GetComponent<BoxCollider>().enabled = show;
        } catch {
        }
    }
}
