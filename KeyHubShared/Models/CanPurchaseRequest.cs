/*
 * Asks whether a customer may put QtyAdding of an item into a cart; CanPurchaseResponse carries
 * the answer.
 */
namespace KeyHubShared.Models;

public class CanPurchaseRequest
{
    public string ItemCode { get; set; }
    public string CustomerNo { get; set; }
    public string CustomerDiv { get; set; }
    public int QtyAdding { get; set; }
    public decimal Price { get; set; }
    public string Sender { get; set; }
    public int? CartID { get; set; }
    public string Command { get; set; }
}
