using EltaVioShared.Classes;
using EltaVioShared.Models;

namespace CaltaBex.Classes
{
    public class QuickOrderItem
    {
        public WebItem WebItem { get; set; } = new WebItem();
        public CanPurchaseResponse CanPurchaseResponse { get; set; } = new CanPurchaseResponse();
    }
}
