/*
 * Unit tests of business rules with no rendering and no store host: purchase status,
 * controlled-substance eligibility, splitting a search term into name and strength, state sales
 * tax, cart totals against the order minimum, short-dated and out-of-stock items, price per unit,
 * and sales order totals. Each test builds model objects directly and checks one method's result.
 */
using CaltaBex.Classes;
using KeyHubShared.Classes;
using KeyHubShared.Models;
using Xunit;

namespace CaltaBex.Tests;

public class SharedRulesTests
{
    // Purchase status, read as WebShoppingCartContainer.AddItemToCart reads the answer.
    [Theory]
    [InlineData(null, false, 0, 0, PurchaseStatus.None)]
    [InlineData("100", true, 5, 5, PurchaseStatus.Added)]
    [InlineData("100", true, 5, 2, PurchaseStatus.Adjusted)]
    [InlineData("100", true, 5, 0, PurchaseStatus.Rejected)]
    [InlineData("100", false, 5, 5, PurchaseStatus.Rejected)]
    public void CanPurchaseResponse_GetStatus(string itemCode, bool allowed, int requested, int quantityAllowed, PurchaseStatus expected)
    {
        // No item code gives None; allowed at the full quantity gives Added; allowed at less, 2 of
        // 5, gives Adjusted; allowed at 0 gives Rejected; not allowed gives Rejected even at the
        // full quantity.
        var response = new CanPurchaseResponse
        {
            ItemCode = itemCode, Allowed = allowed, QuantityRequested = requested, QuantityAllowed = quantityAllowed
        };

        Assert.Equal(expected, response.GetStatus());
    }

    // Allowed item types: a controlled item needs the approval for its schedule and a dispense
    // report younger than 365 days.
    [Theory]
    [InlineData(100, true)]
    [InlineData(364, true)]
    [InlineData(365, false)]
    public void ControlledAccess_EndsWhenTheDispenseReportIs365DaysOld(int reportAgeDays, bool current)
    {
        // Both approvals are held, so only the report's age decides: 364 days old is still current
        // and 365 is not.
        var customer = new WebCustomer
        {
            CanPurchaseC2 = true, CanPurchaseC3To5 = true, DispenseReportDate = DateTime.Today.AddDays(-reportAgeDays)
        };

        Assert.Equal(current, customer.C2Eligible());
        Assert.Equal(current, customer.AllowedItemType(new WebItem { DEASchedule = 2 }).Valid);
        Assert.Equal(current, customer.AllowedItemType(new WebItem { DEASchedule = 4 }).Valid);
        // An item with no schedule set stays allowed whatever the report's age.
        Assert.True(customer.AllowedItemType(new WebItem()).Valid);
    }

    [Fact]
    public void ControlledAccess_FollowsTheApprovalForTheSchedule()
    {
        // Only the schedule 3 to 5 approval and a 30-day-old report: schedule 2 is refused and
        // schedule 3 allowed.
        var customer = new WebCustomer { CanPurchaseC3To5 = true, DispenseReportDate = DateTime.Today.AddDays(-30) };

        Assert.False(customer.C2Eligible());
        Assert.False(customer.AllowedItemType(new WebItem { DEASchedule = 2 }).Valid);
        Assert.True(customer.AllowedItemType(new WebItem { DEASchedule = 3 }).Valid);
    }

    // Strength search: a last word that starts with a digit is the strength.
    [Theory]
    [InlineData("Levo 25", "levo", "25")]
    [InlineData("levo", "levo", "")]
    [InlineData("Levo Thyroxine 0.5MG", "levo thyroxine", "0.5MG")]
    [InlineData("00093", "00093", "")]
    public void SearchTermProcessor_SplitsOffTheStrength(string term, string name, string strength)
    {
        // The name comes back lowercased and the strength as typed, so "Levo Thyroxine 0.5MG"
        // gives "levo thyroxine" and "0.5MG". A single word, even an all-digit one like 00093,
        // stays the name with an empty strength.
        Assert.Equal((name, strength), new Helper().SearchTermProcessor(term));
    }

