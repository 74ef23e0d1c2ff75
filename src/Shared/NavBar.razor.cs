using CaltaBex.Classes;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Shared;

public partial class NavBar
{
    private const string SeeAllSearchesFor = "See All Searches For: \"";

    [CascadingParameter] public WebAppState WebAppState { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    private int CartItemCount => WebAppState.ShoppingCartContainer.ShoppingCarts.Sum(cart => cart.Items.Count);

    /// <summary>
    /// The Search page's address, through Reload as the catalog's links go, so that searching again while
    /// on Search loads the page anew (the router would otherwise keep the page and its old results).
    /// </summary>
    private static string SearchPage(string query) => "/Reload?returnUrl=" + Uri.EscapeDataString("Search?" + query);

    /// <summary>A picked item opens by its item code; the "See All Searches For" row searches its term.</summary>
    private void SearchItem(string itemCodeOrDescription)
    {
        if (itemCodeOrDescription.StartsWith(SeeAllSearchesFor))
        {
            SearchFor(itemCodeOrDescription[SeeAllSearchesFor.Length..].TrimEnd('"'));
            return;
        }

        NavigationManager.NavigateTo(SearchPage("exactItemCode=" + Uri.EscapeDataString(itemCodeOrDescription)));
    }

    private void SearchFor(string searchTerm)
    {
        NavigationManager.NavigateTo(SearchPage("searchTerm=" + Uri.EscapeDataString(searchTerm ?? "")));
    }
}
