/*
 * Yes/no dialog that shows ContentText: the filled button closes with Ok(true) while Cancel
 * dismisses, so the caller reads the choice from the result's Canceled flag.
 */

using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Shared
{
    public partial class ConfirmationDialog: ComponentBase
    {
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Parameter] public string ContentText { get; set; }
        [Parameter] public string ButtonText { get; set; }
        [Parameter] public Color Color { get; set; }

        void Submit() => MudDialog.Close(DialogResult.Ok(true));
        void Cancel() => MudDialog.Cancel();
    }
}
