/*
 * Shows an item's code that opens a summary popover while the pointer is over it and, on click, an
 * item details dialog. The _isItemViewOpen flag, toggled by the mouse handlers, drives the
 * popover; the click hands the item and app state to the dialog.
 */
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Shared
{
    public partial class ItemCodeDisplay
    {
        [Parameter]
        public CaltaBex.Classes.WebAppState WebAppState { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        private bool _isItemViewOpen;

        [Parameter]
        public WebItem Item { get; set; }

        private void MouseOverItemCode()
        {
            _isItemViewOpen = true;
        }

        private void MouseOut()
        {
            _isItemViewOpen = false;
        }

        private void OpenLargeItemInfo()
        {
            if (Item != null)
            {
                DialogOptions options = new DialogOptions
                {
                    BackdropClick = true,
                    MaxWidth = MaxWidth.ExtraLarge

                };
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Item", Item);
                parameters.Add("WebAppState", WebAppState);
                // The dialog gets no title, and a null item opens nothing. The "Item" and
                // "WebAppState" keys must match the dialog's parameter names.
                DialogService.Show<CaltaBex.Dialogs.ItemInfoDialog>(null, parameters, options);
            }
        }
    }
}
