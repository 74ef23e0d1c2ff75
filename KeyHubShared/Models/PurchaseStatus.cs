/*
 * The outcomes CanPurchaseResponse.GetStatus reads from an add-to-cart answer.
 */
namespace KeyHubShared.Models;

public enum PurchaseStatus
{
    None = 0,
    Added,
    Adjusted,
    Rejected
}
