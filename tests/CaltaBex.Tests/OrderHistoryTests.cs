/*
 * Drives the order history and inventory notification pages in bUnit against an in-process store
 * host, signing in with a multi-factor hash placed in that host's data so no code prompt
 * interrupts. Each test arranges its case by editing StoreData and renders the page inside
 * MainLayout on a chosen tab. It then acts through helpers that find rows, buttons and fields by
 * their visible text, retrying inside WaitForAssertion while data arrives. Downloads are observed
 * as recorded saveAsFile JS calls, whose count grows over a test. Payment tests use either the
 * default host, whose gateway declines, or a host rebuilt with a gateway that approves.
 */
using System.Text;
using AngleSharp.Dom;
using Bunit;
using CaltaBex.Pages;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Models.PayTrace;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;
using StoreApi;
using Xunit;

namespace CaltaBex.Tests;

public class OrderHistoryTests : StoreTestContext
{
    private const string Buyer = "buyer@pharmacy.example";
    /// <summary>
    /// Upper bound for every wait here. Pages load from the host asynchronously, so assertions
    /// retry until the page renders or ten seconds pass.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// StoreData of the default host: tests edit it to arrange a case and read it to check what the
    /// page sent. A test that builds another host must read that host's own StoreData instead.
    /// </summary>
    private StoreData Data => Store.Services.GetRequiredService<StoreData>();

    /// <summary>Signs the buyer in with a multi-factor hash the stub holds, so no code dialog shows.</summary>
    private void Authorize(WebApplicationFactory<Program> store)
    {
        SignIn(Buyer);
        // A fresh hash per call, so no two tests share one.
        var hash = Guid.NewGuid().ToString("N");
        // GetOrAdd creates the buyer's hash table on first use. The hash goes into whichever host
        // is passed in, which matters once a test swaps in a rebuilt host.
        store.Services.GetRequiredService<StoreData>().AuthHashes.GetOrAdd(Buyer, _ => new())[hash] = true;
        // The page reads its access key through this JS module, so returning the stored hash makes
        // it present a hash the host already holds.
        JSInterop.SetupModule("./js/LocalStorageAccessor.js").Setup<string>("get", "AccessKey").SetResult(hash);
    }

    /// <summary>
    /// Sets StartTab on OrderHistory (null leaves the choice to the page) and returns only once
    /// waitFor appears in the markup. Passing store signs in against that host instead of the
    /// default one.
    /// </summary>
    private IRenderedComponent<CaltaBex.Shared.MainLayout> RenderOrderHistory(string startTab, string waitFor, WebApplicationFactory<Program> store = null)
    {
        Authorize(store ?? Store);
        var layout = RenderInLayout(b =>
        {
            b.OpenComponent<OrderHistory>(0);
            b.AddAttribute(1, nameof(OrderHistory.StartTab), startTab);
            b.CloseComponent();
        });
        layout.WaitForAssertion(() => Assert.Contains(waitFor, layout.Markup), Timeout);
        return layout;
    }

    /// <summary>
    /// Matches a button by its trimmed text, either anywhere on the page or only in the row holding
    /// rowText. First throws when nothing matches, and WaitForAssertion treats that as a failure to
    /// retry.
    /// </summary>
    private static IElement Button(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, string text, string rowText = null) =>
        (rowText == null ? layout.FindAll("button") : Row(layout, rowText).QuerySelectorAll("button")).First(b => b.TextContent.Trim() == text);

    /// <summary>
    /// Skips rows that contain a nested row, so an outer row wrapping an expanded detail table
    /// never matches in place of the innermost one.
    /// </summary>
    private static IElement Row(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, string text) =>
        layout.FindAll("tr").First(r => r.TextContent.Contains(text) && r.QuerySelector("tr") == null);

    /// <summary>Clicks once the button is there; a render in between (data still arriving) makes it look again.</summary>
    private static void Click(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, string text, string rowText = null) =>
        layout.WaitForAssertion(() => Button(layout, text, rowText).Click(), Timeout);

    /// <summary>
    /// Ticks the checkbox in the row holding rowText, retrying until that row has rendered.
    /// </summary>
    private static void Select(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, string rowText) =>
        layout.WaitForAssertion(() => Row(layout, rowText).QuerySelector("input[type=checkbox]").Change(true), Timeout);

    /// <summary>
    /// Raises a component's EventCallback on the renderer's dispatcher, for MudBlazor inputs that
    /// are easier to drive through their callback than through markup.
    /// </summary>
    private static Task Invoke<T>(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, EventCallback<T> callback, T value) =>
        layout.InvokeAsync(() => callback.InvokeAsync(value));

