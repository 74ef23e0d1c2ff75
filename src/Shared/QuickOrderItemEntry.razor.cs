/*
 * Handles one quick-order row. Text typed into the code field is matched against the cached item
 * list in the shared app state. A match triggers a catalog request priced for the selected
 * customer, and the first result, if any, replaces the row's item. The quantity field only copies its bound
 * value onto the current item, and each lookup copies it again, so a quantity typed before the
 * code carries over.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Utilities;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Shared;

public partial class QuickOrderItemEntry
{
    [CascadingParameter] public WebAppState WebAppState { get; set; }

    [Parameter] public QuickOrderItem Item { get; set; }

    [Inject] public Utilities.HttpClientCustomProvider.AuthorizedKeyApiHttpClient HttpClient { get; set; }
    /// <summary>
    /// Bound to the quantity field and starts at 1, matching its placeholder.
    /// </summary>
    private int quantityHolder = 1;
    private string _errorMessage;

    [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
    public QuickOrderItemEntry()
    {
        Item = new QuickOrderItem();
    }

    public QuickOrderItemEntry(WebItem item)
    {
        Item = new QuickOrderItem()
        {
            WebItem = item
        };
    }

    private async Task ItemQuantityChanged()
    {
        // Sets the quantity only on the current item; a later code lookup replaces the item, which
        // is why the lookup reapplies this holder.
        Item.WebItem.QuantityAdding = quantityHolder;
    }

    private async Task ItemValueChanged(string searchString)
    {
        _errorMessage = string.Empty;
        if (string.IsNullOrWhiteSpace(searchString))
        {
            // Clearing the field resets the row to an empty item and skips the lookup.
            Item.WebItem = new WebItem();
            return;
        }
        
        // Example: input "12-34" becomes "1234" and can match an item code, an NDC stored as
        // "1234", or an NDC stored as "12-34" once its dashes are removed.
        searchString = searchString.Replace("-", string.Empty);
        var selectedItem = WebAppState.ItemCacheRecords
            .FirstOrDefault(i => 
                i.ItemCode == searchString
                || i.NDC == searchString
            || i.NDC?.Replace("-", string.Empty) == searchString
                           );

        if (selectedItem is not null && !string.IsNullOrWhiteSpace(selectedItem.ItemCode))
        {
            var result = await HttpClient.GetWebCatalog("",
                selectedItem.ItemCode,
                WebAppState.SelectedCustomer.CustomerNo,
                WebAppState.SelectedCustomer.PriceLevel,
                WebAppState.SelectedCustomer.AllocationGroup,
                WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo,
                WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV,
                WebAppState.SelectedCustomer.Chain, "",
                WebAppState.IsSpecialtySite);
            Item.WebItem = result.FirstOrDefault() ?? Item.WebItem;
            Item.WebItem.QuantityAdding = quantityHolder;
            _errorMessage = result.Any() ? string.Empty : "Could Not Find Item";
            await InvokeAsync(StateHasChanged);
        }
        else
        {
            // Reached when no cached record matches or the match has a blank item code; the text
            // shows beside the row.
            _errorMessage = "Could Not Find Item";
        }
    }
}
