using CaltaBex.Classes;
using CaltaBex.Dialogs;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using MudBlazor;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using System.Linq;

namespace CaltaBex.Pages
{
    [Authorize]
    public partial class Search : ComponentBase
    {
        private IEnumerable<WebItem> fullWebCatalog;

        private IEnumerable<WebItem> shownWebCatalog;

        /// <summary>
        /// Maps an item code to its AddToCartButton so that KeyHitInQuantity can reach the right
        /// button; the indexer throws KeyNotFoundException if no button has been registered for a
        /// code.
        /// </summary>
        private Dictionary<string, AddToCartButton> addToCartButtons = new();

        private int _totalWebItems;

        /// <summary>
        /// Current filter choices used by ChangeFilters; a null, empty or whitespace value means
        /// that attribute is not filtered.
        /// </summary>
        private string selectedStrength, selectedSize, selectedForm, selectedManufacturer;

        private bool isLoading;

        [Inject] private AuthorizedKeyApiHttpClient HttpClient { get; set; }

        [Inject] private IDialogService DialogService { get; set; }

        [CascadingParameter] public WebAppState WebAppState { get; set; }

        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "searchTerm")] public string SearchTerm { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "exactItemCode")] public string ExactItemCode { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "category")] public string Category { get; set; }

        /// <summary>
        /// Turns the loading flag on and renders before any await, so the page shows its loading
        /// state while the user and catalog load.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            isLoading = true;
            StateHasChanged();

            // A blank email means the user has not been loaded yet, so it is fetched from the
            // authentication state before the customer is checked.
            if(string.IsNullOrWhiteSpace(WebAppState.LoggedInUser.Email))
            {
                await WebAppState.GetUser(AuthenticationStateTask);
                StateHasChanged();
            }

            // The `== true` comparison treats a null SelectedCustomer the same as one that cannot
            // view web products: nothing is fetched and loading is cleared.
            if (WebAppState.SelectedCustomer?.CanViewWebProducts == true)
            {
                await SetWebCatalog();
            }
            else
            {
                isLoading = false;
                StateHasChanged();
            }
        }

        private async Task SetWebCatalog()
        {
            // Without an exact item code or a category, a search term must have at least three
            // characters. For example, "ab" returns here with no request, while "abc" goes on to
            // fetch. A whitespace-only Category counts as present because only IsNullOrEmpty is
            // checked.
            if(string.IsNullOrWhiteSpace(ExactItemCode) && string.IsNullOrEmpty(Category))
            {
                if(string.IsNullOrWhiteSpace(SearchTerm) || SearchTerm.Length < 3)
                {
                    isLoading = false;
                    StateHasChanged();
                    return;
                }
            }

            if(WebAppState.SelectedCustomer == null)
            {
                isLoading = false;
                StateHasChanged();
                return;
            }

             // One stopwatch times the whole search, and each log line records its elapsed seconds
             // so the stages can be compared.
             System.Diagnostics.Stopwatch totalTimer = new System.Diagnostics.Stopwatch();
             totalTimer.Start();
             Serilog.Log.Information("Search Timer: Customer {CustomerNo} Began Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
             // A category of "favorites", in any letter case, uses the favorites call, which takes
             // neither SearchTerm nor ExactItemCode.
             if(Category != null && Category.ToLower() == "favorites")
             {
                Serilog.Log.Information("Search Timer: Customer {CustomerNo} Began Favorites Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
                 fullWebCatalog = await HttpClient.GetFavoriteStoreItems(WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.PriceLevel, AuthorizedKeyApiHttpClient.Source, WebAppState.SelectedCustomer.AllocationGroup, 
                    WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo, WebAppState.SelectedCustomer.Chain, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.IsSpecialtySite);
                    Serilog.Log.Information("Search Timer: Customer {CustomerNo} Finished Favorites Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
             }
             else
             {
                Serilog.Log.Information("Search Timer: Customer {CustomerNo} Began Category Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
                 fullWebCatalog = await HttpClient.GetWebCatalog(SearchTerm, ExactItemCode, WebAppState.SelectedCustomer.CustomerNo, 
                     WebAppState.SelectedCustomer.PriceLevel, WebAppState.SelectedCustomer.AllocationGroup, WebAppState.SelectedCustomer.SalespersonNo, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.SelectedCustomer.Chain, Category, WebAppState.IsSpecialtySite);
                 Serilog.Log.Information("Search Timer: Customer {CustomerNo} Finished Category Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
             }

            if(fullWebCatalog == null || !fullWebCatalog.Any())
            {
                // When nothing is found and the term is exactly 12 digits, the first and last
                // characters are dropped and the search is run again.
                if(!string.IsNullOrWhiteSpace(SearchTerm) && SearchTerm.Length == 12 && SearchTerm.All(Char.IsNumber))//UPC, maybe
                {
                    Serilog.Log.Information("Search Timer: Customer {CustomerNo} Began Full Catalog Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
                    // Substring(1, 10) keeps the middle ten characters, so "012345678905" becomes
                    // "1234567890". SearchTerm itself is overwritten, so the sort below and the
                    // bound query value use the shortened term.
                    SearchTerm = SearchTerm.Substring(1, SearchTerm.Length - 2);

                    fullWebCatalog = await HttpClient.GetWebCatalog(SearchTerm, ExactItemCode, WebAppState.SelectedCustomer.CustomerNo, 
                     WebAppState.SelectedCustomer.PriceLevel, WebAppState.SelectedCustomer.AllocationGroup, WebAppState.SelectedCustomer.SalespersonNo, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.SelectedCustomer.Chain, Category, WebAppState.IsSpecialtySite);
                 Serilog.Log.Information("Search Timer: Customer {CustomerNo} Finished Full Catalog Item Search At Total Time {TotalTime}", 
                    WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
                }
            }

             if(!string.IsNullOrWhiteSpace(SearchTerm) && fullWebCatalog != null)
             {
                // Sorting by a boolean in descending order puts items whose normalized description
                // starts with the term (case-insensitive) first. OrderBy is stable, so the
                // server's order is kept within each group. For example, with "asp", "Aspirin
                // 81mg" comes before "Baby Aspirin". The sort is deferred until the sequence is
                // enumerated.
                fullWebCatalog = fullWebCatalog.OrderByDescending(o => o.NormalizedDescription.ToLower().StartsWith(SearchTerm.ToLower()));
             }

                // A null result becomes an empty list. C2 items stay only for a C2-eligible
                // customer, and other items always stay. The Where is deferred over a list copy,
                // so it runs each time the page enumerates it.
                shownWebCatalog = (fullWebCatalog ?? Array.Empty<WebItem>()).ToList().Where(i => !i.IsC2() || WebAppState.SelectedCustomer.C2Eligible());
             
             // The loading flag is cleared before the final log and render, so the render after
             // Stop shows the results.
             isLoading = false;
            Serilog.Log.Information("Search Timer: Customer {CustomerNo} Completed Item Search At Total Time {TotalTime}", 
            WebAppState.SelectedCustomer.CustomerNo, totalTimer.Elapsed.TotalSeconds);
             totalTimer.Stop();
             StateHasChanged();
        }

        /// <summary>
        /// Rebuilds the shown list from the full catalog every time, so clearing a filter brings
        /// its items back. The C2 rule is applied first, and each non-blank selection then narrows
        /// the list further, so the active filters combine as AND.
        /// </summary>
        private void ChangeFilters()
        {
            shownWebCatalog = fullWebCatalog.Where(i => !i.IsC2() || WebAppState.SelectedCustomer.C2Eligible()).ToList();

            if(!string.IsNullOrWhiteSpace(selectedStrength))
            {
                shownWebCatalog = shownWebCatalog.Where(i => i.Strength == selectedStrength);
            }
            if(!string.IsNullOrWhiteSpace(selectedSize))
            {
                shownWebCatalog = shownWebCatalog.Where(i => i.Size == selectedSize);
            }
            if(!string.IsNullOrWhiteSpace(selectedForm))
            {
                shownWebCatalog = shownWebCatalog.Where(i => i.Form == selectedForm);
            }
            if(!string.IsNullOrWhiteSpace(selectedManufacturer))
            {
                shownWebCatalog = shownWebCatalog.Where(i => i.ManufacturerDescription == selectedManufacturer);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Each Change*Filter method stores one selection and reapplies every filter, so the other
        /// selections stay in effect.
        /// </summary>
        private void ChangeStrengthFilter(string strength)
        {
            selectedStrength = strength;
            ChangeFilters();
        }
        private void ChangeSizeFilter(string size)
        {
            selectedSize = size;
            ChangeFilters();
        }

        private void ChangeFormFilter(string form)
        {
            selectedForm = form;
            ChangeFilters();
        }

        private void ChangeManufacturerFilter(string manufacturer)
        {
            selectedManufacturer = manufacturer;
            ChangeFilters();
        }

        /// <summary>
        /// A null item opens no dialog. The parameter names "Item" and "WebAppState" must match the
        /// parameter names of ItemInfoDialog for the values to bind. The dialog has no title, and
        /// clicking the backdrop closes it.
        /// </summary>
        private void OpenLargeItemInfo(WebItem item)
        {
            if(item != null)
            {
                var options = new DialogOptions {BackdropClick = true, MaxWidth = MaxWidth.Medium};
                var parameters = new DialogParameters();
                parameters.Add("Item", item);
                parameters.Add("WebAppState", WebAppState);
                DialogService.Show<ItemInfoDialog>(null, parameters, options);
            }
        }

        /// <summary>
        /// Pressing Enter in an item's quantity field adds that item through its registered button;
        /// other keys do nothing.
        /// </summary>
        private async Task KeyHitInQuantity(KeyboardEventArgs arg, WebItem item)
        {
            if (arg.Key == "Enter")
            {
                await addToCartButtons[item.ItemCode].AddItemFromEnterKey(item.ItemCode);
            }
        }
    }
}
