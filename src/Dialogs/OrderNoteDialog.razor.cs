/*
 * Code-behind for a dialog that edits a shopping cart's order note, starting from a copy of
 * CurrentOrderNote. Saving sends the note with the cart's header ID and existing customer PO
 * number to the API. On success it writes the note to the cart and closes with the note as the
 * result. On failure it shows an error, reloads through WebAppState and clears the note. Cancel
 * restores the original note.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Dialogs;

public partial class OrderNoteDialog : ComponentBase
{
    [Inject] public AuthorizedKeyApiHttpClient HttpClient { get; set; } = null!;
    
    [Parameter] public WebAppState WebAppState { get; set; } = null!;

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;
    [Parameter] public WebShoppingCart ShoppingCart { get; set; } = null!;
    [Parameter] public string CurrentOrderNote { get; set; } = null!;

    private string _orderNote = "";

    protected override void OnInitialized()
    {
        _orderNote = CurrentOrderNote;
    }

    private void Cancel()
    {
        ShoppingCart.OrderNote = CurrentOrderNote;
        _orderNote = CurrentOrderNote;
        MudDialog.Close(DialogResult.Cancel());
    }

    private async Task SaveOrderNote()
    {
        // The text is captured before the await, so the value sent and the value stored on success
        // match even if _orderNote changes during the call.
        var newOrderNote = _orderNote;

        var httpResponse = await HttpClient.UpdateCartPOAndNote(ShoppingCart.ShoppingCartHeaderID,
            ShoppingCart.CustomerPoNo, newOrderNote);

        if (httpResponse.IsSuccessStatusCode)
        {
            WebAppState.SendSnackbarNotification("Updated Order Note", Severity.Success);
            ShoppingCart.OrderNote = newOrderNote;
            _orderNote = newOrderNote;
            MudDialog.Close(DialogResult.Ok(_orderNote));
        }
        else
        {
            WebAppState.SendSnackbarNotification("Error Updating Order Note", Severity.Error);
            await WebAppState.ReloadPage();
            ShoppingCart.OrderNote = string.Empty;
            _orderNote = string.Empty;
        }
    }
}
