/*
 * Keeps the selected customer's shopping carts in memory and mirrors each change to them through
 * calls to the key API client. Items go to one cart per shipping category, and each add or update
 * is first checked by a can-purchase request. Allowed quantities are then written through the
 * single-item or batch update paths. After a change, the promo discount is validated again and,
 * for a taxable ship-to state, state tax is recalculated for every cart. WebAppState supplies the
 * customer, the login and the notifications, and must be set before any cart method runs.
 */
using System.Net.Http.Json;
using KeyHubShared.Classes;
using KeyHubShared.Models;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Serilog;
using Serilog.Context;

namespace CaltaBex.Classes;

public class WebShoppingCartContainer
{
    /// <summary>
    /// Local copy of the customer's carts, replaced as a whole by RetrieveShoppingCartData and
    /// changed in place by the add, update, delete and submit paths.
    /// </summary>
    public List<WebShoppingCart> ShoppingCarts { get; private set; } = new();
    
    public WebShoppingCartContainer(AuthorizedKeyApiHttpClient httpClient)
    {
        HttpClient = httpClient;
    }
    
    /// <summary>
    /// Every cart method reads the selected customer and logged-in user from here and reports
    /// results through its snackbar, so a null value stops those methods with an exception.
    /// </summary>
    [CascadingParameter]
    public WebAppState WebAppState { get; set; }
    
    public AuthorizedKeyApiHttpClient HttpClient { get; set; }
    /// <summary>
    /// Sum of every cart's StateTax, written only by SetTaxForAllCarts.
    /// </summary>
    public decimal TaxAmountForAllCarts { get; set; }



    /// <summary>
    /// Returns the quantity as text for display, or an empty string when the item's category has no
    /// cart, the cart has no item list, the item isn't in it, or its quantity is zero.
    /// </summary>
    public string GetItemQuantityInCartString(WebItem item)
    {
        var foundCart = GetShoppingCartForItem(item);
        if (foundCart == null || foundCart.Items == null)
        {
            return string.Empty;
        }

        var foundItem = foundCart.Items.FirstOrDefault(i => i.ItemCode == item.ItemCode);
        if (foundItem == null || foundItem.QuantityInCart == 0)
        {
            return string.Empty;
        }

        return foundItem.QuantityInCart.ToString();
    }
    
