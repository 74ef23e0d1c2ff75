/*
 * Pairs a web item with its purchase response; both default to new, non-null instances.
 */
using KeyHubShared.Classes;
using KeyHubShared.Models;

namespace CaltaBex.Classes
{
    public class QuickOrderItem
    {
        public WebItem WebItem { get; set; } = new WebItem();
        public CanPurchaseResponse CanPurchaseResponse { get; set; } = new CanPurchaseResponse();
    }
}
