/*
 * Code-behind for an item autocomplete box. Search runs on input, and terms of three or more
 * characters filter an item cache held on the shared WebAppState. That cache is fetched over HTTP
 * on first use, and matches whose description starts with the term are ranked first. Enter or Tab
 * logs the term and hands it to the parent. Hover flags, the click handler and WebAppState's
 * app-wide click event together decide whether the dropdown stays open.
 */
using CaltaBex.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Classes;
using KeyHubShared.Interfaces;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Shared;

public partial class ItemSearch
{
    [Parameter]
    public bool ShowAddIcon { get; set; }
    
    [Parameter]
    public bool IsNavBarSearch { get; set; }
    
    [Parameter]
    public EventCallback<WebItem> OnAddQuickItem { get; set; }
    
    [Parameter]
    public EventCallback<string> OnItemClick { get; set; }
    
    [Parameter]
    public EventCallback<string> OnAdornmentClick { get; set; }
    
    [Parameter]
    public EventCallback<string> OnEnterPressed { get; set; }

    
    [CascadingParameter]
    public WebAppState WebAppState { get; set; }
    
    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; }
    
    [Inject]
    private AuthorizedKeyApiHttpClient HttpClient { get; set; }
    
    [Inject]
    private IHelper Helper { get; set; }
    [Inject]
    private IDialogService DialogService { get; set; }

    private List<ItemCacheRecord> _searchResults = new List<ItemCacheRecord>();
    private string _searchTerm;

    private bool _dropdownVisible;
    private bool _searchHover;

    protected override Task OnInitializedAsync()
    {
        // Subscribes to the app-wide click event so that clicks elsewhere can close the dropdown;
        // see GlobalClickEventHandler.
        WebAppState.OnClick += GlobalClickEventHandler;
        return base.OnInitializedAsync();
    }
    private async Task UpdateSearchResults(string searchTerm)
     {
         // Customers without web product access get no change to the results at all, not even a
         // clear.
         if (!WebAppState.SelectedCustomer.CanViewWebProducts)
         {
             return;
         }
         // Results are reset before the length check, so a blank or short term such as "ab"
         // renders an empty list.
         _searchResults = new List<ItemCacheRecord>();
         if (string.IsNullOrWhiteSpace(searchTerm) || searchTerm.Length < 3)
         {
             await InvokeAsync(StateHasChanged);
             return;
         }

         // When no add icon is shown, a description-only placeholder record is added first, and
         // the stable sort below keeps it ahead of the real matches.
         if (!this.ShowAddIcon)
         {
             _searchResults = new List<ItemCacheRecord>()
             {
                 new ItemCacheRecord()
                 {
                     NormalizedDescription = "See All Searches For: \"" + searchTerm + "\""
                 }
             };
         }
         // Item1 is matched against the lowercased AutoCompleteString; a nonblank Item2 also
         // requires each match's Strength to contain it.
         var searchTermProcessed = Helper.SearchTermProcessor(searchTerm);
         searchTerm = searchTermProcessed.Item1;
         try
         {
             // The cache is fetched once and shared through WebAppState. A null reply is stored as
             // an empty list, so it is not fetched again.
             if (WebAppState.ItemCacheRecords == null)
             {
                WebAppState.ItemCacheRecords = await HttpClient.GetItemCache(WebAppState.IsSpecialtySite) ?? new List<ItemCacheRecord>();
             }
             
             if (!string.IsNullOrWhiteSpace(searchTermProcessed.Item2))
             {
                 // Descending order on a bool puts true first. For the term "amox", "Amoxicillin"
                 // ranks ahead of "Co-Amoxiclav", and ties keep their cache order.
                 _searchResults.AddRange(WebAppState.ItemCacheRecords.Where(i =>
                     i.AutoCompleteString.ToLower().Contains(searchTermProcessed.Item1) && i.Strength.Contains(searchTermProcessed.Item2))
                     .ToList().OrderByDescending(o=>o.NormalizedDescription.ToLower().StartsWith(searchTermProcessed.Item1)));
             }
             else
             {
                 _searchResults.AddRange(WebAppState.ItemCacheRecords.Where(i =>
                     i.AutoCompleteString.ToLower().Contains(searchTerm))
                     .ToList().OrderByDescending(o=>o.NormalizedDescription.ToLower().StartsWith(searchTerm)));
             }
         }
         catch (Exception e)
         {
             // Returns without re-rendering, so the list keeps whatever was added before the
             // exception.
             WebAppState.SendSnackbarNotification("Error With Autocomplete. Please Hit Enter To Search", Severity.Error);
             Serilog.Log.Error(e, "Error Building Autocomplete");
             return;
         }
         await InvokeAsync(StateHasChanged);
     }

    private async void Search()
    {
        // Unlike UpdateSearchResults, this also returns when no customer is selected.
        if (WebAppState.SelectedCustomer == null || WebAppState.SelectedCustomer.CanViewWebProducts == false)
        {
            return;
        }
        // Terms under three characters pass an empty string instead, which UpdateSearchResults
        // treats as a clear.
        if (!string.IsNullOrEmpty(_searchTerm) && _searchTerm.Length >= 3)
        {
            await UpdateSearchResults(_searchTerm);
            await InvokeAsync(StateHasChanged);
        }
        else
        {
            await UpdateSearchResults(
                "");
        }
  
    }

    private void KeyboardEventHandler(KeyboardEventArgs args)
    {
        // Tab submits just like Enter. The parent callback is started but not awaited.
        if (args.Key == "Enter" || args.Key == "Tab")
        {
            LogSearch();
            OnEnterPressed.InvokeAsync(_searchTerm);
        }
    }

    private void GlobalClickEventHandler()
    {
        // While the pointer is over the search area, a click counts as inside it, so the dropdown
        // stays open.
        if (_searchHover) return;
        _dropdownVisible = false;
        StateHasChanged();
    }

    private void SearchClickEventHandler(MouseEventArgs args)
    {
        _dropdownVisible = true;
        StateHasChanged();
    }
    private void SearchHoverEventHandler(MouseEventArgs args)
    {
        _searchHover = true;
        StateHasChanged();
    }
    
    private void SearchHoverEndEventHandler(MouseEventArgs args)
    {
        _searchHover = false;
        StateHasChanged();
    }

    private async void LogSearch()
    {

        // The dropdown closes before the logging request, and _searchTerm is read before any
        // await.
        _dropdownVisible = false;
        StateHasChanged();

        await HttpClient.LogSearchTerm(_searchTerm, WebAppState.SelectedCustomer.CustomerNo);

    }

    private void OpenSearchTut()
    {
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true
        };

        var parameters = new DialogParameters
        {
            { "OpenPanel", "Search" }
        };
        
        DialogService.Show<CaltaBex.Dialogs.TutorialDialog>("", parameters,options);

    }
}
