using System.Globalization;

namespace KeyHubShared.Models;

/// <summary>
/// One catalog item as priced for a customer, also the line of a shopping cart.
/// </summary>
public class WebItem
{
    /// <summary>
    /// An item whose expiration date falls within this many months of today is short-dated.
    /// </summary>
    private const int ShortDateMonths = 6;

    public string ItemCode { get; set; }
    public string NDC { get; set; }
    public string UPC { get; set; }
    public string NormalizedDescription { get; set; }
    public string Brand { get; set; }
    public string ManufacturerDescription { get; set; }
    public string Size { get; set; }
    public string Strength { get; set; }
    public string Form { get; set; }
    public string Color { get; set; }
    public string ImageFileURL { get; set; }

    public decimal DiscountMarkup1 { get; set; }
    public decimal SalePrice { get; set; }
    public bool IsOnSale { get; set; }
    public decimal SuggestedRetailPrice { get; set; }

    public int QuantityAvailable { get; set; }
    public int QuantityInCart { get; set; }
    /// <summary>
    /// The quantity the next add puts into the cart; an add resets it to 1.
    /// </summary>
    public int QuantityAdding { get; set; } = 1;
    public int DailyLimit { get; set; }

    /// <summary>
    /// DEA schedule of a controlled substance: 2 for CII, 3 to 5 for CIII-CV, 0 when not controlled.
    /// </summary>
    public int DEASchedule { get; set; }
    public bool Refrigerated { get; set; }
    public bool IsGroundOnly { get; set; }
    public bool IsOTC { get; set; }
    public bool IsCallRep { get; set; }
    public bool IsFavorite { get; set; }
    public string AllowReturns { get; set; }
    public DateTime? ExpirationDate { get; set; }

    public bool IsC2() => DEASchedule == 2;

    public bool IsRefrigerated() => Refrigerated;

    /// <summary>
    /// Ground-only items go to the Ground cart, which the cart container creates from IsGroundOnly
    /// once the item is neither C2 nor refrigerated; a refrigerated item stays with the refrigerated
    /// cart, so it is not ground-shipped.
    /// </summary>
    public bool MustShipGround() => IsGroundOnly && !IsRefrigerated();

    public bool IsOutOfStock() => QuantityAvailable <= 0;

    /// <summary>
    /// True for an item expiring within six months, and still true once it has expired.
    /// </summary>
    public bool IsShortDate() => ExpirationDate != null && ExpirationDate < DateTime.Today.AddMonths(ShortDateMonths);

    /// <summary>
    /// DiscountMarkup1 divided by the count that leads Size ("100" or "100 EA" gives a hundredth);
    /// the price itself when Size starts with no positive number.
    /// </summary>
    public decimal GetPricePerUnit()
    {
        var count = new string((Size ?? "").TrimStart().TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
        return decimal.TryParse(count, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var units) && units > 0
            ? DiscountMarkup1 / units
            : DiscountMarkup1;
    }
}
