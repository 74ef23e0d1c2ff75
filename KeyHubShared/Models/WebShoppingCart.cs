namespace KeyHubShared.Models;

public class WebShoppingCart
{
    /// <summary>
    /// A cart whose total less its discount is below this does not qualify for checkout.
    /// </summary>
    private const decimal OrderMinimum = 150m;

    public int ShoppingCartHeaderID { get; set; }
    public string CustomerNo { get; set; }
    public WebShoppingCartType ShoppingCartType { get; set; }
    public List<WebItem> Items { get; set; } = new();
    public string PromoCode { get; set; }
    public decimal Discount { get; set; }
    public decimal StateTax { get; set; }
    public string CustomerPoNo { get; set; }
    public string OrderNote { get; set; }
    public string CannotDoSaturdayShippingReason { get; set; }

    /// <summary>
    /// Quantity in cart times DiscountMarkup1 over all items, before the discount.
    /// </summary>
    public decimal Total => Items.Sum(i => i.QuantityInCart * i.DiscountMarkup1);

    public bool IsOverMinimum() => Total - Discount >= OrderMinimum;
}
