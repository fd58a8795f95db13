/*
 * Checks that setting an item status's icon path stores only its bare file name under Items/, and
 * that an empty path stays empty.
 */
using Xunit;

public class InventoryTests
{
    [Fact]
    public void StatusIconPathKeepsOnlyTheFileNameUnderItems()
    {
        MAUInventoryItemStatus status = new MAUInventoryItemStatus();
        status.IconImagePath = "art/icons/Key.png";
        Assert.Equal("Items/Key", status.IconImagePath);
        status.IconImagePath = "";
        Assert.Equal(string.Empty, status.IconImagePath);
    }
}
