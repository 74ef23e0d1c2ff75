using CaltaBex.Dialogs;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Models;
using MudBlazor;
using Serilog;

namespace CaltaBex.Classes;

/// <summary>
/// The multi-factor check of a signed-in web login: a hash kept in local storage under AccessKey that the
/// store API still accepts lets the user in; otherwise a code is e-mailed and asked for in MultiFactorAuthDialog.
/// </summary>
public class MultiFactorAuthHandler
{
    private const string AccessKey = "AccessKey";
    private readonly AuthorizedKeyApiHttpClient _httpClient;
    private readonly LocalStorageAccessor _localStorageAccessor;
    private readonly IDialogService _dialogService;

    public MultiFactorAuthHandler(AuthorizedKeyApiHttpClient httpClient, LocalStorageAccessor localStorageAccessor, IDialogService dialogService)
    {
        _httpClient = httpClient;
        _localStorageAccessor = localStorageAccessor;
        _dialogService = dialogService;
    }

    /// <summary>
    /// Sets LoggedInUser.IsAuthorized once the stored hash or an entered code is valid.
    /// </summary>
    public async Task AuthorizeUser(WebLogin loggedInUser)
    {
        var storedHash = await _localStorageAccessor.GetValueAsync(AccessKey);
        if (!string.IsNullOrWhiteSpace(storedHash))
        {
            var response = await _httpClient.ValidateStoredAuthHash(loggedInUser.Email, storedHash);
            if (response is { Valid: true })
            {
                loggedInUser.IsAuthorized = true;
                return;
            }
        }

        Log.Information("Asking {Email} for a multi-factor code", loggedInUser.Email);
        await _httpClient.GenerateMultiFactorCode(loggedInUser.Email);
        var parameters = new DialogParameters { { "LoggedInUser", loggedInUser } };
        var options = new DialogOptions { BackdropClick = false, CloseButton = false, CloseOnEscapeKey = false };
        var dialog = await _dialogService.ShowAsync<MultiFactorAuthDialog>("Verification Code", parameters, options);
        await dialog.Result;
    }
}