    /// <summary>
    /// Checks the requested quantity with the can-purchase service, then adds or updates only the
    /// quantity it allows. Example: asking for 5 with 3 allowed takes the partial branch, sets
    /// QuantityAdding to 3 and adds 3. With command "UPDATE", the quantity replaces the cart
    /// quantity instead of adding to it. The returned response is null when the call throws or
    /// returns nothing.
    /// </summary>
    public async Task<CanPurchaseResponse> AddItemToCart(WebItem item, string command = "")
    {
	    // The cart may not exist yet, so CartID can be null. HandleAddToCorrectCart creates the
	    // cart later if it is needed.
	    var foundCart = GetShoppingCartForItem(item);
	    var request = new CanPurchaseRequest
	    {
		    ItemCode = item.ItemCode,
		    CustomerNo = WebAppState.SelectedCustomer.CustomerNo,
		    QtyAdding = item.QuantityAdding,
		    Price = item.DiscountMarkup1,
		    Sender = "KeyStore",
		    CartID = foundCart?.ShoppingCartHeaderID,
		    Command = command
	    };

	    CanPurchaseResponse response = null;

	    try
	    {
		    response = await HttpClient.CanPurchaseResponse(request);
	    }
	    catch (Exception ex)
	    {
		    Log.Error(ex, "Error Calling CanPurchase. Request: {@CanPurchaseRequest}", request);
		    WebAppState.SendSnackbarNotification("Error Adding Item To Cart. RenlaLix IT Has Been Notified",
			    Severity.Error);
		    // The catch path returns the response still null, after the page reload.
		    await WebAppState.ReloadPage();
		    return response;
	    }

	    if (response is null)
	    {
		    WebAppState.SendSnackbarNotification("Error Adding Item To Cart. RenlaLix IT Has Been Notified",
			    Severity.Error);
		    return null;
	    }

	    // The full quantity was granted. A requested quantity of 0 that is allowed also lands
	    // here, and UpdateShoppingCart then deletes the item, because QuantityAdding is 0.
	    if (response.Allowed && response.QuantityRequested == response.QuantityAllowed)
	    {
		    if (command != "UPDATE")
		    {
				WebAppState.SendSnackbarNotification($"{response.QuantityAllowed} Of Item: {item.NormalizedDescription} Added To Cart", Severity.Success);
		    }
		    
		    await HandleAddToCorrectCart(item, command);
		    // QuantityAdding is reset to 1 after each successful path, so the next add starts from
		    // one unit.
		    item.QuantityAdding = 1;
		    WebAppState.RefreshLayout();
		    return response;
	    }
	    
	    if (response.Allowed && response.QuantityAllowed > 0)
	    {
		    if (command == "UPDATE")
		    {
			    WebAppState.SendSnackbarNotification($"Updated Quantity Of {item.NormalizedDescription} To {response.QuantityAllowed}. {response.AdjustmentReasons.LastOrDefault()}", Severity.Warning);
		    }
		    else
		    {
			    WebAppState.SendSnackbarNotification($"{response.QuantityAllowed} Of Item: {item.NormalizedDescription} Added To Cart. {response.AdjustmentReasons.LastOrDefault()}", Severity.Warning);
		    }

		    // Replaces the requested quantity with the granted one before the cart update, so only
		    // the allowed amount reaches the server.
		    item.QuantityAdding = (int)response.QuantityAllowed;
		    await HandleAddToCorrectCart(item,command);
		    item.QuantityAdding = 1;
		    WebAppState.RefreshLayout();
		    return response;
	    }
	    
	    // A rejection or a zero grant leaves the cart untouched. The last rejection reason is
	    // shown, or the last adjustment reason when no rejection reason has text.
	    if (!response.Allowed || response.QuantityAllowed == 0)
	    {
		    var responseMessage = response.RejectionReasons.LastOrDefault();
		    if (string.IsNullOrWhiteSpace(responseMessage))
		    {
			    responseMessage = response.AdjustmentReasons.LastOrDefault();
		    }


		    if (command == "UPDATE")
		    {
			    WebAppState.SendSnackbarNotification($"Item: {item.NormalizedDescription} Could Not Be Updated Because: {responseMessage}", Severity.Warning);
		    }
		    else
		    {
			    WebAppState.SendSnackbarNotification($"Item: {item.NormalizedDescription} Could Not Be Added To Cart Because: {responseMessage}", Severity.Warning);
		    }
		    return response;
	    }

	    return response;
    }
    
