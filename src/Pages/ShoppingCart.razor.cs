/*
 * Drives the cart page over WebAppState.ShoppingCartContainer: each edit goes through the
 * container or the API client and then re-renders. Clearing a cart, applying a promo and
 * submitting all recompute the tax of all carts, since one amount covers every cart. Checkout is a
 * chain of checks and dialogs in which an error or any cancel stops it before anything is
 * submitted. After submission, carts the container no longer holds count as placed and may be
 * printed. Printing waits behind a flag until the next render has drawn the printout.
 */
using System.Net.Http.Json;
using CaltaBex.Classes;
using CaltaBex.Dialogs;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using KeyHubShared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor;

namespace CaltaBex.Pages
{
    /// <summary>
    /// The customer's carts, one per cart type: quantities, removal, PO number, order note and promo code per
    /// cart, the tax of all carts, and the checkout that runs the carts through the purchase check, the changed
    /// quantities, the checkout and Saturday shipping dialogs, submits them and offers a printable copy.
    /// </summary>
    [Authorize]
    public partial class ShoppingCart : ComponentBase
    {
        [Inject] private AuthorizedKeyApiHttpClient HttpClient { get; set; }

        [Inject] private IDialogService DialogService { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        [CascadingParameter] public WebAppState WebAppState { get; set; }

        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        /// <summary>
        /// Set while the user is being fetched at start-up.
        /// </summary>
        private bool isLoading;

        /// <summary>
        /// Set for the whole of a checkout, however it ends.
        /// </summary>
        private bool isSubmitting;

        /// <summary>The promo code typed for each cart, by ShoppingCartHeaderID, until it is applied.</summary>
        private readonly Dictionary<int, string> promoCodes = new();

        /// <summary>The carts of the last submission, shown as the printable copy once asked for.</summary>
        private List<WebShoppingCart> printedCarts;

        /// <summary>
        /// Set once the print dialog is confirmed; OnAfterRenderAsync clears it and opens the
        /// browser's print, so the printout is already rendered.
        /// </summary>
        private bool printPending;

        /// <summary>
        /// Rebuilt on each access; carts with no items are left out of totals and checkout.
        /// </summary>
        private List<WebShoppingCart> CartsWithItems =>
            WebAppState.ShoppingCartContainer.ShoppingCarts.Where(c => c.Items.Any()).ToList();

        /// <summary>
        /// Discounts come off each cart before the shared tax is added. Example: carts of 100 less
        /// 10 and 50 less 0, with 12 tax, give 152.
        /// </summary>
        private decimal GrandTotal =>
            CartsWithItems.Sum(c => c.Total - c.Discount) + WebAppState.ShoppingCartContainer.TaxAmountForAllCarts;

        protected override async Task OnInitializedAsync()
        {
            isLoading = true;

            // The user is fetched when no email is loaded yet or a fetch is already under way.
            if (string.IsNullOrWhiteSpace(WebAppState.LoggedInUser.Email) || WebAppState.IsGettingUser)
            {
                await WebAppState.GetUser(AuthenticationStateTask);
            }

            isLoading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Calls window.print only on the render after printPending was set; the flag is cleared
        /// first so later renders do not print again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (printPending)
            {
                printPending = false;
                await JSRuntime.InvokeVoidAsync("print");
            }
        }

        /// <summary>
        /// A code typed for the cart wins; otherwise the code already stored on the cart is shown.
        /// </summary>
        private string GetPromoCode(WebShoppingCart cart) =>
            promoCodes.TryGetValue(cart.ShoppingCartHeaderID, out var code) ? code : cart.PromoCode;

        private async Task ChangeQuantity(WebItem item, int quantity)
        {
            // The new quantity travels in QuantityAdding, with "UPDATE" passed as the container's
            // mode.
            item.QuantityAdding = quantity;
            await WebAppState.ShoppingCartContainer.AddItemToCart(item, "UPDATE");
            StateHasChanged();
        }

        private async Task RemoveItem(WebShoppingCart cart, WebItem item)
        {
            // Off the list first, so the discount and tax that DeleteItemFromCart works out leave the item out.
            cart.Items.Remove(item);
            await WebAppState.ShoppingCartContainer.DeleteItemFromCart(cart, item);
            WebAppState.RefreshLayout();
            StateHasChanged();
        }

        /// <summary>
        /// After confirmation, the local items are cleared only when the container returns true,
        /// and the tax of all carts is then recomputed.
        /// </summary>
        private async Task ClearCart(WebShoppingCart cart)
        {
            var parameters = new DialogParameters();
            parameters.Add("ContentText", $"Remove all {cart.Items.Count} item(s) from your {cart.ShoppingCartType} cart?");
            parameters.Add("ButtonText", "Clear Cart");
            parameters.Add("Color", Color.Error);

            var dialog = await DialogService.ShowAsync<ConfirmationDialog>("Clear Cart", parameters,
                new DialogOptions { MaxWidth = MaxWidth.ExtraSmall });
            var result = await dialog.Result;
            if (result.Canceled)
            {
                return;
            }

            if (await WebAppState.ShoppingCartContainer.ClearCartOfAllItems(cart))
            {
                cart.Items.Clear();
                await WebAppState.ShoppingCartContainer.SetTaxForAllCarts();
                WebAppState.SendSnackbarNotification("Cart Cleared", Severity.Success);
                WebAppState.RefreshLayout();
                StateHasChanged();
            }
        }

        private async Task UpdatePONumber(WebShoppingCart cart, string po)
        {
            // The cart's current order note is sent along unchanged; the local PO number changes
            // only on a success status.
            var response = await HttpClient.UpdateCartPOAndNote(cart.ShoppingCartHeaderID, po, cart.OrderNote);
            if (response.IsSuccessStatusCode)
            {
                cart.CustomerPoNo = po;
                WebAppState.SendSnackbarNotification("Updated PO Number", Severity.Success);
            }
            else
            {
                WebAppState.SendSnackbarNotification("Error Updating PO Number", Severity.Error);
            }
        }

        private async Task OpenOrderNote(WebShoppingCart cart)
        {
            var parameters = new DialogParameters();
            parameters.Add("WebAppState", WebAppState);
            parameters.Add("ShoppingCart", cart);
            parameters.Add("CurrentOrderNote", cart.OrderNote);

            var dialog = await DialogService.ShowAsync<OrderNoteDialog>("Order Note", parameters,
                new DialogOptions { MaxWidth = MaxWidth.Small });
            // The page re-renders whatever the result, since the dialog was given the cart object
            // itself.
            await dialog.Result;
            StateHasChanged();
        }

        /// <summary>
        /// A blank code does nothing. On success the cart takes the discount and code the server
        /// returns, the typed entry is replaced by that returned code, and tax is recomputed. A
        /// zero discount still stores the code but warns instead of confirming.
        /// </summary>
        private async Task ApplyPromoCode(WebShoppingCart cart)
        {
            var promoCode = GetPromoCode(cart);
            if (string.IsNullOrWhiteSpace(promoCode))
            {
                return;
            }

            var response = await HttpClient.ValidateWebPromo(promoCode, true, cart);
            if (!response.IsSuccessStatusCode)
            {
                WebAppState.SendSnackbarNotification("Error Applying Promo Code", Severity.Error);
                return;
            }

            var promo = await response.Content.ReadFromJsonAsync<PromoValidationResponse>();
            cart.Discount = promo.DiscountAmount;
            cart.PromoCode = promo.PromoCode;
            promoCodes[cart.ShoppingCartHeaderID] = promo.PromoCode;

            if (promo.DiscountAmount > 0)
            {
                WebAppState.SendSnackbarNotification($"Promo Code {promoCode} Applied", Severity.Success);
            }
            else
            {
                WebAppState.SendSnackbarNotification($"Promo Code {promoCode} Gives No Discount On This Cart", Severity.Warning);
            }

            await WebAppState.ShoppingCartContainer.SetTaxForAllCarts();
            StateHasChanged();
        }

        /// <summary>
        /// The finally block clears the flag and renders even when checkout returns early or
        /// throws; after that render, OnAfterRenderAsync prints if asked.
        /// </summary>
        private async Task SubmitOrder()
        {
            isSubmitting = true;
            try
            {
                await RunCheckout();
            }
            finally
            {
                isSubmitting = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Each of these steps can stop the checkout: the purchase check, the changed-cart dialog,
        /// the order minimum, the checkout dialog, and a Saturday shipping dialog for each cart
        /// that needs one. Only after all of them are the carts submitted, one by one.
        /// </summary>
        private async Task RunCheckout()
        {
            var carts = CartsWithItems;
            // Discounts are copied before the purchase check and passed to the checkout dialog.
            var cartDiscountPair = carts.ToDictionary(c => c.ShoppingCartHeaderID, c => c.Discount);

            var responses = await WebAppState.ShoppingCartContainer.CanPurchaseItems(carts, "UPDATE");
            // Only the first error is shown, and one error blocks every cart.
            var error = responses.FirstOrDefault(r => r.Severity == Severity.Error);
            if (error != null)
            {
                WebAppState.SendSnackbarNotification(error.Reason, Severity.Error);
                return;
            }

            // Warnings alone let the customer review the changes and go on.
            if (responses.Any(r => r.Severity == Severity.Warning))
            {
                var changedParameters = new DialogParameters();
                changedParameters.Add("Responses", responses);
                var changedDialog = await DialogService.ShowAsync<ShoppingCartChangedDialog>("Your Cart Has Changed",
                    changedParameters, new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true });
                if ((await changedDialog.Result).Canceled)
                {
                    return;
                }
            }

            // Items are tested again alongside the minimum; carts under the minimum stay in the
            // container unsubmitted.
            var cartsToSubmit = carts.Where(c => c.Items.Any() && c.IsOverMinimum()).ToList();
            if (cartsToSubmit.Count == 0)
            {
                WebAppState.SendSnackbarNotification("No Cart Is Over The Order Minimum", Severity.Warning);
                return;
            }

            var checkoutParameters = new DialogParameters();
            checkoutParameters.Add("WebAppState", WebAppState);
            checkoutParameters.Add("ContentText", "Submit the following cart(s)?");
            checkoutParameters.Add("ButtonText", "Submit Order");
            checkoutParameters.Add("Color", Color.Primary);
            checkoutParameters.Add("Carts", cartsToSubmit);
            checkoutParameters.Add("CartDiscountPair", cartDiscountPair);
            var checkoutDialog = await DialogService.ShowAsync<CheckoutDialog>("Checkout", checkoutParameters,
                new DialogOptions { MaxWidth = MaxWidth.Large });
            if ((await checkoutDialog.Result).Canceled)
            {
                return;
            }

            for (var i = 0; i < cartsToSubmit.Count; i++)
            {
                var cart = cartsToSubmit[i];
                // A cart with no Saturday shipping reason gets a credit check on its discounted
                // total. A reply that bool.TryParse reads as true gives it a reason; any other
                // reply, including one that does not parse, leaves it without one.
                if (string.IsNullOrWhiteSpace(cart.CannotDoSaturdayShippingReason))
                {
                    var creditCheck = await HttpClient.WillPutOverCreditLimit(WebAppState.SelectedCustomer.CustomerNo, cart.Total - cart.Discount);
                    if (bool.TryParse(creditCheck, out var overCreditLimit) && overCreditLimit)
                    {
                        cart.CannotDoSaturdayShippingReason = "This Order Would Put The Account Over Its Credit Limit";
                    }
                }

                if (string.IsNullOrWhiteSpace(cart.CannotDoSaturdayShippingReason))
                {
                    continue;
                }

                var saturdayParameters = new DialogParameters();
                saturdayParameters.Add("WebAppState", WebAppState);
                saturdayParameters.Add("ButtonText", "Submit Without Saturday Shipping");
                saturdayParameters.Add("Color", Color.Primary);
                saturdayParameters.Add("Cart", cart);
                // CartNumber is 1-based: the second cart to submit shows as 2.
                saturdayParameters.Add("CartNumber", i + 1);
                var saturdayDialog = await DialogService.ShowAsync<SaturdayShippingDialog>("Saturday Shipping", saturdayParameters,
                    new DialogOptions { MaxWidth = MaxWidth.Medium });
                // Cancelling any cart's dialog stops the whole checkout, and since submission
                // comes after this loop, no cart has been sent.
                if ((await saturdayDialog.Result).Canceled)
                {
                    return;
                }
            }

            foreach (var cart in cartsToSubmit)
            {
                await WebAppState.ShoppingCartContainer.SubmitCart(cart);
            }

            // A cart counts as placed only when the container no longer holds it after SubmitCart;
            // carts it still holds are left out of the printout.
            var submittedCarts = cartsToSubmit.Where(c => !WebAppState.ShoppingCartContainer.ShoppingCarts.Contains(c)).ToList();
            await WebAppState.ShoppingCartContainer.SetTaxForAllCarts();
            WebAppState.RefreshLayout();
            StateHasChanged();
            // When nothing was placed, no print is offered.
            if (submittedCarts.Count == 0)
            {
                return;
            }

            var printDialog = await DialogService.ShowAsync<PrintOrderDialog>("Order Placed", new DialogParameters(),
                new DialogOptions { MaxWidth = MaxWidth.Small });
            if (!(await printDialog.Result).Canceled)
            {
                printedCarts = submittedCarts;
                printPending = true;
            }
        }

        /// <summary>
        /// Dropping the printed carts hides the printout.
        /// </summary>
        private void ClosePrintout()
        {
            printedCarts = null;
        }
    }
}
