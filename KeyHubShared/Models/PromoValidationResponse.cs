/*
 * A promo code and the discount amount it gives.
 */
namespace KeyHubShared.Models;

public class PromoValidationResponse
{
    public string PromoCode { get; set; }
    public decimal DiscountAmount { get; set; }
}
