/*
 * Code-behind for a toggle that marks one web item as a favorite for the selected customer. The
 * request record is built once at initialization. Each toggle flips the item's flag, calls the add
 * or remove endpoint that matches the new value, and shows a success snackbar.
 */
using CaltaBex.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Shared;

public partial class FavoriteButton
{
    [Parameter]
    public WebItem WebItem { get; set; }
    
    [CascadingParameter]
    public WebAppState WebAppState { get; set; }

    FavoriteStoreItem Item;

    protected override void OnInitialized()
    {
        // Built once, so a later change of selected customer is not reflected in this record.
        Item = new()
        {
            ItemCode = WebItem.ItemCode,
            CustomerNo = WebAppState.SelectedCustomer.CustomerNo
        };
    }

    private async void ToggleFavorite()
    {
        // The flag is flipped first, and its new value then decides which endpoint runs.
        WebItem.IsFavorite = !WebItem.IsFavorite;

        if (WebItem.IsFavorite)
        {

            await WebAppState.AuthorizedHttpClient.AddFavoriteStoreItem(Item);
            WebAppState.SendSnackbarNotification(WebItem.NormalizedDescription + " Added to Favorites", Severity.Success);
        }
        else
        {
            await WebAppState.AuthorizedHttpClient.RemoveFavoriteStoreItem(Item);
            WebAppState.SendSnackbarNotification(WebItem.NormalizedDescription + " Removed from Favorites",Severity.Success);
        }
    }

}
