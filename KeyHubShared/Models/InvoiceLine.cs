namespace KeyHubShared.Models;

public class InvoiceLine
{
    public string ItemCode { get; set; }
    public string NDC { get; set; }
    public string NormalizedDescription { get; set; }
    public string Size { get; set; }
    public int QuantityShipped { get; set; }
    /// <summary>
    /// The item's current price for the customer.
    /// </summary>
    public decimal DiscountMarkup1 { get; set; }
    /// <summary>
    /// The quantity to add to the cart again.
    /// </summary>
    public int QuantityAllowed { get; set; }
}
