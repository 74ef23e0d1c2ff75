/*
 * Code-behind for a dialog that checks a multi-factor code for the logged-in user's email against
 * the API. On a valid response it marks the user authorized, stores the new hash under "AccessKey"
 * in local storage, navigates to a reload route carrying the current address and closes the
 * dialog. A null or invalid response only shows a snackbar error and leaves the dialog open.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Dialogs;

public partial class MultiFactorAuthDialog : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;
    [CascadingParameter] public WebAppState WebAppState { get; set; } = null!;
    [Parameter] public WebLogin LoggedInUser { get; set; } = null!;
    [Inject] public AuthorizedKeyApiHttpClient HttpClient { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private LocalStorageAccessor LocalStorageAccessor { get; set; } = null!;
    
    private string code;

    private async Task Submit()
    {
        var authResponse = await HttpClient.ValidateMultiFactorCode(LoggedInUser.Email, code);

        if (authResponse is null)
        {
            Snackbar.Add("Error Validating Code", Severity.Error);
            return;
        }
        
        if (authResponse.Valid)
        {
            LoggedInUser.IsAuthorized = true;
            await LocalStorageAccessor.SetValueAsync("AccessKey", authResponse.NewAuthHash);
            // The current URI is escaped so that its own query characters stay inside the
            // returnUrl value.
            Navigation.NavigateTo("reload?returnUrl=" + Uri.EscapeDataString(Navigation.Uri), false);
            MudDialog.Close();
        }
        
        if (!authResponse.Valid)
        {
            Snackbar.Add("Invalid Code Supplied. Please Try Again", Severity.Error);
        }
    }
}