    /// <summary>
    /// Checks every item of the given carts in one batch call, using each item's current cart
    /// quantity. Fully allowed items produce no status. Each reduced or rejected item gets a
    /// Warning status and is queued for one batch update. The first response that can't be matched
    /// to a cart or item ends the method with an Error status, and none of the queued changes are
    /// applied.
    /// </summary>
    public async Task<List<PurchaseResponseStatus>> CanPurchaseItems(List<WebShoppingCart> webCarts, string command = "")
    {
	    var requestList = new List<CanPurchaseRequest>();
	    var responseList = new List<CanPurchaseResponse>();
	    
	    var purchaseResponseStatusList = new List<PurchaseResponseStatus>();
	    var webCartItemsToManage = new List<WebCartAddUpdateItem>();

	    foreach (var webCart in webCarts)
	    {
		    foreach (var item in webCart.Items)
		    {
			    requestList.Add(new CanPurchaseRequest
			    {
				    ItemCode = item.ItemCode,
				    CustomerNo = WebAppState.SelectedCustomer.CustomerNo,
				    QtyAdding = item.QuantityInCart,
				    Price = item.DiscountMarkup1,
				    Sender = "KeyStore",
				    CartID = webCart.ShoppingCartHeaderID,
				    Command = command
			    });
		    }
	    }
	    
	    try
	    {
		    // One request goes out per item across all carts. The responses are matched back by
		    // CartID and ItemCode, not by position.
		    responseList = await HttpClient.CanPurchaseResponse(requestList);
	    }
	    catch (Exception ex)
	    {
		    var cartIds = string.Join(", ", webCarts.Select(cart => cart.ShoppingCartHeaderID));
		    Log.Error(ex, "Error Calling CanPurchase. Customer: {CustomerNo}, Carts: {CartIds}",
			    WebAppState.SelectedCustomer.CustomerNo, cartIds);
		    purchaseResponseStatusList.Add(
			    new PurchaseResponseStatus
			    {
				    Reason = "Error Submitting Shopping Cart. RenlaLix IT Has Been Notified",
				    Severity = Severity.Error
			    });
		    return purchaseResponseStatusList;
	    }

	    if (responseList == null || responseList.Count == 0)
	    {
		    purchaseResponseStatusList.Add(
			    new PurchaseResponseStatus
			    {
				    Reason = "Error Verifying Items In Cart. RenlaLix IT Has Been Notified",
				    Severity = Severity.Error
			    });
		    Log.Error("Purchase Response List Returned Null Or Zero For Customer: " + WebAppState.SelectedCustomer.CustomerNo);
		    return purchaseResponseStatusList;
	    }
	    
	    foreach (var response in responseList)
	    {
		    

		    var cartToCheck = webCarts.FirstOrDefault(c => c.ShoppingCartHeaderID == response.CartID);
		    if (cartToCheck == null)
		    {
			    purchaseResponseStatusList.Add(
				    new PurchaseResponseStatus
				    {
					    Reason = "Error Finding Cart. RenlaLix IT Has Been Notified",
					    Severity = Severity.Error
				    });
			    Log.Error("Purchase Response Status Failed To Find Cart: {CartId}, For Customer: {CustomerNo}.",
				    response.CartID, WebAppState.SelectedCustomer.CustomerNo);
			    return purchaseResponseStatusList;
		    }

		    var itemToCheck = cartToCheck.Items.FirstOrDefault(x => x.ItemCode == response.ItemCode);
		    if (itemToCheck == null)
		    {
			    purchaseResponseStatusList.Add(
				    new PurchaseResponseStatus
				    {
					    Reason = "Error Finding Item In Cart. RenlaLix IT Has Been Notified",
					    Severity = Severity.Error
				    });
			    Log.Error(
				    "Purchase Response Status Failed To Find Item: {ItemCode}, In Cart: {CartId}, For Customer: {CustomerNo}.",
				    response.ItemCode, response.CartID, WebAppState.SelectedCustomer.CustomerNo);
			    return purchaseResponseStatusList;
		    }
		    
		    // A partial grant becomes the new target quantity. An allowed grant of 0 for a
		    // non-zero request also lands here, so QuantityAdding becomes 0 and the item is
		    // deleted in the batch update.
		    if (response.Allowed && response.QuantityAllowed != response.QuantityRequested)
		    {
			    var warningResponse = $"Updated Quantity Of {itemToCheck.NormalizedDescription} To {response.QuantityAllowed}. {response.AdjustmentReasons.LastOrDefault()}";
			    itemToCheck.QuantityAdding = (int)response.QuantityAllowed;

			    webCartItemsToManage.Add(new WebCartAddUpdateItem
			    {
					WebCart = cartToCheck,
					WebItem = itemToCheck,
					Command = command
			    });
			    
			    purchaseResponseStatusList.Add(
				    new PurchaseResponseStatus
				    {
					    CartId = response.CartID,
					    CartType = cartToCheck.ShoppingCartType,
					    ItemCode = response.ItemCode,
					    Reason = warningResponse,
					    Severity = Severity.Warning
				    });
		    }
		    
		    else if (!response.Allowed || response.QuantityAllowed == 0)
		    {
			    var responseMessage = response.RejectionReasons.LastOrDefault();
			    if (string.IsNullOrWhiteSpace(responseMessage))
			    {
				    responseMessage = response.AdjustmentReasons.LastOrDefault();
			    }

			    var errorResponse = $"Item: {itemToCheck.NormalizedDescription} Could Not Be Updated Because: {responseMessage}";
			    
			    // A target of 0 sends the item down the delete path in UpdateShoppingCart.
			    itemToCheck.QuantityAdding = 0;
			    
			    webCartItemsToManage.Add(new WebCartAddUpdateItem
			    {
				    WebCart = cartToCheck,
				    WebItem = itemToCheck,
				    Command = command
			    });
			    
			    purchaseResponseStatusList.Add(
				    new PurchaseResponseStatus
				    {
					    CartId = response.CartID,
					    CartType = cartToCheck.ShoppingCartType,
					    ItemCode = response.ItemCode,
					    Reason = errorResponse,
					    Severity = Severity.Warning
				    });
		    }
	    }
	    
	    // Server updates, promo checks and tax run only when at least one item changed.
	    if (webCartItemsToManage.Count > 0)
	    {
		    await HandleAddToCorrectCart(webCartItemsToManage);
		    WebAppState.RefreshLayout();
	    }

	    return purchaseResponseStatusList;
    }
    
