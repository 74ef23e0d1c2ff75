namespace KeyHubShared.Models;

public class SalesOrderLine
{
    public string ItemCode { get; set; }
    public string NDC { get; set; }
    public string NormalizedDescription { get; set; }
    public string Size { get; set; }
    public int QuantityOrdered { get; set; }
    public decimal DiscountMarkup1 { get; set; }
    /// <summary>
    /// The quantity to add to the cart again.
    /// </summary>
    public int QuantityAllowed { get; set; }
}
