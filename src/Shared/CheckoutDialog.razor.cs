/*
 * Backs the checkout dialog markup: the caller supplies carts, a per-cart discount map and app
 * state, the markup builds one table row per cart from them, and both buttons end the dialog
 * through the cascaded MudDialogInstance.
 */
using System.Collections.Generic;
using KeyHubShared.Models;
using CaltaBex.Classes;

using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Shared
{
    public partial class CheckoutDialog: ComponentBase
    {
        /// <summary>
        /// Icon markup for rows one to four; the markup switches on row position, so a fifth or
        /// later row shows no icon.
        /// </summary>
        private const string FirstCartIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm11 10h2V5h-4v2h2v8zm7-14H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14z\"/>";
        private const string SecondCartIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm18-4H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14zm-4-4h-4v-2h2c1.1 0 2-.89 2-2V7c0-1.11-.9-2-2-2h-4v2h4v2h-2c-1.1 0-2 .89-2 2v4h6v-2z\"/>";
        private const string ThirdCartIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 1H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14zM3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm14 8v-1.5c0-.83-.67-1.5-1.5-1.5.83 0 1.5-.67 1.5-1.5V7c0-1.11-.9-2-2-2h-4v2h4v2h-2v2h2v2h-4v2h4c1.1 0 2-.89 2-2z\"/>";
        private const string FourthCartIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm12 10h2V5h-2v4h-2V5h-2v6h4v4zm6-14H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14z\"/>";

        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        /// <summary>
        /// Must be set with a selected customer, since the markup reads its CustomerName and
        /// ShipToAddress1.
        /// </summary>
        [Parameter] public WebAppState WebAppState { get; set; }
        [Parameter] public string ContentText { get; set; }
        [Parameter] public string ButtonText { get; set; }
        [Parameter] public Color Color { get; set; }
        [Parameter] public List<WebShoppingCart> Carts { get; set; }
        /// <summary>
        /// Last-seen discount per ShoppingCartHeaderID; a missing key reads as 0, and values are
        /// compared rounded to two places, so 10.004 versus 10.00 shows no notice.
        /// </summary>
        [Parameter] public Dictionary<int, decimal> CartDiscountPair { get; set; }

        void Submit() => MudDialog.Close(DialogResult.Ok(true));
        void Cancel() => MudDialog.Cancel();
    }
}
