/*
 * Renders the shopping cart page for a signed-in customer whose carts are placed straight into the
 * store host's StoreData. It then checks totals and tax, and the stored effects of editing,
 * clearing and submitting carts. Checkout dialogs are answered by clicking buttons inside
 * .mud-dialog. A DelegatingHandler makes chosen routes fail the way a dropped connection would.
 */
using AngleSharp.Dom;
using Bunit;
using CaltaBex.Pages;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Models;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using StoreApi;
using Xunit;

namespace CaltaBex.Tests;

public class ShoppingCartTests : StoreTestContext
{
    // Customer C1000, price level A, ships to OH (5.75% tax).
    private const string Email = "pharmacist@pharmacy.example";
    /// <summary>
    /// Retry limit for waits on the page's asynchronous loads and server round trips.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// StoreData of the default host: the carts, orders and customers the page reads and changes.
    /// </summary>
    private StoreData Data => Store.Services.GetRequiredService<StoreData>();

    [Fact]
    public void ListsCartsWithTotalsAndTax()
    {
        var page = RenderCarts(NormalCart(("100101", 40), ("100120", 5)), GroundCart());

        Assert.Contains("LISINOPRIL 10MG TAB", page.Markup);
        // From the totals below, 100101 costs 4.35 and 100120 costs 11.60, so 40 × 4.35 + 5 ×
        // 11.60 = 232.00. The ground cart is 10 × 0.89 = 8.90.
        Assert.Contains("Cart Total: $232.00", page.Markup);
        Assert.Contains("Cart Total: $8.90", page.Markup);
        // Only the ground cart, at 8.90, is under the minimum.
        Assert.Single(page.FindAll(".mud-typography"), t => t.TextContent.Contains("Under Order Minimum"));
        // 5.75% of 232.00 is 13.34, and the OTC ground cart adds no tax.
        Assert.Contains("Tax: $13.34", page.Markup);
        // 232.00 + 8.90 + 13.34 = 254.24.
        Assert.Contains("Grand Total: $254.24", page.Markup);
    }

    [Fact]
    public void QuantityChangeAndRemoval_ReachTheServer()
    {
        var page = RenderCarts(NormalCart(("100101", 40), ("100120", 5)));

        page.Find("#CartItem_100101 input").Change("30");
        page.WaitForAssertion(() => Assert.Equal(30, Line("100101").Quantity), Wait);
        // 30 × 4.35 + 58.00 = 188.50.
        page.WaitForAssertion(() => Assert.Contains("Cart Total: $188.50", page.Markup), Wait);

        page.Find("#CartItem_100120 .RemoveItem").Click();
        page.WaitForAssertion(() => Assert.Null(Line("100120")), Wait);
        page.WaitForAssertion(() => Assert.DoesNotContain("AMLODIPINE", page.Markup), Wait);
        // Only 30 × 4.35 = 130.50 is left to tax, and 5.75% of that is 7.50.
        page.WaitForAssertion(() => Assert.Contains("Tax: $7.50", page.Markup), Wait);
    }

    [Fact]
    public void ClearCart_AfterConfirmation()
    {
        var page = RenderCarts(NormalCart(("100101", 40)));

        // The page button opens a confirmation dialog with its own Clear Cart button.
        Button(page, "Clear Cart").Click();
        page.WaitForAssertion(() => Button(page, "Clear Cart", inDialog: true).Click(), Wait);

        page.WaitForAssertion(() => Assert.Empty(StoredNormalCart().Lines), Wait);
        page.WaitForAssertion(() => Assert.Contains("Your Cart Is Empty", page.Markup), Wait);
    }

    [Fact]
    public void FullCheckout_SubmitsTheCartsOverTheMinimum_AndOffersThePrintout()
    {
        var page = RenderCarts(NormalCart(("100101", 40)), GroundCart());
        // Order count before submitting, so only orders this test creates are checked.
        var orders = Data.Orders.Count;

        Button(page, "Submit Order").Click();
        page.WaitForAssertion(() => Button(page, "Submit Order", inDialog: true).Click(), Wait);
        // Open on the next dialog starts the printout through the JS print call.
        page.WaitForAssertion(() => Button(page, "Open", inDialog: true).Click(), Wait);

        page.WaitForAssertion(() => Assert.Contains("Order Placed", page.Markup), Wait);
        page.WaitForAssertion(() => JSInterop.VerifyInvoke("print"), Wait);
        // Exactly one new order, from the normal cart, holding its single line.
        var line = Assert.Single(Assert.Single(Data.Orders.Skip(orders)).Lines);
        Assert.Equal(("100101", 40), (line.ItemCode, line.Quantity));
        // The ground cart is under the order minimum: it stays a cart.
        Assert.Equal(10, Line("100115").Quantity);
    }

