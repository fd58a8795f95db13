/*
 * Serializable record of how many times an item was used with one other named item.
 */
using System;

[Serializable]
public class MAUSaveInventoryItemTimesUsedWith
{
    public MAUSaveInventoryItemTimesUsedWith()
    {
    }

    public MAUSaveInventoryItemTimesUsedWith (string otherItemName, int usedTimes)
    {
        this.otherItemName = otherItemName;
        this.usedTimes = usedTimes;
    }

    public string otherItemName;
    public int usedTimes;
}
