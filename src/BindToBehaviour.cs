using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Binds the targets of a Gameobject to other behaviours' enabled status:
///
///             sourceBehaviour1.enabled ||
///             sourceBehaviour2.enabled ||
///             sourceBehaviour3.enabled OR...
/// 
/// It's possible to bind a behaviour to itself (behTarget == behSource) to implement a kind of 'toggle switch' mechanism.
/// </summary>
public class BindToBehaviour : BindToSomething
{
    public List<Behaviour> sources = new List<Behaviour>();

    /// <summary>
    /// OR of the base result, which is always false, and the enabled flags of every source. An
    /// empty list yields false. A source that is also a target toggles itself: once it is disabled
    /// it stays off.
    /// </summary>
    protected override bool evaluate(){
        bool val = base.evaluate();
        foreach( Behaviour source in this.sources)
        {
            val = val || source.enabled;
        }
        return val;
    }
}