    /// <summary>
    /// Sets the first date picker on the page to today less daysAgo; for example, 200 gives a date
    /// 200 days back.
    /// </summary>
    private Task SearchFrom(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, int daysAgo) =>
        Invoke(layout, layout.FindComponents<MudDatePicker>()[0].Instance.DateChanged, (DateTime?)DateTime.Today.AddDays(-daysAgo));

    private static void Type(IRenderedComponent<CaltaBex.Shared.MainLayout> layout, string label, string value)
    {
        var field = layout.FindComponents<MudTextField<string>>().First(f => f.Instance.Label == label);
        // Both Input and Change fire, so the value reaches the field whichever event it binds on.
        field.Find("input").Input(value);
        field.Find("input").Change(value);
        // A null Value counts as empty, so typing "" to clear a field also passes.
        layout.WaitForAssertion(() => Assert.Equal(value, field.Instance.Value ?? ""), Timeout);
    }

    /// <summary>
    /// Every saveAsFile call recorded so far, as its file name and its base64 content decoded to
    /// bytes. The list is cumulative within a test, so counts include earlier downloads.
    /// </summary>
    private List<(string Name, byte[] Bytes)> SavedFiles() =>
        JSInterop.Invocations["saveAsFile"].Select(i => ((string)i.Arguments[0], Convert.FromBase64String((string)i.Arguments[1]))).ToList();

    [Fact]
    public async Task OpenOrders_OpensOnStartTab_ListsASubmittedCartWithItsLines_AndAddsALineToTheCart()
    {
        // A customer that may not pay on the web has no Payments tab; Open Orders must still be Open Orders.
        Data.Customer("C1000")!.CanViewWebPayments = false;
        // The cart is built and submitted through the API client, so the order exists in the store
        // before the page loads. The new order's number is the last one in Data.Orders.
        var api = Services.GetRequiredService<AuthorizedKeyApiHttpClient>();
        var cartId = await api.CreateShoppingCart("C1000", 0);
        await api.AddItemToCart(cartId, "100109", 4, 1001, "C1000");
        await api.SubmitCart(cartId, 1001, 0, "C1000");
        var submitted = Data.Orders.Last().SalesOrderNo;

        var layout = RenderOrderHistory("OpenOrders", submitted);

        Assert.Equal("Open Orders", layout.Find(".mud-tab-active").TextContent.Trim());
        Assert.DoesNotContain(layout.FindAll(".mud-tab"), t => t.TextContent.Contains("Payments"));
        Assert.Contains("S0215088", layout.Markup);
        // Show expands the submitted order, whose line then displays the item's NDC.
        Click(layout, "Show", submitted);
        layout.WaitForAssertion(() => Assert.Contains("74230-0050-01", layout.Markup), Timeout);
        // Add on that line must put item 100109, at the ordered quantity of 4, into one of C1000's
        // carts.
        Click(layout, "Add", "74230-0050-01");
        layout.WaitForAssertion(() => Assert.Contains(Data.Carts, c => c.CustomerNo == "C1000" && c.Lines.Any(l => l.ItemCode == "100109" && l.Quantity == 4)), Timeout);
    }

    [Fact]
    public async Task InvoiceHistory_ListsThisMonthWithoutAStartTab_SearchesByInvoiceNdcAndDates_AndWarnsWhenNothingIsFound()
    {
        // Dated today, so it falls in the current month that loads with no search.
        Data.Invoices.Single(i => i.InvoiceNo == "0104509").InvoiceDate = DateTime.Today;
        var layout = RenderOrderHistory(null, "0104509"); // this month's invoices load without a search
        Assert.Equal("Invoice History", layout.Find(".mud-tab-active").TextContent.Trim());

        await SearchFrom(layout, 200);
        Type(layout, "Invoice", "0104504");
        Click(layout, "Search");
        // Only one body row contains "010450", so the invoice filter dropped the others in that
        // series, including 0104509 from the first listing.
        layout.WaitForAssertion(() => Assert.Single(layout.FindAll("tbody tr").Where(r => r.TextContent.Contains("010450"))), Timeout);
        Assert.Contains("0104504", layout.Markup);

        // The invoice number is cleared first; otherwise it would still narrow the NDC search.
        Type(layout, "Invoice", "");
        Type(layout, "NDC", "74230-0050-01");
        Click(layout, "Search");
        layout.WaitForAssertion(() => Assert.Contains("0104510", layout.Markup), Timeout);
        Assert.DoesNotContain("0104509", layout.Markup);

        // With the NDC filter still set, a one-day range matches nothing: 0104509 is dated today
        // but lacks that NDC, and 0104510 falls outside the range.
        await SearchFrom(layout, 1);
        Click(layout, "Search");
        layout.WaitForAssertion(() => Assert.Contains("No Invoices Found. Try Expanding The Date Range.", layout.Markup), Timeout);
    }