    /// <summary>
    /// Finds the item's cart, creating it first when it is missing or has no customer number. It
    /// then applies the change, checks the promo again and, for a taxable ship-to state,
    /// recalculates tax for all carts.
    /// </summary>
    private async Task HandleAddToCorrectCart(WebItem item, string command)
    {
	    var cart = GetShoppingCartForItem(item);

	    
	    if (cart == null || string.IsNullOrWhiteSpace(cart.CustomerNo))
	    {
		    // The type is chosen in this order: C2, then refrigerated, then ground-only. When none
		    // of these apply, the value stays 0.
		    var shoppingCartType = 0;

		    if (item.IsC2())
		    {
			    shoppingCartType = (int)WebShoppingCartType.C2;
		    }
		    else if (item.IsRefrigerated())
		    {
			    shoppingCartType = (int)WebShoppingCartType.Refrigerated;
		    }
		    else if (item.IsGroundOnly)
		    {
			    shoppingCartType = (int)WebShoppingCartType.Ground;
		    }

		    await CreateShoppingCart(shoppingCartType);
		    // The lookup is repeated because CreateShoppingCart either appends the new cart or
		    // reloads all carts from the server. If neither gives a matching cart, nothing further
		    // happens.
		    cart = GetShoppingCartForItem(item);
	    }

	    if (cart != null)
	    {
			await UpdateShoppingCart(cart, item, command);
			await ApplyPromoToCartAfterItemsAdded(cart);

			var stateTaxInfo = new States().GetStateByAbbreviation(WebAppState.SelectedCustomer.ShipToState);
			if (stateTaxInfo is { IsStateTaxExempt: false })
			{
				await SetTaxForAllCarts();
			}
	    }
	    return;
	    
    }

    /// <summary>
    /// Batch form: applies all queued changes in one update pass, then checks the promo once for
    /// each distinct cart and recalculates tax once.
    /// </summary>
    private async Task HandleAddToCorrectCart(List<WebCartAddUpdateItem> webCartItemsToManage)
    {
	    var groups = webCartItemsToManage.GroupBy(i => i.WebCart);

		await UpdateShoppingCart(webCartItemsToManage);
		
		foreach (var group in groups)
		{
			var cart = group.Key;
			await ApplyPromoToCartAfterItemsAdded(cart);
		}
		
		var stateTaxInfo = new States().GetStateByAbbreviation(WebAppState.SelectedCustomer.ShipToState);
		if (stateTaxInfo is { IsStateTaxExempt: false })
		{
			await SetTaxForAllCarts();
		}
		
		WebAppState.RefreshLayout();
    }

    /// <summary>
    /// Runs only when the cart has a promo code. The cart's Discount and PromoCode are overwritten
    /// with whatever the validation response returns.
    /// </summary>
    private async Task ApplyPromoToCartAfterItemsAdded(WebShoppingCart cart)
    {
	    if (!string.IsNullOrWhiteSpace(cart?.PromoCode))
	    {
			var validatePromoResponse =
				await (await HttpClient.ValidateWebPromo(cart.PromoCode, true, cart)).Content
					.ReadFromJsonAsync<PromoValidationResponse>();

			cart.Discount = validatePromoResponse.DiscountAmount;
			cart.PromoCode = validatePromoResponse.PromoCode;
	    }
    }
    
    
    /// <summary>
    /// Taxes only items that aren't OTC, less the promo discount computed on those same items, with
    /// stateTax read as a percentage. Example: stateTax 6, taxable total 200, discount 20 gives
    /// 0.06 × 180 = 10.8. The result is stored in cart.StateTax.
    /// </summary>
    public async Task<decimal> GetStateTaxAmount(WebShoppingCart cart, decimal stateTax)
    {
	    var orderTotalForItemsAllowed = cart.Items.Where(x => !x.IsOTC)
		    .Sum(x => x.QuantityInCart * x.DiscountMarkup1);

	    var discountAmount = 0m;

	    if (!string.IsNullOrWhiteSpace(cart.PromoCode))
	    {
		    discountAmount = await GetPromoDiscount(cart, true);
	    }
	    
	    var taxAmount = ((stateTax / 100) * (orderTotalForItemsAllowed - discountAmount));
	    cart.StateTax = taxAmount;
	    return taxAmount;
    }

