/*
 * Single-button notice dialog that shows ContentText, with a button whose text and color the
 * caller sets.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;

using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Shared
{
    public partial class DispenseReportDialog: ComponentBase
    {
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Parameter] public string ContentText { get; set; }
        [Parameter] public string ButtonText { get; set; }
        [Parameter] public Color Color { get; set; }

        /// <summary>
        /// There is no cancel action here, so pressing the button always yields Ok(true), which
        /// only signals that the notice was acknowledged.
        /// </summary>
        void Submit() => MudDialog.Close(DialogResult.Ok(true));
    }
}
