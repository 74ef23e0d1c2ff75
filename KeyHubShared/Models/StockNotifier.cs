namespace KeyHubShared.Models;

/// <summary>
/// A request to e-mail RecipientEmail when an out-of-stock item comes back in stock.
/// </summary>
public class StockNotifier
{
    public int StockNotifierID { get; set; }
    public string CustomerNo { get; set; }
    public string ItemCode { get; set; }
    public string ItemCodeDesc { get; set; }
    public string Manufacturer { get; set; }
    public string NDC { get; set; }
    public int QuantityAvailable { get; set; }
    public DateTime DateAdded { get; set; }
    public string RecipientEmail { get; set; }
    public string WhoAdded { get; set; }
    public bool WasNotified { get; set; }
    public DateTime? WhenNotified { get; set; }
    public bool HasStockBeenReceived { get; set; }
    public DateTime? WhenReceived { get; set; }
    public bool IsMarkedDeleted { get; set; }
    /// <summary>
    /// The quantity to add to the cart from the notifications page.
    /// </summary>
    public int QuantityToAdd { get; set; }
}
