namespace KeyHubShared.Models;

/// <summary>
/// An open (not yet invoiced) order.
/// </summary>
public class SalesOrder
{
    public string SalesOrderNo { get; set; }
    public string CustomerPONo { get; set; }
    public DateTime OrderDate { get; set; }
    public List<SalesOrderLine> Items { get; set; } = new();

    public decimal GetOrderTotal() => Items.Sum(i => i.QuantityOrdered * i.DiscountMarkup1);
}
