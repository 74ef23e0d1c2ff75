/*
 * Sign-in tests that render the whole storefront against an in-process store API and check the
 * multi-factor flow, driving it through a test context's helpers. Some tests type the emailed code
 * into the dialog, and others seed local storage with a hash the API already accepts. Each test
 * reads the outcome from the WebAppState held by the rendered NavBar, from the navigation address,
 * or from the API's own StoreData.
 */
using Bunit;
using CaltaBex.Classes;
using CaltaBex.Shared;
using Microsoft.Extensions.DependencyInjection;
using StoreApi;
using Xunit;

namespace CaltaBex.Tests;

public class SignInTests : StoreTestContext
{
    /// <summary>
    /// The store data must hold a login for this address; the second test expects it to resolve to
    /// Maple Street Pharmacy.
    /// </summary>
    private const string Buyer = "buyer@pharmacy.example";

    private WebAppState AppState(IRenderedComponent<App> layout) =>
        layout.FindComponent<NavBar>().Instance.WebAppState;

    /// <summary>
    /// Reads the code straight from the API's store, so it only works after a code has been
    /// generated for the email; otherwise the dictionary lookup throws.
    /// </summary>
    private string CodeSentTo(string email) =>
        Store.Services.GetRequiredService<StoreData>().MultiFactorCodes[email].Code;

    [Fact]
    public void WithoutAStoredHash_TheCodeDialogAsks_AndAValidCodeAuthorizesAndStoresTheHash()
    {
        SignIn(Buyer);
        // Captured before rendering so the local storage writes made during sign-in can be checked
        // afterwards.
        var localStorage = LocalStorage;

        var layout = RenderApp();
        // Waiting for the dialog text also ensures the code exists before CodeSentTo reads it.
        layout.WaitForAssertion(() => Assert.Contains("A code has been emailed to " + Buyer, layout.Markup));
        Assert.False(AppState(layout).LoggedInUser.IsAuthorized);

        layout.Find(".mud-dialog input").Change(CodeSentTo(Buyer));
        layout.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Submit")).Click();

        layout.WaitForAssertion(() => Assert.True(AppState(layout).LoggedInUser.IsAuthorized));
        // Takes the local storage "set" call made after the code was accepted; argument 0 is the
        // key and argument 1 is the hash.
        var stored = localStorage.VerifyInvoke("set");
        Assert.Equal("AccessKey", stored.Arguments[0]);
        // The written hash must be one the API recorded for this buyer, so the next visit can
        // authorize without a code.
        Assert.True(Store.Services.GetRequiredService<StoreData>().AuthHashes[Buyer].ContainsKey((string)stored.Arguments[1]));
    }

    [Fact]
    public async Task AStoredValidHash_AuthorizesWithoutTheDialog()
    {
        await AuthorizeAsync(Buyer);

        var layout = RenderApp();

        layout.WaitForAssertion(() => Assert.True(AppState(layout).LoggedInUser.IsAuthorized));
        Assert.DoesNotContain("A code has been emailed", layout.Markup);
        Assert.Equal("Maple Street Pharmacy", AppState(layout).SelectedCustomer.CustomerName);
    }

    [Fact]
    public void AWrongCode_KeepsTheUserUnauthorized()
    {
        SignIn(Buyer);

        var layout = RenderApp();
        layout.WaitForAssertion(() => Assert.Contains("A code has been emailed", layout.Markup));
        // Picks whichever of two six-digit strings differs from the real code, so the submitted
        // code is always wrong.
        layout.Find(".mud-dialog input").Change("000000" == CodeSentTo(Buyer) ? "111111" : "000000");
        layout.FindAll(".mud-dialog button").Single(b => b.TextContent.Contains("Submit")).Click();

        layout.WaitForAssertion(() => Assert.Contains("Invalid Code Supplied", layout.Markup));
        Assert.False(AppState(layout).LoggedInUser.IsAuthorized);
    }

    [Fact]
    public async Task AnEmailWithAPlus_FindsItsLoginAndCustomer()
    {
        const string email = "pharmacist+orders@pharmacy.example";
        // Renames the existing login to a plus address before authorizing, so sign-in must match
        // the plus form exactly to reach customer C1000.
        Store.Services.GetRequiredService<StoreData>().Login("pharmacist@pharmacy.example")!.Email = email;
        await AuthorizeAsync(email);

        var layout = RenderApp();

        layout.WaitForAssertion(() => Assert.True(AppState(layout).LoggedInUser.IsAuthorized));
        Assert.Equal("C1000", AppState(layout).SelectedCustomer.CustomerNo);
    }

    [Fact]
    public async Task Index_SendsAnAuthorizedUserToTheCatalog()
    {
        await AuthorizeAsync(Buyer);

        var layout = RenderApp();

        layout.WaitForAssertion(() => Assert.EndsWith("/catalog", Navigation.Uri));
    }

    [Fact]
    public async Task ANavSearchPick_OpensTheSearchPage()
    {
        await AuthorizeAsync(Buyer);
        var layout = RenderApp();
        // Waits for the item cache before searching, and the second wait lets the NavBar render
        // ItemSearch.
        layout.WaitForAssertion(() => Assert.NotNull(AppState(layout).ItemCacheRecords));
        var navBar = layout.FindComponent<NavBar>();
        navBar.WaitForAssertion(() => Assert.True(navBar.HasComponent<ItemSearch>()));
        var search = navBar.FindComponent<ItemSearch>();

        // Row 1 is an item, which navigates by exact item code; row 0 is the search-all row, which
        // carries the typed term.
        PickRow(search, 1);
        layout.WaitForAssertion(() => Assert.Contains("/Search?exactItemCode=", Navigation.Uri));

        PickRow(search, 0);
        layout.WaitForAssertion(() => Assert.EndsWith("/Search?searchTerm=levo", Navigation.Uri));
    }

    /// <summary>Types "levo" in the search box and picks a row of its dropdown (0 is "See All Searches For").</summary>
    private static void PickRow(IRenderedComponent<ItemSearch> search, int row)
    {
        search.Find("div").Click();
        search.Find("input").Input("levo");
        // Clicking inside WaitForAssertion retries until the dropdown has rendered enough rows for
        // the index.
        search.WaitForAssertion(() => search.FindAll("tr.search-table-row")[row].Click());
    }
}
