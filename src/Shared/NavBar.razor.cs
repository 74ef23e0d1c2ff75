using CaltaBex.Classes;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Shared;

public partial class NavBar
{
    private const string SeeAllSearchesFor = "See All Searches For: \"";

    [CascadingParameter] public WebAppState WebAppState { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    protected override void OnInitialized() => WebAppState.OnLayoutRefresh += () => InvokeAsync(StateHasChanged);

    private int CartItemCount => WebAppState.ShoppingCartContainer.ShoppingCarts.Sum(cart => cart.Items.Count);

    /// <summary>A picked item opens by its item code; the "See All Searches For" row searches its term.</summary>
    private void SearchItem(string itemCodeOrDescription)
    {
        if (itemCodeOrDescription.StartsWith(SeeAllSearchesFor))
        {
            SearchFor(itemCodeOrDescription[SeeAllSearchesFor.Length..].TrimEnd('"'));
            return;
        }

        NavigationManager.NavigateTo("/Search?exactItemCode=" + Uri.EscapeDataString(itemCodeOrDescription));
    }

    private void SearchFor(string searchTerm)
    {
        NavigationManager.NavigateTo("/Search?searchTerm=" + Uri.EscapeDataString(searchTerm ?? ""));
    }
}