    /// <summary>
    /// Validates the promo against the whole cart, or against a copy holding only items that aren't
    /// OTC. Only the whole-cart form writes Discount and PromoCode back to the cart. The tax-only
    /// form just returns the amount.
    /// </summary>
    private async Task<decimal> GetPromoDiscount(WebShoppingCart cart, bool useOnlyTaxableItems = false)
    {
	    var taxableItems = cart.Items.Where(x => !x.IsOTC).ToList();
	    var cartWithOnlyTaxItems = new WebShoppingCart
	    {
		    ShoppingCartHeaderID = cart.ShoppingCartHeaderID, Items = taxableItems, PromoCode = cart.PromoCode
	    };

		var validatePromoResponse =
		    await (await HttpClient.ValidateWebPromo(cart.PromoCode, false, useOnlyTaxableItems ? cartWithOnlyTaxItems : cart))
			    .Content
			    .ReadFromJsonAsync<PromoValidationResponse>();

	    if (!useOnlyTaxableItems)
		    {
			    cart.Discount = validatePromoResponse.DiscountAmount;
			    cart.PromoCode = validatePromoResponse.PromoCode;
		    }

	    return validatePromoResponse.DiscountAmount;
	}
	
	/// <summary>
	/// The server returns the new cart ID. An ID of 0 leads to a reload of all carts instead of a
	/// local append. A local cart starts with only its ID, customer and type set.
	/// </summary>
	private async Task CreateShoppingCart(int shoppingCartType)
	{
		var cartId = await HttpClient.CreateShoppingCart(WebAppState.SelectedCustomer.CustomerNo, shoppingCartType);
		if (cartId == 0)
		{
			await RetrieveShoppingCartData();
			return;
		}
		
		var newWebCart = new WebShoppingCart
		{
			ShoppingCartHeaderID = cartId,
			CustomerNo = WebAppState.SelectedCustomer.CustomerNo,
			ShoppingCartType = (WebShoppingCartType)shoppingCartType
		};
		ShoppingCarts.Add(newWebCart);
	}
	/// <summary>
	/// The category order is C2, then must-ship-ground, then refrigerated, then normal. Each branch
	/// takes the first cart of that type, and returns null when there is none.
	/// </summary>
	public WebShoppingCart GetShoppingCartForItem(WebItem item)
	{
		WebShoppingCart shoppingCart = null;

		if (item.IsC2())
		{
			shoppingCart = ShoppingCarts.FirstOrDefault(c => c.ShoppingCartType == WebShoppingCartType.C2);
		}
		else if (item.MustShipGround())
		{
			shoppingCart = ShoppingCarts.FirstOrDefault(c => c.ShoppingCartType == WebShoppingCartType.Ground);
		}
		else if (item.IsRefrigerated())
		{
			shoppingCart = ShoppingCarts.FirstOrDefault(c => c.ShoppingCartType == WebShoppingCartType.Refrigerated);
		}
		else if (!item.IsC2() && !item.MustShipGround() && !item.IsRefrigerated())
		{
			shoppingCart = ShoppingCarts.FirstOrDefault(c => c.ShoppingCartType == WebShoppingCartType.Normal);
		}

		return shoppingCart;
	}
	
