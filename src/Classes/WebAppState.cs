using System.Security.Claims;
using System.Text.Json;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Classes;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using MudBlazor;
using Serilog;

namespace CaltaBex.Classes;

/// <summary>
/// The state of the storefront that MainLayout cascades to every page: the signed-in web login, its customers
/// and the selected one, the carts, the item cache and the categories.
/// </summary>
public class WebAppState
{
    private readonly MainLayout _mainLayout;
    private readonly ISnackbar _snackbar;
    private readonly MultiFactorAuthHandler _multiFactorAuthHandler;
    private readonly IJSRuntime _jsRuntime;
    private Task _gettingUser;

    public WebAppState(MainLayout mainLayout, AuthorizedKeyApiHttpClient authorizedHttpClient, ISnackbar snackbar,
        MultiFactorAuthHandler multiFactorAuthHandler, IDialogService dialogService, IAccessTokenProvider accessTokenProvider,
        LocalStorageAccessor localStorageAccessor, IJSRuntime jsRuntime)
    {
        _mainLayout = mainLayout;
        AuthorizedHttpClient = authorizedHttpClient;
        _snackbar = snackbar;
        _multiFactorAuthHandler = multiFactorAuthHandler;
        _jsRuntime = jsRuntime;
        ShoppingCartContainer = new WebShoppingCartContainer(authorizedHttpClient) { WebAppState = this };
    }

    public WebLogin LoggedInUser { get; set; } = new();
    public List<WebCustomer> Customers { get; set; } = new();
    public WebCustomer SelectedCustomer { get; set; }
    public bool IsSpecialtySite { get; set; }
    public bool IsGettingUser { get; set; }
    public List<ItemCacheRecord> ItemCacheRecords { get; set; }
    public List<string> Categories { get; set; } = new();
    public WebShoppingCartContainer ShoppingCartContainer { get; }
    public AuthorizedKeyApiHttpClient AuthorizedHttpClient { get; }

    /// <summary>Raised on any click in the layout, so open dropdowns can close.</summary>
    public event Action OnClick;

    public void HandleSiteClick() => OnClick?.Invoke();

    public void SendSnackbarNotification(string message, Severity severity) => _snackbar.Add(message, severity);

    /// <summary>Keyed by item code, so the same item's message is not shown twice at once.</summary>
    public void SendSnackbarNotification(string message, Severity severity, string itemCode, bool requireInteraction) =>
        _snackbar.Add(message, severity, options => options.RequireInteraction = requireInteraction, itemCode);

    public void RefreshLayout() => _mainLayout.Refresh();

    public async Task ReloadPage() => await _jsRuntime.InvokeVoidAsync("location.reload");

    public async Task SetupCarts() => await ShoppingCartContainer.RetrieveShoppingCartData();

    public async Task SetupItemCache() => ItemCacheRecords = await AuthorizedHttpClient.GetItemCache(IsSpecialtySite);

    public async Task UpdateCategories()
    {
        Categories = await AuthorizedHttpClient.GetWebCategories();
        RefreshLayout();
    }

    public async Task SelectCustomer(WebCustomer customer)
    {
        SelectedCustomer = customer;
        await SetupCarts();
        RefreshLayout();
    }

    /// <summary>
    /// Loads the web login of the signed-in e-mail and its customers, selects the first customer, runs the
    /// multi-factor check and, once the user is authorized, loads the carts and the item cache. A page that asks
    /// while the layout is already loading the user waits for that same load.
    /// </summary>
    public Task GetUser(Task<AuthenticationState> authenticationStateTask)
    {
        if (!IsGettingUser)
        {
            IsGettingUser = true;
            _gettingUser = LoadUser(authenticationStateTask);
        }

        return _gettingUser;
    }

    private async Task LoadUser(Task<AuthenticationState> authenticationStateTask)
    {
        try
        {
            var user = (await authenticationStateTask).User;
            var email = GetEmail(user);
            if (string.IsNullOrWhiteSpace(email))
            {
                return;
            }

            LoggedInUser = await AuthorizedHttpClient.GetWebUserFromEmail(email) ?? new WebLogin();
            Customers = await AuthorizedHttpClient.GetCustomersForWebUser(email) ?? new List<WebCustomer>();
            SelectedCustomer = Customers.FirstOrDefault();
            RefreshLayout();

            await _multiFactorAuthHandler.AuthorizeUser(LoggedInUser);
            if (LoggedInUser.IsAuthorized && SelectedCustomer != null)
            {
                await Task.WhenAll(SetupCarts(), SetupItemCache());
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error Getting User");
        }
        finally
        {
            IsGettingUser = false;
            RefreshLayout();
        }
    }

    /// <summary>B2C hands the e-mail in the "emails" claim, as a JSON array when it is one.</summary>
    private static string GetEmail(ClaimsPrincipal user)
    {
        var email = user.FindFirst("emails")?.Value ?? user.FindFirst(ClaimTypes.Email)?.Value ?? user.FindFirst("email")?.Value;
        if (email != null && email.StartsWith('['))
        {
            email = JsonSerializer.Deserialize<List<string>>(email)?.FirstOrDefault();
        }

        return email;
    }
}
