/*
 * Drives the Catalog, Search and QuickOrder pages and the add-to-cart, favorite and stock-notify
 * controls through bUnit inside MainLayout, then checks both the rendered markup and the StoreData
 * the store API writes to. Each test signs a user in by e-mail and renders the page only after the
 * layout's WebAppState holds an authorized user. It then acts on elements through the renderer's
 * dispatcher. Markup checks retry with WaitForAssertion, while StoreData checks poll under its
 * Sync lock, because the API changes that data without any render. Settle runs before clicks on
 * elements found after a burst of renders.
 */
using AngleSharp.Dom;
using Bunit;
using CaltaBex.Classes;
using CaltaBex.Pages;
using CaltaBex.Shared;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using StoreApi;
using Xunit;

namespace CaltaBex.Tests;

/// <summary>Catalog, the search box, Search, add to cart, favorites and Quick Order, against the store API stand-in.</summary>
public class CatalogTests : StoreTestContext
{
    private const string Buyer = "buyer@pharmacy.example"; // customers C1000 and C1001, has not seen the tutorial
    private const string Pharmacist = "pharmacist@pharmacy.example"; // customer C1000
    private static readonly TimeSpan Patience = TimeSpan.FromSeconds(30); // generous, for a busy machine

    /// <summary>
    /// Resolved from the store host's services on each access, so a test seeds and inspects the
    /// same StoreData instance the API serves from.
    /// </summary>
    private StoreData Data => Store.Services.GetRequiredService<StoreData>();

    /// <summary>
    /// Reaches the shared WebAppState through the NavBar component rendered inside the layout.
    /// </summary>
    private static WebAppState State(IRenderedComponent<MainLayout> layout) => layout.FindComponent<NavBar>().Instance.WebAppState;

    /// <summary>Renders the page once the layout has loaded and authorized the user, as after a sign-in.</summary>
    private async Task<IRenderedComponent<MainLayout>> RenderSignedInAsync(string email, RenderFragment page)
    {
        // Authorization comes first, so the layout finds a signed-in user when it initializes.
        await AuthorizeAsync(email);
        var ready = false;
        // The body fragment reads ready when it renders, so the first renders show an empty body
        // and the page cannot initialize before the user is loaded.
        var layout = RenderInLayout(body => { if (ready) body.AddContent(0, page); });
        // Both conditions are needed: IsAuthorized can already be true while IsGettingUser shows
        // the user load still running.
        layout.WaitForAssertion(() => Assert.True(State(layout).LoggedInUser.IsAuthorized && !State(layout).IsGettingUser), Patience);
        // Flipping the flag alone changes nothing; the explicit Render makes the layout run the
        // body fragment again, now adding the page.
        ready = true;
        layout.Render();
        return layout;
    }

    /// <summary>
    /// Wraps a single component of type TPage, with no parameters, as the page fragment.
    /// </summary>
    private Task<IRenderedComponent<MainLayout>> RenderSignedInAsync<TPage>(string email) where TPage : IComponent =>
        RenderSignedInAsync(email, b => { b.OpenComponent<TPage>(0); b.CloseComponent(); });

    private Task<IRenderedComponent<MainLayout>> SearchAsync(string query, string email = Pharmacist)
    {
        // The query string is set before rendering, so Search reads it when it initializes. The
        // default user is the pharmacist, whose customer is C1000.
        Navigation.NavigateTo("/Search?" + query);
        return RenderSignedInAsync<Search>(email);
    }

    /// <summary>
    /// Returns the ItemCode cell text of each result row in rendered order; tests call Order() on
    /// it when only the set matters.
    /// </summary>
    private static List<string> Rows(IRenderedComponent<MainLayout> layout) =>
        layout.FindAll("tr.search-rows td[data-label='ItemCode']").Select(cell => cell.TextContent).ToList();

    /// <summary>
    /// Single throws if no row, or more than one row, carries that item code.
    /// </summary>
    private static IElement Row(IRenderedComponent<MainLayout> layout, string itemCode) =>
        layout.FindAll("tr.search-rows").Single(row => row.QuerySelector("td[data-label='ItemCode']")!.TextContent == itemCode);

    /// <summary>
    /// Wraps WaitForAssertion with the shared Patience timeout.
    /// </summary>
    private static void Wait(IRenderedComponent<MainLayout> layout, Action assertion) => layout.WaitForAssertion(assertion, Patience);

