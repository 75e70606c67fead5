/*
 * Enables its targets while any listed inventory item is currently carried, ORing each item's
 * currentlyCarrying flag onto the base condition.
 */
using UnityEngine;
using System.Collections.Generic;

public class BindToInventory : BindToSomething
{
    public List<string> items = new List<string>();

    protected override bool evaluate()
    {
        bool val = base.evaluate();
        foreach(string theKey in this.items)
        {
            val = val || Inventory.Item.byKey(theKey).currentlyCarrying;
        }
        return val;
    }
}