    [Fact]
    public async Task InvoiceHistory_ShowLoadsTheLines_InvoiceDownloadsItsPdf_AndTheSelectedOnes()
    {
        // Waits only for the tab label; the invoices themselves come from the search below.
        var layout = RenderOrderHistory("OrderHistory", "Invoice History");
        await SearchFrom(layout, 10);
        Click(layout, "Search");
        layout.WaitForAssertion(() => Assert.Contains("0104510", layout.Markup), Timeout);

        Click(layout, "Show", "0104510");
        layout.WaitForAssertion(() => Assert.Contains("74230-0050-01", layout.Markup), Timeout);

        // With nothing ticked, the bulk download reports that no invoice is selected and saves
        // nothing, as the single file counted next shows.
        Click(layout, "Selected Invoice");
        layout.WaitForAssertion(() => Assert.Contains("No Invoice Selected", layout.Markup), Timeout);

        // The row's own button saves one PDF named by customer number, an underscore and the
        // invoice number. %PDF is the header every PDF file begins with.
        Click(layout, "Invoice", "0104509");
        layout.WaitForAssertion(() => Assert.Single(SavedFiles()), Timeout);
        Assert.Equal("C1000_0104509.pdf", SavedFiles()[0].Name);
        Assert.StartsWith("%PDF", Encoding.ASCII.GetString(SavedFiles()[0].Bytes));

        Select(layout, "0104509");
        Select(layout, "0104510");
        Click(layout, "Selected Invoice");
        // Two more files for the two ticked invoices, which with the earlier one makes three.
        layout.WaitForAssertion(() => Assert.Equal(3, SavedFiles().Count), Timeout);
        Assert.Contains(SavedFiles(), f => f.Name == "C1000_0104510.pdf");
    }

    [Fact]
    public async Task DrugTracing_DownloadsTheT3Pdf_TheSelectedT3s_AndOneExcel()
    {
        var layout = RenderOrderHistory("DrugTracing", "Drug Tracing");
        await SearchFrom(layout, 10);
        Click(layout, "Search");
        layout.WaitForAssertion(() => Assert.Contains("0104510", layout.Markup), Timeout);
        Assert.Equal("Drug Tracing", layout.Find(".mud-tab-active").TextContent.Trim());

        // The per-row button saves a PDF named by the invoice number alone.
        Click(layout, "Drug Tracing PDF", "0104510");
        layout.WaitForAssertion(() => Assert.Equal("0104510.pdf", Assert.Single(SavedFiles()).Name), Timeout);

        Select(layout, "0104509");
        Select(layout, "0104510");
        Click(layout, "Selected Drug Tracing PDF");
        layout.WaitForAssertion(() => Assert.Equal(3, SavedFiles().Count), Timeout);
        // The Excel export puts both selected invoices into one workbook named by customer. An
        // .xlsx file is a zip archive, so its bytes begin with PK.
        Click(layout, "Selected Drug Tracing Excel");
        layout.WaitForAssertion(() => Assert.Equal(4, SavedFiles().Count), Timeout);
        Assert.Equal("C1000.xlsx", SavedFiles()[3].Name);
        Assert.StartsWith("PK", Encoding.ASCII.GetString(SavedFiles()[3].Bytes));
    }

    /// <summary>
    /// Waits for a finance-charge row, checks that a credit is labelled too, then ticks 0104508 and
    /// presses Pay. A test that built its own host passes it here so sign-in targets that host.
    /// </summary>
    private IRenderedComponent<CaltaBex.Shared.MainLayout> OpenPaymentPanel(WebApplicationFactory<Program> store = null)
    {
        var layout = RenderOrderHistory("Payment", "Finance Charge - 0104507", store);
        Assert.Contains("Credit - 0104505", layout.Markup);
        Select(layout, "0104508");
        Click(layout, "Pay");
        layout.WaitForAssertion(() => Assert.Contains("Make A Payment For Selected Invoices", layout.Markup), Timeout);
        return layout;
    }