	/// <summary>
	/// Three cases. A QuantityAdding of zero or less deletes the item on the server and locally. An
	/// item already in the cart gets a new quantity: with 3 in the cart and 2 adding, the result is
	/// 5, or 2 with "UPDATE". An item not in the cart is added, and that same object is put into
	/// the cart list. A failed request shows an error, reloads the page and leaves the local list
	/// as it was.
	/// </summary>
	private async Task UpdateShoppingCart(WebShoppingCart cart, WebItem item, string command)
	{
		if (cart != null)
		{
			var itemInCart = cart.Items.Any(i => i.ItemCode == item.ItemCode);
			if (item.QuantityAdding <= 0)
			{
				await DeleteItemFromCart(cart, item);
				cart.Items.RemoveAll(i => i.ItemCode == item.ItemCode);
				WebAppState.RefreshLayout();
			}
			else if(itemInCart)
			{
				// The quantity starts from the cart's own entry, not from the passed item, because
				// the passed item may be a different object with the same code.
				var quantity = cart.Items.FirstOrDefault(i => i.ItemCode == item.ItemCode).QuantityInCart;
				if (command == "UPDATE")
				{
					quantity = item.QuantityAdding;
				}
				else
				{
					quantity += item.QuantityAdding;
				}
				var response = await HttpClient.UpdateItemQuantity(cart.ShoppingCartHeaderID, item.ItemCode, quantity, WebAppState.LoggedInUser.WebLoginID, WebAppState.SelectedCustomer.CustomerNo, null);
				if (!response.IsSuccessStatusCode)
				{
					WebAppState.SendSnackbarNotification("Error Adding Item To Cart", Severity.Error);
					await WebAppState.ReloadPage();
				}
				else
				{
					cart.Items.FirstOrDefault(i => i.ItemCode == item.ItemCode).QuantityInCart = quantity;
				}
			}
			else
			{
				var response = await HttpClient.AddItemToCart(cart.ShoppingCartHeaderID, item.ItemCode, item.QuantityAdding, WebAppState.LoggedInUser.WebLoginID,  WebAppState.SelectedCustomer.CustomerNo);
				if (!response.IsSuccessStatusCode)
				{
					WebAppState.SendSnackbarNotification("Error Adding Item To Cart", Severity.Error);
					await WebAppState.ReloadPage();
				}
				else
				{
					item.QuantityInCart = item.QuantityAdding;
					cart.Items.Add(item);
				}
			}
		
		}
	}
	
	/// <summary>
	/// Splits the queued items into deletes (QuantityAdding of zero or less) and updates. Each
	/// group is sent as one request, deletes first.
	/// </summary>
	private async Task UpdateShoppingCart(List<WebCartAddUpdateItem> webCartItemListToManage)
	{
		var itemsToDelete = new List<WebCartAddUpdateItem>();
		var itemsToUpdate = new List<WebCartAddUpdateItem>();

		
		foreach (var item in webCartItemListToManage)
		{
			if (item.WebItem.QuantityAdding <= 0)
			{
				itemsToDelete.Add(item);
			}
			else
			{
				itemsToUpdate.Add(item);
			}
		}

		if (itemsToDelete.Count != 0)
		{
			await DeleteItemFromCart(itemsToDelete);

			foreach (var item in itemsToDelete)
			{
				// The items are removed locally once the delete call returns, because
				// DeleteItemFromCart reports failure through the snackbar and reload rather than
				// by throwing.
				item.WebCart.Items.Remove(item.WebItem);
			}
		}
		
		if (itemsToUpdate.Count != 0)
		{
			// One request sets every updated item's quantity. On failure, the method returns
			// before any local quantity changes.
			var response = await HttpClient.UpdateItemQuantity(itemsToUpdate, WebAppState.LoggedInUser.WebLoginID,WebAppState.SelectedCustomer.CustomerNo, null);
			if (!response.IsSuccessStatusCode)
			{
				WebAppState.SendSnackbarNotification("Error Updating Item In Cart", Severity.Error);
				await WebAppState.ReloadPage();
				return;
			}

			foreach (var item in itemsToUpdate)
			{
				// The cart entry whose code matches takes the new target quantity.
				item.WebCart.Items.FirstOrDefault(i => i.ItemCode == item.WebItem.ItemCode).QuantityInCart = item.WebItem.QuantityAdding;
			}

			WebAppState.RefreshLayout();
		}
	}

	
	/// <summary>
	/// Removes one item on the server only; the caller removes it from the local list. The promo
	/// discount and tax are recalculated after the call, whether or not it succeeded.
	/// </summary>
	public async Task DeleteItemFromCart(WebShoppingCart cart, WebItem item)
		{
			var response = await HttpClient.RemoveItemFromCart(cart.ShoppingCartHeaderID, item.ItemCode, WebAppState.LoggedInUser.WebLoginID, WebAppState.SelectedCustomer.CustomerNo, null);
			if (!response.IsSuccessStatusCode)
			{
				WebAppState.SendSnackbarNotification("Error Removing Item From Cart", Severity.Error);
				await WebAppState.ReloadPage();
			}
			await GetPromoDiscount(cart);

			var stateTaxInfo = new States().GetStateByAbbreviation(WebAppState.SelectedCustomer.ShipToState);
			if (stateTaxInfo is { IsStateTaxExempt: false })
			{
				await SetTaxForAllCarts();
			}
		}

