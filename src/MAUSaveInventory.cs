/*
 * Serializable snapshot of one inventory: its ID and an item array whose length is set by the
 * constructor and whose slots start as null.
 */
using System;

[Serializable]
public class MAUSaveInventory
{
    public MAUSaveInventory()
    {
    }

    public MAUSaveInventory (int inventoryID, int numberOfItems)
    {
        this.inventoryID = inventoryID;
        items = new MAUSaveInventoryItem[numberOfItems];
    }

    public int inventoryID;
    public MAUSaveInventoryItem[] items;
}