    [Fact]
    public void Payments_ListOpenInvoicesLabelled_AndPayOpensThePanelForTheSelected()
    {
        var layout = OpenPaymentPanel();

        // The fixed-position panel shows 50.00, the amount later quoted in the check and card
        // results.
        Assert.Contains("50.00", layout.Find("div[style*='position: fixed']").TextContent);
        Assert.Contains("Enter Details For Pay By Check", layout.Markup);
    }

    [Fact]
    public void Payments_RefuseMoreThan60Invoices()
    {
        // Invoices is changed under Data.Sync, the lock guarding this list, because the host may
        // read it at the same time.
        lock (Data.Sync)
        {
            // Sixty-one invoices, one over the limit: n = 1 gives 0900001 dated yesterday, and n =
            // 61 gives 0900061 dated 61 days back, each with a balance of 10.
            Data.Invoices.AddRange(Enumerable.Range(1, 61).Select(n => new StoreInvoice
            {
                InvoiceNo = "09" + n.ToString("D5"), CustomerNo = "C1000", InvoiceDate = DateTime.Today.AddDays(-n), Balance = 10
            }));
        }
        var layout = RenderOrderHistory("Payment", "0900061");

        // The header checkbox selects every listed invoice, which is more than 60.
        layout.Find("thead input[type=checkbox]").Change(true);
        layout.WaitForAssertion(() => Assert.Contains("You Can Only Select 60 Invoices At A Time For Payment.", layout.Markup), Timeout);
        // Pay stays enabled, but pressing it opens no panel.
        Assert.False(Button(layout, "Pay").HasAttribute("disabled"));
        Click(layout, "Pay");
        Assert.DoesNotContain("Make A Payment For Selected Invoices", layout.Markup);
    }

    [Fact]
    public void CheckPayment_ReportsMissingAndMalformedFields()
    {
        var layout = OpenPaymentPanel();

        Click(layout, "Submit");
        layout.WaitForAssertion(() => Assert.Contains("*Please Enter Routing Number", layout.Markup), Timeout);
        Assert.Contains("*Please Enter Account Number", layout.Markup);

        // Five digits swap the missing-value message for the length rule.
        Type(layout, "Routing Number", "12345");
        Click(layout, "Submit");
        layout.WaitForAssertion(() => Assert.Contains("*Routing Number Must Be 9 Digits", layout.Markup), Timeout);
        Assert.DoesNotContain("*Please Enter Routing Number", layout.Markup);
    }

    /// <summary>
    /// Fills a twelve-digit account number and a nine-digit routing number, then submits.
    /// </summary>
    private static void SubmitCheck(IRenderedComponent<CaltaBex.Shared.MainLayout> layout)
    {
        Type(layout, "Account Number", "000123456789");
        Type(layout, "Routing Number", "021000021");
        Click(layout, "Submit");
    }

    [Fact]
    public void CheckPayment_ReachesTheStandIn_WhichDeclines_AndThePanelShowsItsAnswer()
    {
        var layout = OpenPaymentPanel();

        SubmitCheck(layout);

        layout.WaitForAssertion(() => Assert.Contains("Your check payment of $50.00 was declined", layout.Markup), Timeout);
        Assert.Contains("Please check your entered information and try again.", layout.Markup);
        // A declined payment sends no email.
        Assert.Empty(Data.SentEmails);
    }