		/// <summary>
		/// Maps item code to cart ID for the batch remove call. Dictionary.Add throws on a repeated
		/// key, so each item code may appear only once per batch, even across different carts.
		/// </summary>
		private Dictionary<string, int> MakeItemList(List<WebCartAddUpdateItem> webCartItemListToManage)
		{
			//Item code, cart ID 
			var dictionary = new Dictionary<string, int>();
			foreach (var i in webCartItemListToManage)
			{
				dictionary.Add(i.WebItem.ItemCode, i.WebCart.ShoppingCartHeaderID);
			}

			return dictionary;
		}
	
		/// <summary>
		/// Batch removal in one server call, then one promo check for each distinct cart and one
		/// tax recalculation. The local items are not removed here.
		/// </summary>
		public async Task DeleteItemFromCart(List<WebCartAddUpdateItem> webCartItemListToManage)
		{
			var itemDictionary = MakeItemList(webCartItemListToManage);
			var response = await HttpClient.RemoveItemFromCart(itemDictionary, WebAppState.LoggedInUser.WebLoginID, WebAppState.SelectedCustomer.CustomerNo, null);
			if (!response.IsSuccessStatusCode)
			{
				WebAppState.SendSnackbarNotification("Error Removing Item From Cart", Severity.Error);
				await WebAppState.ReloadPage();
			}
			
			var groups = webCartItemListToManage.GroupBy(i => i.WebCart);
		
			foreach (var group in groups)
			{
				var cart = group.Key;
				await GetPromoDiscount(cart);
			}

			var stateTaxInfo = new States().GetStateByAbbreviation(WebAppState.SelectedCustomer.ShipToState);
			if (stateTaxInfo is { IsStateTaxExempt: false })
			{
				await SetTaxForAllCarts();
			}
		}