    [Fact]
    public void ChangedQuantity_ShowsTheChangedDialog_AndCancelStopsTheSubmission()
    {
        // METFORMIN has a daily limit of 5, some of it already ordered today.
        var page = RenderCarts(NormalCart(("100101", 40), ("100104", 12)));
        var orders = Data.Orders.Count;

        Button(page, "Submit Order").Click();
        page.WaitForAssertion(() => Assert.Contains("Updated Quantity Of METFORMIN HCL 500MG TAB To", page.Markup), Wait);
        Button(page, "Cancel (Stops Cart Submission)", inDialog: true).Click();

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".mud-dialog")), Wait);
        Assert.Equal(orders, Data.Orders.Count);
        // The lowered quantity stays on the stored line even though submission stopped.
        Assert.InRange(Line("100104").Quantity, 1, 5);
    }

    [Fact]
    public void OverTheCreditLimit_ShowsTheSaturdayDialog_AndReturnToCartsStops()
    {
        // A credit limit of 100 is below the 232.00 cart.
        Data.Customer("C1000").CreditLimit = 100;
        var page = RenderCarts(NormalCart(("100101", 40)));
        var orders = Data.Orders.Count;

        Button(page, "Submit Order").Click();
        page.WaitForAssertion(() => Button(page, "Submit Order", inDialog: true).Click(), Wait);
        page.WaitForAssertion(() => Assert.Contains("Over Its Credit Limit", page.Markup), Wait);
        // Returning to carts ends checkout: no order is placed and the cart keeps its line.
        Button(page, "Return To Carts", inDialog: true).Click();

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".mud-dialog")), Wait);
        Assert.Equal(orders, Data.Orders.Count);
        Assert.Single(StoredNormalCart().Lines);
    }

    [Fact]
    public void UnreachableServer_PONumberAndPromoCodeReportAnError()
    {
        // Fails any request whose path mentions either route and passes the rest to the test
        // server.
        var handler = new Unreachable("UpdatePOAndNote", "ValidateWebPromo") { InnerHandler = Store.Server.CreateHandler() };
        // Replaces the page's API client with one that uses that handler.
        Services.AddSingleton(new AuthorizedKeyApiHttpClient(new HttpClient(handler) { BaseAddress = Store.Server.BaseAddress }));
        var page = RenderCarts(NormalCart(("100101", 40)));

        var po = page.FindComponents<MudTextField<string>>().Single(f => f.Instance.Label == "PO Number");
        // Setting the PO number through the field's callback triggers the update call, which then
        // fails.
        po.InvokeAsync(() => po.Instance.ValueChanged.InvokeAsync("PO-77"));
        page.WaitForAssertion(() => Assert.Contains("Error Updating PO Number", page.Markup), Wait);
        var promo = page.FindComponents<MudTextField<string>>().Single(f => f.Instance.Label == "Promo Code");
        promo.InvokeAsync(() => promo.Instance.ValueChanged.InvokeAsync("SPRING10"));
        Button(page, "Apply").Click();

        page.WaitForAssertion(() => Assert.Contains("Error Applying Promo Code", page.Markup), Wait);
    }

    /// <summary>Fails the requests to the named routes as a dropped connection does, and passes the rest on.</summary>
    private class Unreachable(params string[] routes) : DelegatingHandler
    {
        /// <summary>
        /// Route names match as substrings of the path. A match throws HttpRequestException as a
        /// refused connection would; anything else goes on to the inner handler.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            routes.Any(request.RequestUri!.AbsolutePath.Contains)
                ? throw new HttpRequestException("Connection refused")
                : base.SendAsync(request, cancellationToken);
    }

    private IRenderedComponent<MainLayout> RenderCarts(params StoreCart[] carts)
    {
        // Blocks on sign-in because the test methods here are synchronous.
        AuthorizeAsync(Email).GetAwaiter().GetResult();
        // Carts go into the data before rendering so the page finds them on its first load.
        Data.Carts.AddRange(carts);

        var page = RenderInLayout<ShoppingCart>();
        page.WaitForAssertion(() => Assert.Contains("Grand Total", page.Markup), Wait);
        return page;
    }

    /// <summary>
    /// Always header 9001 for C1000, which StoredNormalCart looks up, and each test builds at most
    /// one.
    /// </summary>
    private static StoreCart NormalCart(params (string ItemCode, int Quantity)[] lines) => new()
    {
        ShoppingCartHeaderID = 9001, CustomerNo = "C1000", ShoppingCartType = WebShoppingCartType.Normal,
        Lines = lines.Select(l => new StoreCartLine { ItemCode = l.ItemCode, Quantity = l.Quantity }).ToList()
    };

    // Ten ISOPROPYL ALCOHOL at $0.89: under the order minimum, and OTC, so untaxed.
    private static StoreCart GroundCart() => new()
    {
        ShoppingCartHeaderID = 9002, CustomerNo = "C1000", ShoppingCartType = WebShoppingCartType.Ground,
        Lines = { new StoreCartLine { ItemCode = "100115", Quantity = 10 } }
    };

    private StoreCart StoredNormalCart() => Data.Cart(9001);

    /// <summary>
    /// First line with this item code in any of C1000's carts, or null once removed.
    /// </summary>
    private StoreCartLine Line(string itemCode) =>
        Data.Carts.Where(c => c.CustomerNo == "C1000").SelectMany(c => c.Lines).FirstOrDefault(l => l.ItemCode == itemCode);

    /// <summary>
    /// Takes the last match in document order. inDialog narrows the search to dialogs, since a
    /// dialog may repeat the text of the button that opened it.
    /// </summary>
    private static IElement Button(IRenderedComponent<MainLayout> page, string text, bool inDialog = false) =>
        page.FindAll(inDialog ? ".mud-dialog button" : "button").Last(b => b.TextContent.Trim() == text);
}
