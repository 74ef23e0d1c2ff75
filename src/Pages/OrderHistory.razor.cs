/*
 * Code-behind for an authorized page that shows a customer's invoice history, T3 downloads,
 * invoice payment and open sales orders in tabs. On initialization it loads the user when the
 * cascaded state has no email yet. After a render in which the tab control exists, it activates
 * the tab named by the startTab query value once, then loads invoices and open orders. SetInvoices
 * calls the open-invoice endpoint while the Payment tab is active and the filtered history
 * endpoint otherwise, and PanelChanged reloads through it on each tab switch. Downloads fetch
 * bytes through the injected HTTP client and pass them as base64 to a JavaScript saveAsFile
 * function, and payment selection is capped at 60 invoices.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Blazor.Analytics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Extensions;
using System.Globalization;
using System.Linq;

namespace CaltaBex.Pages
{
    [Authorize]
    [Route("/OrderHistory")]
    public partial class OrderHistory : ComponentBase
    {
        #region Cascading & Injected Values
        [CascadingParameter] public WebAppState WebAppState { get; set; }
        [CascadingParameter] private Task<AuthenticationState>? AuthenticationStateTask { get; set; }
        [Inject] private AuthorizedKeyApiHttpClient HttpClient { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }
        #endregion
        private bool _loading { get; set; }
        /// <summary>
        /// Raised by SetInvoices, GetOpenOrders and GetInvoiceBody while they await the server, and
        /// lowered when each finishes.
        /// </summary>
        private bool isLoading;
        #region Blazor Analytics
        [Inject] IAnalytics Analytics { get; set; }
        #endregion

        #region Component Logic
        protected override async Task OnInitializedAsync()
        {
            // GetUser runs only when no email is loaded, so a user already held in the cascaded
            // state is reused.
            if (string.IsNullOrWhiteSpace(WebAppState.LoggedInUser.Email))
            {
                await WebAppState.GetUser(this.AuthenticationStateTask);
                StateHasChanged();
            }
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The tabs reference is assigned only after the markup has rendered, so an early pass
            // can see null. _tabsStarted makes activation and the initial load run once per
            // component instance rather than on every render.
            if (tabs != null && !_tabsStarted)
            {
                _tabsStarted = true;
                // A missing startTab falls back to OrderHistory. An unknown value such as
                // startTab=Foo reaches default and opens DrugTracing, and matching against the
                // enum names is case-sensitive.
                switch (StartTab ?? nameof(TabPanelItems.OrderHistory))
                {
                    case nameof(TabPanelItems.OrderHistory):
                        tabs.ActivatePanel(index: (int)TabPanelItems.OrderHistory);
                        break;
                    case nameof(TabPanelItems.DrugTracing):
                        tabs.ActivatePanel(index: (int)TabPanelItems.DrugTracing);
                        break;
                    case nameof(TabPanelItems.Payment):
                        tabs.ActivatePanel(index: (int)TabPanelItems.Payment);
                        break;
                    case nameof(TabPanelItems.OpenOrders):
                        tabs.ActivatePanel(index: (int)TabPanelItems.OpenOrders);
                        break;
                    default:
                        tabs.ActivatePanel(index: (int)TabPanelItems.DrugTracing);
                        break;
                }

                // Invoices load before open orders, and each loader re-renders when it finishes.
                await SetInvoices();
                await GetOpenOrders();
            }
        }


        #endregion

        #region Object Variables
        [Parameter] [SupplyParameterFromQuery(Name = "startTab")] public string StartTab { get; set; }
        private string? _invoiceNo;
        /// <summary>
        /// Default range runs from the first day of the current month, in the current culture, to
        /// today; on the 17th it covers the 1st through the 17th.
        /// </summary>
        private DateTime? _startDate = DateTime.Today.StartOfMonth(CultureInfo.CurrentCulture);
        private DateTime? _endDate = DateTime.Today;
        private string? _ndc;
        private List<Invoice> _invoices = new();
        private string? _salesOrderNo = string.Empty;
        private HashSet<Invoice> _selectedInvoices = new();
        private MudTabs tabs { get; set; }
        private List<SalesOrder> _openSalesOrders = new();
        /// <summary>
        /// Expanded or collapsed state of each open order, keyed by SalesOrderNo.
        /// </summary>
        private readonly Dictionary<string, bool> _showOpenOrderDetails = new();
        private bool _showPaymentPopup;
        private bool _tabsStarted;
        /// <summary>
        /// SVG markup for a 24x24 download glyph.
        /// </summary>
        private const string DownloadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
        /// <summary>
        /// The values are cast to panel indexes for ActivatePanel and compared with
        /// ActivePanelIndex, so they must follow the order of the tab panels. Their names are
        /// matched against startTab through nameof.
        /// </summary>
        private enum TabPanelItems
        {
            OrderHistory = 0,
            DrugTracing = 1,
            Payment = 2,
            OpenOrders = 3
        }
        private async Task GetOpenOrders()
        {
            isLoading = true;
            // Cleared first because Add in the loop below throws on a key that is already present,
            // such as one left from an earlier load.
            _showOpenOrderDetails.Clear();
            _openSalesOrders = await HttpClient.GetOpenSalesOrders(WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.PriceLevel);
            // A null response is treated as no open orders.
            if (_openSalesOrders == null)
            {
                _openSalesOrders = new List<SalesOrder>();
            }
            
            // Distinct is needed because the list can hold several entries with the same order
            // number, and Add would throw on the second one.
            foreach (var soNo in _openSalesOrders.Select(x => x.SalesOrderNo).Distinct())
            {
                _showOpenOrderDetails.Add(soNo, false);
            }
            
            isLoading = false;
            StateHasChanged();
        }

        private async Task SetInvoices()
        {
            isLoading = true;

            // A typed invoice number clears the NDC filter so the two are not combined; the dates
            // are still sent.
            if (!string.IsNullOrWhiteSpace(_invoiceNo))
            {
                _ndc = string.Empty;
            }

            //Get the Invoices
            if (tabs != null && tabs.ActivePanelIndex == (int)TabPanelItems.Payment)
            {
                // On the Payment tab only the customer's open invoices are fetched, and the
                // invoice number, dates and NDC are ignored. A null tabs reference falls through
                // to history.
                _invoices = await HttpClient.GetOpenInvoices(WebAppState.SelectedCustomer.CustomerNo);
            }
            else
            {
                // Hyphens are stripped from the NDC, so "1234-5678-90" is sent as "1234567890".
                _invoices = await HttpClient.GetInvoiceHeaderHistory(WebAppState.SelectedCustomer.CustomerNo, _invoiceNo, _startDate, _endDate, _ndc?.Replace("-", ""), WebAppState.SelectedCustomer.PriceLevel);
            }

            // Null or empty results raise a warning and become an empty list, so the markup binds
            // to a non-null collection.
            if (_invoices == null || !_invoices.Any())
            {
                WebAppState.SendSnackbarNotification("No Invoices Found. Try Expanding The Date Range.", Severity.Warning);
                _invoices = new List<Invoice>();
            }
            
            isLoading = false;
            StateHasChanged();
        }

        private async Task DownloadInvoice(Invoice invoice)
        {
            // The event is tracked before the fetch, so not-found attempts are counted too.
            Analytics.TrackEvent("download_invoice", new {CustomerNo = WebAppState.SelectedCustomer.CustomerNo});
            
            var invoiceBytes = await HttpClient.GetInvoiceFile(invoice.InvoiceNo, WebAppState.SelectedCustomer.CustomerNo);
            // Null or zero-length bytes mean the file is missing. Otherwise the file is named
            // CustomerNo_InvoiceNo.pdf, e.g. customer C1 and invoice 100 give C1_100.pdf.
            if (invoiceBytes == null || invoiceBytes.Length == 0)
            {
                WebAppState.SendSnackbarNotification($"Invoice {invoice.InvoiceNo} Not Found", Severity.Error);
            }
            else
            {
                // Bytes travel to JavaScript as a base64 string.
                await JSRuntime.InvokeAsync<object>("saveAsFile", $"{WebAppState.SelectedCustomer.CustomerNo}_{invoice.InvoiceNo}.pdf", Convert.ToBase64String(invoiceBytes));
            }
        }

        private async Task DownloadT3(Invoice invoice)
        {
            // Errors from the fetch or the interop call are logged and shown as a snackbar instead
            // of propagating.
            try
            {
                Analytics.TrackEvent("download_t3", new {CustomerNo = WebAppState.SelectedCustomer.CustomerNo});
                
                var invoiceBytes = await HttpClient.GetT3File(invoice.InvoiceNo, WebAppState.SelectedCustomer.CustomerNo);
                if (invoiceBytes == null || invoiceBytes.Length == 0)
                {
                    WebAppState.SendSnackbarNotification("Invoice Not Found", Severity.Error);
                }
                else
                {
                    // The T3 file is named by invoice number alone, with no customer prefix.
                    await JSRuntime.InvokeAsync<object>("saveAsFile", $"{invoice.InvoiceNo}.pdf", Convert.ToBase64String(invoiceBytes));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error Downloading T3. Customer: {CustomerNo} Invoice: {InvoiceNo}", WebAppState.SelectedCustomer.CustomerNo, invoice.InvoiceNo);
                WebAppState.SendSnackbarNotification("Error Downloading T3", Severity.Error);
            }
        }

        private async Task DownloadAllSelectedInvoices()
        {
            if (!_selectedInvoices.Any())
            {
                WebAppState.SendSnackbarNotification("No Invoice Selected", Severity.Warning);
            }
            else
            {
                // Invoices download one after another, each producing its own file. An exception
                // from DownloadInvoice is not caught here and ends the loop.
                foreach (var invoice in _selectedInvoices)
                {
                    await DownloadInvoice(invoice);
                }
            }
        }

        private async Task DownloadAllSelectedT3()
        {
            // DownloadT3 catches its own errors, so one failed invoice does not stop the rest.
            foreach (var invoice in _selectedInvoices)
            {
                await DownloadT3(invoice);
            }
        }

        private async Task DownloadAllSelectedT3Excel()
        {
            try
            {
                Analytics.TrackEvent("download_t3_excel", new {CustomerNo = WebAppState.SelectedCustomer.CustomerNo});
                // Joining builds repeated query keys: invoices A and B give "A&invoiceNos=B", with
                // no key before the first number. An empty selection gives an empty string.
                var invoiceNosQueryString = string.Join("&invoiceNos=", _selectedInvoices.Select(i => i.InvoiceNo).Distinct());
                var invoiceBytes = await HttpClient.GetT3ExcelFile(invoiceNosQueryString, WebAppState.SelectedCustomer.CustomerNo);
                if (invoiceBytes == null || invoiceBytes.Length == 0)
                {
                    WebAppState.SendSnackbarNotification("Error Downloading Invoice", Severity.Error);
                }
                else
                {
                    // All selected invoices arrive as one workbook named after the customer.
                    await JSRuntime.InvokeAsync<object>("saveAsFile", $"{WebAppState.SelectedCustomer.CustomerNo}.xlsx", Convert.ToBase64String(invoiceBytes));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error Downloading T3. Customer: {CustomerNo} Invoice: {InvoiceNos}", WebAppState.SelectedCustomer.CustomerNo, _selectedInvoices.Select(i => i.InvoiceNo));
                WebAppState.SendSnackbarNotification("Error Downloading T3", Severity.Error);
            }
            
        }

        private void SelectedInvoiceChange(HashSet<Invoice> items)
        {
            // The 60-invoice limit applies only on the Payment tab. A rejected selection is not
            // stored, so the previous set stays selected. This reads tabs without a null check.
            if (tabs.ActivePanelIndex == (int)TabPanelItems.Payment && items.Count > 60)
            {
                WebAppState.SendSnackbarNotification($"You Can Only Select 60 Invoices At A Time For Payment. {items.Count} Currently Selected", Severity.Error);
                return;
            }
            _selectedInvoices = items;
        }
        
        private async Task PanelChanged(int index)
        {
            // Entering Payment discards the selection and the list, so history selections do not
            // carry into payment. Other tabs keep their selection while the list reloads.
            if (index == (int)TabPanelItems.Payment)
            {
                _selectedInvoices = new();
                _invoices = new();
            }
            
            // Invoices are refetched on each tab switch; open orders are not reloaded here.
            await SetInvoices();
            StateHasChanged();
        }
        
        private async Task MakePayment()
        {
            // The cap is checked again at payment time, independent of the selection handler.
            if (_selectedInvoices.Count > 60)
            {
                WebAppState.SendSnackbarNotification($"You Can Only Select 60 Invoices At A Time For Payment. {_selectedInvoices.Count} Currently Selected", Severity.Error);
                return;
            }

            // The summed balance must be positive. Balances of 50 and -70 sum to -20 and are
            // rejected, and an empty selection sums to 0 and is rejected as well.
            if (_selectedInvoices.Sum(x => x.Balance) <= 0)
            {
                WebAppState.SendSnackbarNotification("Invoice Balance Must Be More Than $0.00", Severity.Error);
                return;
            }

            // Payment only opens the popup here by setting its flag.
            _showPaymentPopup = true;
            StateHasChanged();
        }

        private async Task GetInvoiceBody(Invoice invoice)
        {
            isLoading = true;
            // The invoice is located by number so that the entry in the current list receives the
            // items.
            var invoiceIndex = _invoices.FindIndex(i => i.InvoiceNo == invoice.InvoiceNo);
            var invoiceBody = await HttpClient.GetInvoiceBodyHistory(invoice.CustomerNo, invoice.InvoiceNo, WebAppState.SelectedCustomer.PriceLevel);
            if (_invoices[invoiceIndex] != null)
            {
                // Only Items is copied from the body response; header fields in the list stay as
                // loaded.
                _invoices[invoiceIndex].Items = invoiceBody.Items;
            }

            isLoading = false;
        }
        #endregion

        #region Filter Functions
        /// <summary>
        /// Single-argument wrapper that binds the filter to the current invoice-number search.
        /// </summary>
        private bool FilterFunctionOne(Invoice invoice) => FilterFunction(invoice, _invoiceNo);

        private bool FilterFunction(Invoice invoice, string? invoiceNo)
        {
            // A blank search matches every invoice.
            if (string.IsNullOrWhiteSpace(invoiceNo))
                return true;
            // Case-insensitive substring match, so "ab1" matches "INV-AB12".
            if (invoice.InvoiceNo.Contains(invoiceNo, StringComparison.OrdinalIgnoreCase))
                return true;
            if ((invoice.InvoiceNo ?? "").Contains(invoiceNo))
                return true;
            return false;
        }
        #endregion

        #region Item Show Logic
        private async Task ShowInvoiceDetails(string invoiceNo)
        {
            var invoice = _invoices.First(f => f.InvoiceNo == invoiceNo);
            // Each call toggles visibility.
            invoice.ShowDetails = !invoice.ShowDetails;
            // Lines are fetched only on an expand with no items loaded. Collapsing and expanding
            // again reuses the items already fetched.
            if (invoice.ShowDetails && invoice.Items.Count == 0)
            {
                await GetInvoiceBody(invoice);
            }
        }

        private void ShowOpenOrderDetails(string salesOrderNo)
        {
            // An order number that is not yet tracked counts as hidden, so the first toggle shows
            // it.
            if (_showOpenOrderDetails.TryGetValue(salesOrderNo, out var isShown))
            {
                _showOpenOrderDetails[salesOrderNo] = !isShown;
            }
            else
            {
                _showOpenOrderDetails.Add(salesOrderNo, true);
            }
        }
        #endregion
    }
}