		/// <summary>
		/// Empties the cart on the server and returns false when the request fails. The local Items
		/// list is left unchanged.
		/// </summary>
		public async Task<bool> ClearCartOfAllItems(WebShoppingCart cart)
		{
			var successful = true;
			var response = await HttpClient.ClearCartOfAllItems(cart.ShoppingCartHeaderID,
				WebAppState.LoggedInUser.WebLoginID, WebAppState.SelectedCustomer.CustomerNo);
			if (!response.IsSuccessStatusCode)
			{
				successful = false;
				WebAppState.SendSnackbarNotification("Error Clearing Cart", Severity.Error);
				await WebAppState.ReloadPage();
			}
			return successful;
		}
		/// <summary>
		/// Reloads all carts for the selected customer's pricing and sales data, then adjusts each
		/// one to current stock. Out-of-stock items are removed, and quantities above the available
		/// stock are cut down: 10 in the cart with 4 available becomes 4. The responses to these
		/// stock calls are not checked. Any exception is logged and shown, and the carts may then
		/// be only partly adjusted.
		/// </summary>
		public async Task RetrieveShoppingCartData()
		{
			try
			{
				ShoppingCarts = await HttpClient.GetWebShoppingCarts(WebAppState.SelectedCustomer.CustomerNo,
				WebAppState.SelectedCustomer.PriceLevel, WebAppState.SelectedCustomer.AllocationGroup,
				WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo, WebAppState.SelectedCustomer.Chain,
				WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.IsSpecialtySite);

			var stateCalc = new States();
			var stateTaxInfo = stateCalc.GetStateByAbbreviation(WebAppState.SelectedCustomer.ShipToState.ToUpper());

			if (ShoppingCarts is not null)
			{
				foreach (var cart in ShoppingCarts)
				{
					// The loop runs over a copy (ToList), so removing from cart.Items doesn't
					// disturb the enumeration.
					foreach (var item in cart.Items.ToList())
					{
						if (item.IsOutOfStock())
						{
							WebAppState.SendSnackbarNotification("Removing " + item.NormalizedDescription + " From Cart. Out Of Stock", Severity.Warning, item.ItemCode, true);
							cart.Items.Remove(item);
							await HttpClient.RemoveItemFromCart(cart.ShoppingCartHeaderID, item.ItemCode, WebAppState.LoggedInUser.WebLoginID, WebAppState.SelectedCustomer.CustomerNo, "Due To Stock");
						}
						else if (item.QuantityAvailable < item.QuantityInCart)
						{
							WebAppState.SendSnackbarNotification($"Reducing {item.NormalizedDescription} In Cart From {item.QuantityInCart} To {item.QuantityAvailable} Due To Stock", Severity.Warning, item.ItemCode, true);
							cart.Items.FirstOrDefault(i => i.ItemCode == item.ItemCode).QuantityInCart = item.QuantityAvailable;
							await HttpClient.UpdateItemQuantity(cart.ShoppingCartHeaderID, item.ItemCode, item.QuantityAvailable, WebAppState.LoggedInUser.WebLoginID, WebAppState.SelectedCustomer.CustomerNo, "Due To Stock");
						}
					}
					
					// The per-cart tax is set before GetPromoDiscount refreshes the cart's
					// Discount. SetTaxForAllCarts then recomputes every cart and the total.
					if (stateTaxInfo is { IsStateTaxExempt: false })
					{
						await WebAppState.ShoppingCartContainer.GetStateTaxAmount(cart, stateTaxInfo?.StateTaxAmount ?? 0.0m);
					}
					
					await GetPromoDiscount(cart);
					
				}
					    
				await SetTaxForAllCarts();
			}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Failed To Get Customer Shopping Carts. CustomerNo: {CustomerNo}", WebAppState.SelectedCustomer.CustomerNo);
				WebAppState.SendSnackbarNotification("Failed To Get Customer Shopping Carts", Severity.Error);
			}
		}

		/// <summary>
		/// Submits one cart with its type. On success the cart leaves the local list, and on
		/// failure the response is attached to the log context before the error is logged.
		/// </summary>
		public async Task SubmitCart(WebShoppingCart cart)
		{
			var response = await HttpClient.SubmitCart(cart.ShoppingCartHeaderID, WebAppState.LoggedInUser.WebLoginID, (int)cart.ShoppingCartType, WebAppState.SelectedCustomer.CustomerNo);
			if (!response.IsSuccessStatusCode)
			{
				LogContext.PushProperty("SubmitCartResponse", response, true);
				Log.Error("Customer [" + WebAppState.SelectedCustomer.CustomerNo + "] Cart Submission Failed.");
				WebAppState.SendSnackbarNotification("Error Submitting Cart", Severity.Error);
				await WebAppState.ReloadPage();
			}
			else
			{
				WebAppState.SendSnackbarNotification("Cart Submitted", Severity.Success);
				ShoppingCarts.Remove(cart);
				// The cart is also removed from the container held by WebAppState, which
				// SetTaxForAllCarts sums over.
				WebAppState.ShoppingCartContainer.ShoppingCarts.Remove(cart);
			}
		}
		/// <summary>
		/// Adds up GetStateTaxAmount for every cart in WebAppState's container, which also sets
		/// each cart's StateTax, and stores the sum there. An unknown or tax-exempt state gives 0.
		/// </summary>
		public async Task SetTaxForAllCarts()
		{
			var taxAmountForAllCarts = 0.0m;
			
			var stateCalc = new States();
			var stateTaxInfo = stateCalc.GetStateByAbbreviation(WebAppState.SelectedCustomer.ShipToState.ToUpper());
			if (stateTaxInfo is { IsStateTaxExempt: false })
			{
				foreach (var cart in WebAppState.ShoppingCartContainer.ShoppingCarts)
				{
					taxAmountForAllCarts += await GetStateTaxAmount(cart, stateTaxInfo.StateTaxAmount);
				}
			}
			
			WebAppState.ShoppingCartContainer.TaxAmountForAllCarts = taxAmountForAllCarts;
		}
}
