/*
 * Records one cart item's purchase outcome: the cart's identity and type, the item code, and the
 * reason text.
 */
using KeyHubShared.Models;
using MudBlazor;
namespace CaltaBex.Classes
{
    public class PurchaseResponseStatus
    {
        public int CartId { get; set; }

        public WebShoppingCartType CartType { get; set; }

        public string ItemCode { get; set; }

        public string Reason { get; set; }

        /// <summary>
        /// MudBlazor's alert level.
        /// </summary>
        public Severity Severity { get; set; }
    }
}