    // State sales tax. (Which cart an item goes to is tested through the cart container in CatalogTests.)
    [Theory]
    [InlineData("OH", 5.75, false)]
    [InlineData("OR", 0, true)]
    public void States_GiveTheStateSalesTaxInPercent(string abbreviation, double rate, bool exempt)
    {
        var state = new States().GetStateByAbbreviation(abbreviation);

        // StateTaxAmount is a percent, such as 5.75 for OH; an exempt state has 0.
        Assert.Equal((decimal)rate, state.StateTaxAmount);
        Assert.Equal(exempt, state.IsStateTaxExempt);
    }

    [Fact]
    public async Task StateTax_OfACartCountsOnlyItsNonOtcItems()
    {
        // The non-OTC item counts 2 × 50 = 100, while the OTC item's 4 × 10 = 40 is left out, and
        // 5.75% of 100 gives 5.75.
        var cart = new WebShoppingCart
        {
            Items = { new WebItem { QuantityInCart = 2, DiscountMarkup1 = 50m }, new WebItem { QuantityInCart = 4, DiscountMarkup1 = 10m, IsOTC = true } }
        };

        // The tax is both returned and stored on the cart's StateTax.
        Assert.Equal(5.75m, await new WebShoppingCartContainer(null).GetStateTaxAmount(cart, 5.75m));
        Assert.Equal(5.75m, cart.StateTax);
    }

    [Fact]
    public void States_UnknownAbbreviationGivesNull()
    {
        // An abbreviation not in the table yields null rather than throwing.
        Assert.Null(new States().GetStateByAbbreviation("XX"));
    }

    // Cart total and the $150 order minimum, which the discount counts against.
    [Fact]
    public void Cart_TotalLessDiscountMustReachTheMinimum()
    {
        // 3 × 40 + 1 × 40 = 160, and less the 10 discount that is exactly 150, which counts as
        // reaching the minimum. A 10.01 discount leaves 149.99, which falls under it.
        var cart = new WebShoppingCart
        {
            Items = { new WebItem { QuantityInCart = 3, DiscountMarkup1 = 40m }, new WebItem { QuantityInCart = 1, DiscountMarkup1 = 40m } },
            Discount = 10m
        };

        Assert.Equal(160m, cart.Total);
        Assert.True(cart.IsOverMinimum());

        cart.Discount = 10.01m;

        Assert.False(cart.IsOverMinimum());
    }

    [Fact]
    public void Item_ShortDateAndStock()
    {
        // Expiring within three months, or already expired, counts as short-dated; expiring two
        // years out does not, and neither does having no expiration date. Zero available counts as
        // out of stock.
        Assert.True(new WebItem { ExpirationDate = DateTime.Today.AddMonths(3) }.IsShortDate());
        Assert.True(new WebItem { ExpirationDate = DateTime.Today.AddDays(-1) }.IsShortDate());
        Assert.False(new WebItem { ExpirationDate = DateTime.Today.AddYears(2) }.IsShortDate());
        Assert.False(new WebItem().IsShortDate());
        Assert.True(new WebItem { QuantityAvailable = 0 }.IsOutOfStock());
        Assert.False(new WebItem { QuantityAvailable = 1 }.IsOutOfStock());
    }

    [Theory]
    [InlineData("100 EA", 0.125)]
    [InlineData("BOX", 12.5)]
    public void Item_PricePerUnitDividesByTheCountInSize(string size, double perUnit)
    {
        // 12.5 divided by the 100 in "100 EA" gives 0.125, while a size with no count leaves the
        // whole 12.5.
        Assert.Equal((decimal)perUnit, new WebItem { Size = size, DiscountMarkup1 = 12.5m }.GetPricePerUnit());
    }

    [Fact]
    public void SalesOrder_TotalsItsLines()
    {
        // 2 × 3.5 + 1 × 10 = 17.
        var order = new SalesOrder
        {
            Items = { new SalesOrderLine { QuantityOrdered = 2, DiscountMarkup1 = 3.5m }, new SalesOrderLine { QuantityOrdered = 1, DiscountMarkup1 = 10m } }
        };

        Assert.Equal(17m, order.GetOrderTotal());
    }
}
