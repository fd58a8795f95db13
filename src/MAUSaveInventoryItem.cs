/*
 * Serializable snapshot of one item: its name and an array of use-with counts, sized by the
 * constructor with slots that start empty.
 */
using System;

[Serializable]
public class MAUSaveInventoryItem
{
    public MAUSaveInventoryItem()
    {
    }

    public MAUSaveInventoryItem (string itemName, int numberOfItemTimesUsedWith)
    {
        this.itemName = itemName;
        timesUsedWith = new MAUSaveInventoryItemTimesUsedWith[numberOfItemTimesUsedWith];
    }

    public string itemName;
    public MAUSaveInventoryItemTimesUsedWith[] timesUsedWith;
}