    [Fact]
    public void CheckPayment_Approved_ShowsTheAnswerAndSendsTheSuccessEmail()
    {
        // ConfigureTestServices runs after the app's own registrations, so ApprovingGateway
        // replaces the default gateway in this derived host.
        var approving = Store.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<IPaymentGateway, ApprovingGateway>()));
        // The page's API client must call the approving host rather than the default one.
        Services.AddSingleton(new AuthorizedKeyApiHttpClient(approving.CreateClient()));
        // Sign-in must go to the same host, since each host keeps its own StoreData.
        var layout = OpenPaymentPanel(approving);

        SubmitCheck(layout);

        layout.WaitForAssertion(() => Assert.Contains("Your check payment of $50.00 was approved", layout.Markup), Timeout);
        Assert.Contains("You may close out of this popup.", layout.Markup);
        // The email is read from the approving host's data, because Data would show the default
        // host's.
        var email = Assert.Single(approving.Services.GetRequiredService<StoreData>().SentEmails);
        Assert.Contains("0104508", email.Body);
    }

    [Fact]
    public async Task CardPayment_SetsUpProtectJS_ReportsInvalidInput_AndReachesTheStandIn()
    {
        var layout = OpenPaymentPanel();
        var select = layout.FindComponent<MudSelect<PayTracePayment.PaymentFormState>>();

        // Switching to card payment makes the panel set up the hosted card form through JS.
        await Invoke(layout, select.Instance.ValueChanged, PayTracePayment.PaymentFormState.CreditCardPayment);

        layout.WaitForAssertion(() => Assert.Single(JSInterop.Invocations["ProtectJSSetup"]), Timeout);
        var setup = JSInterop.Invocations["ProtectJSSetup"][0];
        Assert.False(string.IsNullOrWhiteSpace((string)setup.Arguments[0]));
        Assert.NotNull(layout.Find("#pt_hpf_form"));
        // The setup call's second argument is a DotNetObjectReference to the payment component.
        // The test takes the component from it to call its JS callbacks the way the card script
        // would.
        var payment = ((DotNetObjectReference<PayTracePayment>)setup.Arguments[1]).Value;

        Click(layout, "Submit");
        // An error callback shows each description prefixed with an asterisk and re-enables
        // Submit.
        await layout.InvokeAsync(() => payment.ProtectJSSubmitError(new() { new() { description = "Please provide a valid CSC." } }));
        Assert.Contains("*Please provide a valid CSC.", layout.Markup);
        Assert.False(Button(layout, "Submit").HasAttribute("disabled"));

        // A token and key in the submitted callback carry the payment on to the default gateway,
        // which declines it.
        await layout.InvokeAsync(() => payment.ProtectJSSubmitted(new ProtectJSTokenResponse
        {
            message = new() { ["hpf_token"] = "token", ["enc_key"] = "key" }
        }));
        layout.WaitForAssertion(() => Assert.Contains("Your card payment of $50.00 was declined", layout.Markup), Timeout);
    }

    /// <summary>
    /// Signs in, renders the notifications page in the layout, and waits for item 100121 to appear.
    /// </summary>
    private IRenderedComponent<CaltaBex.Shared.MainLayout> RenderInventoryNotifications()
    {
        Authorize(Store);
        var layout = RenderInLayout<InventoryNotifications>();
        layout.WaitForAssertion(() => Assert.Contains("100121", layout.Markup), Timeout);
        return layout;
    }

    [Fact]
    public void InventoryNotifications_ListTheLast30Days_InStockOnesWithQuantityAndAdd_AndRemoveOne()
    {
        var layout = RenderInventoryNotifications();

        Assert.Contains("No Stock", Row(layout, "100121").TextContent);
        Assert.Contains("In Stock", Row(layout, "100101").TextContent);
        // Neither 100123 nor 100122 lists by default; the switch test shows that 100123 is one of
        // the older notifications.
        Assert.DoesNotContain("100123", layout.Markup);
        Assert.DoesNotContain("100122", layout.Markup);

        // The in-stock row has a quantity input, and the 3 entered there is what Add sends.
        var quantity = Row(layout, "100101").QuerySelector("input");
        quantity.Input("3");
        quantity.Change("3");
        Click(layout, "Add", "100101");
        layout.WaitForAssertion(() => Assert.Contains(Data.Carts, c => c.CustomerNo == "C1000" && c.Lines.Any(l => l.ItemCode == "100101" && l.Quantity == 3)), Timeout);

        // The row's last button removes the notification; the click retries until the row has
        // rendered.
        layout.WaitForAssertion(() => Row(layout, "100121").QuerySelectorAll("button").Last().Click(), Timeout);
        layout.WaitForAssertion(() => Assert.DoesNotContain("100121", layout.Markup), Timeout);
        // Removal flags notifier 101 as deleted while it stays in the list, since Single still
        // finds it.
        Assert.True(Data.StockNotifiers.Single(n => n.StockNotifierID == 101).IsMarkedDeleted);
    }

    [Fact]
    public void InventoryNotifications_SwitchShowsTheOlderOnesToo()
    {
        var layout = RenderInventoryNotifications();
        Assert.Contains("Show Notifications Older than 30 days", layout.Find(".mud-switch").TextContent);

        // Turning on the switch also lists notifications older than 30 days.
        layout.Find(".mud-switch input").Change(true);

        layout.WaitForAssertion(() => Assert.Contains("100123", layout.Markup), Timeout);
        Assert.Contains("100124", layout.Markup);
    }

    private class ApprovingGateway : IPaymentGateway
    {
        public bool Approves => true;
    }
}