    /// <summary>Polls the stand-in's data, which changes without a render.</summary>
    private void Eventually(Action assertion)
    {
        // The deadline is wall-clock time. After it passes, the exception filter is false and the
        // last assertion failure propagates to the test.
        var deadline = DateTime.Now + Patience;
        while (true)
        {
            try
            {
                // Holding Data.Sync keeps the API from changing the collections while the
                // assertion enumerates them.
                lock (Data.Sync)
                {
                    assertion();
                }
                return;
            }
            catch (Exception) when (DateTime.Now < deadline)
            {
                // Retries ten times a second until the assertion passes or the deadline passes.
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>Finds and acts in one go on the renderer's thread, so no render comes between.</summary>
    private static void Act(IRenderedComponent<MainLayout> layout, Action action) => layout.InvokeAsync(action).GetAwaiter().GetResult();

    /// <summary>Waits until no render has happened for a while, so the elements found next carry live event handlers.</summary>
    private static void Settle(IRenderedComponent<MainLayout> layout)
    {
        int renders;
        do
        {
            // Compares render counts 300 ms apart and loops while any render happened in between,
            // so it returns only after a quiet gap.
            renders = layout.RenderCount;
            Thread.Sleep(300);
        } while (renders != layout.RenderCount);
    }

    // Catalog

    [Fact]
    public async Task Catalog_ShowsRepresentativeFeaturedItemsCarouselsAndCategories()
    {
        // This test renders Catalog directly, without the ready flag, so each check below waits
        // for the data to arrive.
        await AuthorizeAsync(Pharmacist);

        var layout = RenderInLayout<Catalog>();

        Wait(layout, () => Assert.Contains("Suggested Products", layout.Markup));
        // Three carousels inside the top item section are expected for C1000.
        Wait(layout, () => Assert.Equal(3, layout.FindAll(".top-item-section .carousel-wrapper").Count));
        Assert.Contains("Dana Whitfield", layout.Markup);
        Assert.Contains("Vendor Of The Month - Northbridge Generics", layout.Markup);
        Assert.Contains("100120_AddBtn", layout.Markup);
        // An out-of-stock vendor-of-the-month item must not be shown, even though its vendor's
        // banner is.
        Assert.DoesNotContain("SERTRALINE", layout.Markup); // vendor of the month, out of stock
        Assert.Equal(4, layout.FindAll(".catalog-category-item").Count);
    }

    [Fact]
    public async Task Catalog_ShowsTheTutorialOnceAndRemembersIt()
    {
        // Buyer has not seen the tutorial, so the page shows it and records it.
        var layout = await RenderSignedInAsync<Catalog>(Buyer);

        Wait(layout, () => Assert.Contains("Key Store Tips", layout.Markup));
        // Checks both the stored login and the in-memory user, so the page must update both.
        Assert.True(Data.Login(Buyer)!.HasSeenPopup);
        Assert.True(State(layout).LoggedInUser.HasSeenPopup);
    }

    [Theory]
    [InlineData(304, null)]
    [InlineData(305, "Dispense Report Expiring Soon")]
    [InlineData(365, "Dispense Report Expired")]
    public async Task Catalog_WarnsAboutTheDispenseReportFrom305And365Days(int reportAgeDays, string title)
    {
        // Seeds the report age before sign-in, because the page reads the date when it loads. Ages
        // 304, 305 and 365 sit on both sides of each threshold.
        Data.Customer("C1000")!.DispenseReportDate = DateTime.Today.AddDays(-reportAgeDays);

        var layout = await RenderSignedInAsync<Catalog>(Pharmacist);

        Wait(layout, () => Assert.Contains("Suggested Products", layout.Markup));
        // Absence cannot be waited for, so a fixed half-second pause gives any warning time to
        // appear before asserting that none did.
        await Task.Delay(500);
        if (title == null)
        {
            Assert.DoesNotContain("Dispense Report", layout.Markup);
        }
        else
        {
            Wait(layout, () => Assert.Contains(title, layout.Markup));
        }
    }

    [Fact]
    public async Task Catalog_SendsACustomerWithoutWebProductsToOrderHistory()
    {
        // This login has no customer with web products, so the Catalog page navigates away while
        // loading.
        await RenderSignedInAsync<Catalog>("owner@clinic.example");

        Assert.EndsWith("/OrderHistory", Navigation.Uri);
    }

    // The search box

    [Fact]
    public async Task SearchBox_AutocompletesByStrengthFromTheItemCacheAndLogsTheTerm()
    {
        var layout = await RenderSignedInAsync<Catalog>(Pharmacist);
        var search = layout.FindComponent<ItemSearch>();

        // Mouse enter and click open the dropdown before typing, and each runs on the renderer's
        // thread through Act.
        Act(layout, () => search.Find("div").MouseEnter());
        Act(layout, () => search.Find("div").Click());
        // "levo 25" must match only the 25MCG strength, so 50MCG stays out of the list.
        Act(layout, () => search.Find("input").Input("levo 25"));

        Wait(layout, () => Assert.Contains("LEVOTHYROXINE SODIUM 25MCG TAB", search.Markup));
        Assert.DoesNotContain("50MCG", search.Markup);
        // The suggestion rows re-render as results arrive, so the row is found only after renders
        // stop.
        Settle(layout);
        Act(layout, () => search.FindAll("tr.search-table-row").Single(row => row.TextContent.Contains("100122")).Click());
        Assert.EndsWith("/Reload?returnUrl=Search%3FexactItemCode%3D100122", Navigation.Uri); // Search loads anew
        // Logging the search term is asynchronous on the API side, so it is polled under the data
        // lock.
        Eventually(() => Assert.Contains(Data.SearchTerms, term => term.SearchTerm == "levo 25" && term.CustomerNo == "C1000"));
    }

    [Fact]
    public async Task SearchBox_OpensTheSearchTips()
    {
        var layout = await RenderSignedInAsync<Catalog>(Pharmacist);
        Settle(layout);

        // Settle above makes sure the help button found here carries a live click handler.
        Act(layout, () => layout.Find("button[aria-label='help']").Click());

        Wait(layout, () => Assert.Contains("Search By Strength", layout.Find(".mud-panel-expanded").TextContent));
    }

    // Search

    [Theory]
    [InlineData("searchTerm=levo", "100122,100123")]
    [InlineData("exactItemCode=100104", "100104")]
    [InlineData("category=Gloves", "100125")]
    [InlineData("category=favorites", "100101,100116,100119,100122")]
    public async Task Search_ListsByTermItemCodeCategoryAndFavorites(string query, string itemCodes)
    {
        // The query decides which parameter Search uses; category=favorites lists C1000's
        // favorites.
        var layout = await SearchAsync(query);

        // Rows are sorted before comparing, because these cases test which items appear, not their
        // order.
        Wait(layout, () => Assert.Equal(itemCodes.Split(','), Rows(layout).Order()));
    }

    [Fact]
    public async Task Search_RetriesA12DigitUpcWithoutItsCheckDigits()
    {
        // The twelve-digit term matches nothing directly, so the page has to retry with the
        // shorter code stored for item 100117.
        var layout = await SearchAsync("searchTerm=034567890125"); // UPC 3456789012 on file

        Wait(layout, () => Assert.Equal(["100117"], Rows(layout)));
    }

    [Fact]
    public async Task Search_SendsATermWithAnAmpersandWhole()
    {
        // Seeds a manufacturer name containing an ampersand, so the search matches only if the
        // whole term reaches the API.
        Data.Items.Single(i => i.ItemCode == "100118").ManufacturerDescription = "Harbor Health & Co";

        // The ampersand is escaped to %26 in the page URL, so the page receives the full term as
        // one value.
        var layout = await SearchAsync("searchTerm=" + Uri.EscapeDataString("harbor health & co"));

        Wait(layout, () => Assert.Equal(["100118"], Rows(layout)));
    }

    [Fact]
    public async Task Search_WithoutASelectedCustomer_ShowsNoError()
    {
        // With this login removed, the pharmacist has no customer to select.
        Data.Customer("C1000")!.WebLogins.RemoveAll(l => l.WebLoginID == 1003); // the pharmacist then has no customer

        var layout = await SearchAsync("searchTerm=levo");

        // Search must render without a customer and without falling back to the error page.
        Assert.Null(State(layout).SelectedCustomer);
        Assert.False(layout.HasComponent<ErrorPage>());
    }

    [Fact]
    public async Task Search_HidesC2ItemsFromACustomerNotEligible()
    {
        // With C2 purchasing off, 100106 and 100107 must be filtered out, while the C-IV item
        // 100109 still shows.
        Data.Customer("C1000")!.CanPurchaseC2 = false;

        var layout = await SearchAsync("searchTerm=Summit");

        Wait(layout, () => Assert.Contains("100109", Rows(layout))); // C-IV
        Assert.DoesNotContain("100106", Rows(layout));
        Assert.DoesNotContain("100107", Rows(layout));
    }

    [Fact]
    public async Task Search_FiltersByManufacturerFormSizeAndStrength_AndSorts()
    {
        var layout = await SearchAsync("category=Current%20Specials"); // 100103, 100105, 100118
        // The unfiltered rows come in this order before any sort is chosen.
        Wait(layout, () => Assert.Equal(["100105", "100103", "100118"], Rows(layout)));

        // Filters combine, so each null value below clears one filter before another is set, and
        // the expected rows follow the filters still active.
        await Filter(layout, "Manufacturer", "Harbor Health OTC");
        Assert.Equal(["100118"], Rows(layout));
        await Filter(layout, "Manufacturer", null);
        await Filter(layout, "Form", "Tablet");
        Assert.Equal(["100103", "100118"], Rows(layout));
        await Filter(layout, "Size", "90");
        Assert.Equal(["100103"], Rows(layout));
        await Filter(layout, "Size", null);
        await Filter(layout, "Strength", "10 MG");
        Assert.Equal(["100118"], Rows(layout));

        await Filter(layout, "Form", null);
        await Filter(layout, "Strength", null);
        // With every filter cleared, one click on the Price sort label reorders all three rows as
        // expected here.
        Act(layout, () => layout.FindAll(".mud-table-sort-label").Single(label => label.TextContent.Contains("Price")).Click());
        Assert.Equal(["100118", "100103", "100105"], Rows(layout));
    }

    private static Task Filter(IRenderedComponent<MainLayout> layout, string label, string value)
    {
        // Picks the MudSelect by its label; Single fails if the page renders zero or two selects
        // with that label.
        var select = layout.FindComponents<MudSelect<string>>().Single(s => s.Instance.Label == label);
        // Invokes ValueChanged on the renderer's thread instead of opening the dropdown, and
        // passing null clears the filter.
        return select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(value));
    }

    [Fact]
    public async Task Search_OpensTheItemDialogAndAddsFromIt()
    {
        var layout = await SearchAsync("searchTerm=levo");
        // Both levo rows must be present before a row is clicked, or Row would fail.
        Wait(layout, () => Assert.Equal(2, Rows(layout).Count));

        // Clicking the ItemCode cell opens the item dialog; "Color/Shape" marks the dialog's
        // detail view.
        Act(layout, () => Row(layout, "100123").QuerySelector("td[data-label='ItemCode']")!.Click());
        Wait(layout, () => Assert.Contains("Color/Shape", layout.Markup));
        // The selector is scoped to the dialog, because the row has its own button with the same
        // id.
        Act(layout, () => layout.Find(".mud-dialog [id='100123_AddBtn']").Click());

        Eventually(() => Assert.Contains(Data.Carts, cart => cart.CustomerNo == "C1000" && cart.Lines.Any(line => line.ItemCode == "100123")));
    }

    [Fact]
    public async Task Search_TogglesAFavorite()
    {
        var layout = await SearchAsync("searchTerm=levo");
        Wait(layout, () => Assert.Equal(2, Rows(layout).Count));

        // The first click adds 100123 to C1000's favorites and the second removes it. Each is
        // polled before the next click, so the clicks do not race.
        Act(layout, () => Row(layout, "100123").QuerySelector("td[data-label='Fav'] button")!.Click());
        Eventually(() => Assert.Contains(Data.Favorites, f => f.CustomerNo == "C1000" && f.ItemCode == "100123"));
        Act(layout, () => Row(layout, "100123").QuerySelector("td[data-label='Fav'] button")!.Click());
        Eventually(() => Assert.DoesNotContain(Data.Favorites, f => f.ItemCode == "100123"));
    }

    [Fact]
    public async Task Search_AddsWithTheButtonOrEnter_AndShowsTheQuantityInCart()
    {
        var layout = await SearchAsync("searchTerm=levo"); // rows 100122, 100123
        Wait(layout, () => Assert.Equal(2, Rows(layout).Count));

        // Typing 3 and then pressing Enter adds three units without the button. The In Cart cell
        // then shows 3.
        Act(layout, () => Row(layout, "100122").QuerySelector("input")!.Input("3"));
        Act(layout, () => Row(layout, "100122").QuerySelector("input")!.KeyDown(new KeyboardEventArgs { Key = "Enter" }));
        Wait(layout, () => Assert.Equal("3", Row(layout, "100122").QuerySelector("td[data-label='InCart']")!.TextContent.Trim()));
        // The Add button with no quantity typed adds one unit, so the In Cart cell for 100123
        // shows 1.
        Act(layout, () => Row(layout, "100123").QuerySelector("[id='100123_AddBtn']")!.Click());
        Wait(layout, () => Assert.Equal("1", Row(layout, "100123").QuerySelector("td[data-label='InCart']")!.TextContent.Trim()));
    }

    // Add to cart

    private async Task<(IRenderedComponent<MainLayout> Layout, WebShoppingCartContainer Carts)> SignedInCartsAsync()
    {
        // An empty page: these tests only need the layout's state and its cart container.
        var layout = await RenderSignedInAsync(Pharmacist, _ => { });
        return (layout, State(layout).ShoppingCartContainer);
    }

    /// <summary>
    /// Fetches C1000's catalog entry for one item code through the signed-in client; Single fails
    /// unless exactly one item comes back.
    /// </summary>
    private async Task<WebItem> ItemAsync(IRenderedComponent<MainLayout> layout, string itemCode) =>
        (await State(layout).AuthorizedHttpClient.GetWebCatalog("", itemCode, "C1000", "A", "STD", "S01", null, "", "", false)).Single();

    private static Task AddAsync(IRenderedComponent<MainLayout> layout, WebShoppingCartContainer carts, WebItem item, int quantity)
    {
        // The quantity is carried on the item itself, which AddItemToCart reads.
        item.QuantityAdding = quantity;
        // Runs on the renderer's thread because adding updates state the layout renders.
        return layout.InvokeAsync(() => carts.AddItemToCart(item));
    }

    [Theory]
    [InlineData("100106", false, WebShoppingCartType.C2)]
    [InlineData("100111", false, WebShoppingCartType.Refrigerated)]
    [InlineData("100111", true, WebShoppingCartType.Refrigerated)] // refrigerated and ground-only
    [InlineData("100115", false, WebShoppingCartType.Ground)]
    [InlineData("100101", false, WebShoppingCartType.Normal)]
    public async Task Add_PutsTheItemIntoTheCartOfItsType_CreatingIt(string itemCode, bool groundOnly, WebShoppingCartType type)
    {
        var (layout, carts) = await SignedInCartsAsync();
        var item = await ItemAsync(layout, itemCode);
        // The |= keeps an item's own ground-only flag and can only add to it, never clear it.
        item.IsGroundOnly |= groundOnly;

        await AddAsync(layout, carts, item, 2);

        // Signed-in C1000 starts with no carts, so the add creates exactly one cart of the item's
        // type. Per the data rows, refrigerated still wins when the item is also ground-only.
        var cart = Assert.Single(carts.ShoppingCarts);
        Assert.Equal(type, cart.ShoppingCartType);
        Assert.Equal(2, Assert.Single(cart.Items).QuantityInCart);
        // The stored cart must carry the same type as the one in memory.
        Assert.Equal(type, Data.Carts.Single(c => c.CustomerNo == "C1000").ShoppingCartType);
        Wait(layout, () => Assert.Contains("2 Of Item: " + item.NormalizedDescription + " Added To Cart", layout.Markup));
    }

    [Fact]
    public async Task Add_AdjustsToTheDailyLimit_ThenRejects()
    {
        var (layout, carts) = await SignedInCartsAsync();
        // With 3 of the daily 5 already ordered, only 2 more may be added today.
        var item = await ItemAsync(layout, "100104"); // daily limit 5, 3 ordered today

        // Asking for 8 is cut to the remaining 2, and the message reports the limit.
        await AddAsync(layout, carts, item, 8);
        Wait(layout, () => Assert.Contains("2 Of Item: METFORMIN HCL 500MG TAB Added To Cart. Daily Limit Of 5 (3 Already Ordered Today)", layout.Markup));
        // The cart already holds the 2 left for today, so one more is refused.
        await AddAsync(layout, carts, item, 1);
        Wait(layout, () => Assert.Contains("Item: METFORMIN HCL 500MG TAB Could Not Be Added To Cart Because: Daily Limit Of 5", layout.Markup));

        Assert.Equal(2, Assert.Single(Assert.Single(carts.ShoppingCarts).Items).QuantityInCart);
        // The refusal must leave both the in-memory cart and the stored line at 2.
        Assert.Equal(2, Data.Carts.Single(c => c.CustomerNo == "C1000").Lines.Single().Quantity);
    }

    [Fact]
    public async Task Add_AppliesTheCartsPromoAndTheStateTax()
    {
        // All three adds in this test go into one Normal cart.
        var (layout, carts) = await SignedInCartsAsync(); // C1000 ships to OH, 5.75 %
        await AddAsync(layout, carts, await ItemAsync(layout, "100103"), 20); // 20 x 9.80
        // The promo is set after the first add, so the discount must be worked out again when the
        // second add changes the total.
        carts.ShoppingCarts.Single().PromoCode = "SPRING10"; // 10 % off from 150

        await AddAsync(layout, carts, await ItemAsync(layout, "100101"), 10); // 10 x 4.35

        // Subtotal is 20 x 9.80 = 196.00 plus 10 x 4.35 = 43.50, giving 239.50, which passes 150;
        // 10 % of it is 23.95.
        Assert.Equal(23.95m, carts.ShoppingCarts.Single().Discount);
        // Tax is applied after the discount: 0.0575 x (239.50 - 23.95) = 0.0575 x 215.55.
        Assert.Equal(0.0575m * (239.50m - 23.95m), carts.TaxAmountForAllCarts);
    }

    [Fact]
    public async Task AddButton_ShowsTheControlsLinkNotifyCallRepOrDailyLimit()
    {
        // Turning off C3 to C5 purchases makes the C-IV item 100108 show the apply link instead of
        // Add.
        Data.Customer("C1000")!.CanPurchaseC3To5 = false;

        // Four buttons are rendered side by side, one per item code, to compare their states in
        // one markup.
        var layout = await RenderSignedInAsync(Pharmacist, b =>
        {
            foreach (var itemCode in new[] { "100108", "100124", "100112", "100104" })
            {
                b.OpenComponent<AddToCartButton>(0);
                b.AddAttribute(1, "ItemCode", itemCode);
                b.CloseComponent();
            }
        });

        Wait(layout, () => Assert.Contains("Daily Limit: 5", layout.Markup));
        Wait(layout, () => Assert.Contains("To Apply For Controls", layout.Markup)); // 100108, C-IV
        // The out-of-stock item keeps the _AddBtn id but shows Notify, which is why the last check
        // leaves it out.
        Assert.Equal("Notify", layout.Find("[id='100124_AddBtn']").TextContent.Trim()); // out of stock
        Assert.Contains("Call Rep", layout.Markup); // 100112
        Assert.Single(layout.FindAll("button[id$='_AddBtn']:not([id='100124_AddBtn'])")); // only 100104 has Add
    }

    [Fact]
    public async Task AddButton_OutsideTheCascade_LoadsAndAddsWithTheStateHandedIn()
    {
        // Signs in through the layout only to borrow its WebAppState.
        var state = State(await RenderSignedInAsync(Pharmacist, _ => { }));

        // Rendered outside MainLayout, the button gets no cascaded state, so it depends on
        // WebAppStateDirectParameter.
        var button = Render<AddToCartButton>(p => p.Add(b => b.ItemCode, "100104").Add(b => b.WebAppStateDirectParameter, state));

        button.WaitForAssertion(() => Assert.Contains("Daily Limit: 5", button.Markup), Patience);
        // This render tree is not the layout's, so the click goes straight to it instead of
        // through Act.
        button.Find("[id='100104_AddBtn']").Click();
        Eventually(() => Assert.Contains(Data.Carts, cart => cart.CustomerNo == "C1000" && cart.Lines.Any(line => line.ItemCode == "100104")));
    }

    [Fact]
    public async Task Notify_AddsOneStockNotifierPerLoginEmailOfTheCustomer()
    {
        // Item 100124 is out of stock, so its button is Notify.
        var layout = await SearchAsync("exactItemCode=100124"); // out of stock
        Wait(layout, () => Assert.Equal(["100124"], Rows(layout)));
        // Notifiers already stored are counted, so only the ones this click adds are checked.
        var before = Data.StockNotifiers.Count;

        Act(layout, () => layout.Find("[id='100124_AddBtn']").Click());

        // C1000 has two logins, Buyer and Pharmacist, so one click adds one notifier for each
        // e-mail.
        Eventually(() => Assert.Equal(before + 2, Data.StockNotifiers.Count));
        var added = Data.StockNotifiers.Skip(before).ToList();
        Assert.Equal([Buyer, Pharmacist], added.Select(n => n.RecipientEmail).Order());
        // Every notifier records the customer, the item and the signed-in user who clicked.
        Assert.All(added, n => Assert.Equal(("C1000", "100124", Pharmacist), (n.CustomerNo, n.ItemCode, n.WhoAdded)));
        Wait(layout, () => Assert.Contains("Stock Notifications added for 100124", layout.Markup));
    }

    [Fact]
    public async Task Catalog_TracksAddsOfFeaturedAndSuggestedItems()
    {
        var layout = await RenderSignedInAsync<Catalog>(Pharmacist);
        Wait(layout, () => Assert.Equal(3, layout.FindAll(".top-item-section .carousel-wrapper").Count));
        // The second carousel holds the suggested items; waiting for 100101's button there ensures
        // it has rendered.
        Wait(layout, () => Assert.NotNull(layout.FindAll("section.mud-carousel")[1].QuerySelector("[id='100101_AddBtn']"))); // suggested
        Settle(layout);

        // 100103 is clicked in the featured section and 100101 in the suggested carousel, so each
        // add is tracked with its own kind.
        Act(layout, () => layout.Find(".top-item-section [id='100103_AddBtn']").Click());
        Act(layout, () => layout.FindAll("section.mud-carousel")[1].QuerySelector("[id='100101_AddBtn']")!.Click());

        // Tracking is checked on the stored adds, each with quantity 1 and the item's price.
        Eventually(() => Assert.Equal(2, Data.TrackedAdds.Count));
        Assert.Contains(Data.TrackedAdds, add => add is { Kind: "featured", ItemCode: "100103", Quantity: 1, Price: 9.80m });
        Assert.Contains(Data.TrackedAdds, add => add is { Kind: "suggested", ItemCode: "100101", Quantity: 1, Price: 4.35m });
    }

    // Quick Order

    private static IReadOnlyList<IElement> CodeFields(IRenderedComponent<MainLayout> layout) => layout.FindAll("input[placeholder='000000000']");

    [Fact]
    public async Task QuickOrder_FindsRowsByCodeOrNdc_AndAddsAllToTheCartWithEachStatus()
    {
        // The order form starts with 15 empty code rows.
        var layout = await RenderSignedInAsync<QuickOrder>(Pharmacist);

        Act(layout, () => CodeFields(layout)[0].Input("100101"));
        Act(layout, () => CodeFields(layout)[1].Input("71205-0020-10")); // 100119
        // An NDC with or without dashes finds its item: 71205-0020-10 gives 100119 and 71205000510
        // gives 100120.
        Act(layout, () => CodeFields(layout)[2].Input("71205000510")); // 100120, NDC without dashes
        Act(layout, () => CodeFields(layout)[3].Input("100104")); // daily limit 5, 3 ordered today
        // The fourth quantity field belongs to the row for 100104, which asks for 8.
        Act(layout, () => layout.FindAll("input[placeholder='1']")[3].Input("8"));
        Wait(layout, () => Assert.Contains("AMLODIPINE BESYLATE 5MG TAB", layout.Markup));
        Wait(layout, () => Assert.Contains("METFORMIN HCL 500MG TAB", layout.Markup));
        Assert.Contains("OMEPRAZOLE DR 20MG CAP", layout.Markup);
        Settle(layout);

        // The description checks and Settle above ensure every row has resolved its item before
        // the single Add clicks.
        Act(layout, () => layout.FindAll("button").Single(b => b.TextContent == "Add Items To Cart").Click());

        var rows = layout.FindComponents<QuickOrderItemEntry>();
        // The first three rows each report their own success.
        Wait(layout, () => Assert.All(rows.Take(3), row => Assert.Contains("Item Added To Cart", row.Markup)));
        // The daily-limit row is adjusted, not refused: 8 becomes the 2 left of 5 after 3 ordered
        // today.
        Wait(layout, () => Assert.Contains("Daily Limit Of 5 (3 Already Ordered Today)", rows[3].Markup)); // adjusted
        // The stored cart holds each found item, with the adjusted 2 for 100104.
        Assert.Equal(new Dictionary<string, int> { ["100101"] = 1, ["100104"] = 2, ["100119"] = 1, ["100120"] = 1 },
            Data.Carts.Single(c => c.CustomerNo == "C1000").Lines.ToDictionary(l => l.ItemCode, l => l.Quantity));
    }

    [Fact]
    public async Task QuickOrder_SaysCouldNotFindItemForAnUnknownCode_AndAddingShowsItRefusedWithoutAReload()
    {
        var layout = await RenderSignedInAsync<QuickOrder>(Pharmacist);

        Act(layout, () => CodeFields(layout)[0].Input("100101"));
        // An unknown code fills row two and shows "Could Not Find Item" while rows one and three
        // resolve.
        Act(layout, () => CodeFields(layout)[1].Input("999999"));
        Act(layout, () => CodeFields(layout)[2].Input("100120"));
        Wait(layout, () => Assert.Contains("Could Not Find Item", layout.Markup));
        Wait(layout, () => Assert.Contains("AMLODIPINE BESYLATE 5MG TAB", layout.Markup));
        Settle(layout);

        Act(layout, () => layout.FindAll("button").Single(b => b.TextContent == "Add Items To Cart").Click());

        var rows = layout.FindComponents<QuickOrderItemEntry>();
        // Rows are added in order, so the third row's status shows the batch has finished.
        Wait(layout, () => Assert.Contains("Item Added To Cart", rows[2].Markup));
        Assert.Contains("Item Added To Cart", rows[0].Markup);
        Assert.Contains("Item Not Found", rows[1].Markup);
        // A row that is not found must not make the page reload itself through JavaScript.
        JSInterop.VerifyNotInvoke("location.reload");
        // Only the two found items reach the stored cart.
        Assert.Equal(new[] { "100101", "100120" }, Data.Carts.Single(c => c.CustomerNo == "C1000").Lines.Select(l => l.ItemCode).Order());
    }

    [Fact]
    public async Task QuickOrder_SaysCouldNotFindItem_PastACachedRecordWithoutNdc_AndForAnItemGoneFromTheCatalog()
    {
        var layout = await RenderSignedInAsync<QuickOrder>(Pharmacist);
        // Removing NDC from a cached record makes the code lookup pass a record that has no NDC.
        State(layout).ItemCacheRecords.Single(r => r.ItemCode == "100125").NDC = null; // gloves, a supply without an NDC
        // The catalog items are changed under the lock the API also takes.
        lock (Data.Sync)
        {
            Data.Items.RemoveAll(i => i.ItemCode == "100102"); // in the item cache, no longer in the catalog
        }

        Act(layout, () => CodeFields(layout)[0].Input("999999"));
        Act(layout, () => CodeFields(layout)[1].Input("100102"));

        var rows = layout.FindComponents<QuickOrderItemEntry>();
        // Both the unknown code and the item missing from the catalog show "Could Not Find Item"
        // per row.
        Wait(layout, () => Assert.All(rows.Take(2), row => Assert.Contains("Could Not Find Item", row.Markup)));
        // Neither case may fall back to the error page.
        Assert.False(layout.HasComponent<ErrorPage>());
    }

    [Fact]
    public async Task QuickOrder_AddsFromItsSearchBoxIntoTheFirstEmptyRow()
    {
        var layout = await RenderSignedInAsync<QuickOrder>(Pharmacist);
        Act(layout, () => CodeFields(layout)[0].Input("100101"));
        Wait(layout, () => Assert.Contains("LISINOPRIL 10MG TAB", layout.Markup));
        // The page also shows the navigation bar's search box, so the one outside the nav bar is
        // chosen.
        var search = layout.FindComponents<ItemSearch>().Single(s => !s.Instance.IsNavBarSearch);

        Act(layout, () => search.Find("div").MouseEnter());
        Act(layout, () => search.Find("div").Click());
        Act(layout, () => search.Find("input").Input("levo"));
        Wait(layout, () => Assert.Contains("LEVOTHYROXINE SODIUM 50MCG TAB", search.Markup));
        Settle(layout);
        // The row's button adds 100123 to the order form instead of opening Search.
        Act(layout, () => search.FindAll("tr.search-table-row").Single(row => row.TextContent.Contains("100123")).QuerySelector("button")!.Click());

        // Row one already holds 100101, so the item fills the first empty row, the second.
        Wait(layout, () => Assert.Equal("100123", CodeFields(layout)[1].GetAttribute("value")));
        // The code is placed once, not also in a later row.
        Assert.Single(CodeFields(layout), field => field.GetAttribute("value") == "100123");
    }

    [Fact]
    public async Task QuickOrder_AddsARow_AndClearsTheListAfterConfirmation()
    {
        var layout = await RenderSignedInAsync<QuickOrder>(Pharmacist);
        // Adding a row goes from 15 to 16.
        Assert.Equal(15, CodeFields(layout).Count);

        Act(layout, () => layout.FindAll("button").Single(b => b.TextContent == "Add Another Row").Click());
        Assert.Equal(16, CodeFields(layout).Count);
        // Clearing asks first, and the list is cleared only after the dialog's Clear button is
        // clicked.
        Act(layout, () => layout.FindAll("button").Single(b => b.TextContent == "Clear List").Click());
        Wait(layout, () => Assert.Contains("Are you sure you want to clear out all items in the list?", layout.Markup));
        Act(layout, () => layout.FindAll(".mud-dialog button").Single(b => b.TextContent == "Clear").Click());

        // After the clear, the form has 5 empty rows, not the 15 it starts with.
        Wait(layout, () => Assert.Equal(5, CodeFields(layout).Count));
    }
}
