namespace KeyHubShared.Models;

/// <summary>
/// Whether a customer may buy an item of the given type (<see cref="WebCustomer.AllowedItemType"/>).
/// </summary>
public class AllowedItemTypeResult
{
    public bool Valid { get; set; }
}
