namespace KeyHubShared.Models;

/// <summary>
/// The answer to a <see cref="CanPurchaseRequest"/>: how much of the item may go into the cart, and why not more.
/// </summary>
public class CanPurchaseResponse
{
    public string ItemCode { get; set; }
    public int CartID { get; set; }
    public bool Allowed { get; set; }
    public decimal QuantityRequested { get; set; }
    public decimal QuantityAllowed { get; set; }
    public List<string> AdjustmentReasons { get; set; } = new();
    public List<string> RejectionReasons { get; set; } = new();

    /// <summary>
    /// Reads the answer as the cart does when adding: allowed in full is Added, allowed in part Adjusted,
    /// otherwise Rejected; None while no answer (no item) is held.
    /// </summary>
    public PurchaseStatus GetStatus()
    {
        if (string.IsNullOrEmpty(ItemCode))
        {
            return PurchaseStatus.None;
        }

        if (Allowed && QuantityRequested == QuantityAllowed)
        {
            return PurchaseStatus.Added;
        }

        if (Allowed && QuantityAllowed > 0)
        {
            return PurchaseStatus.Adjusted;
        }

        return PurchaseStatus.Rejected;
    }
}
