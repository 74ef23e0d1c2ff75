/*
 * Renders an add-to-cart control for one catalog item and handles its clicks. Rendering checks the
 * item in a fixed order: a customer not allowed this item type, no stock, call-rep, and finally an
 * optional daily-limit label above the Add button. Each of the first three states returns early,
 * so only one of them ever shows. When only ItemCode is supplied, OnInitializedAsync fetches the
 * item from the web catalog; until then a plain Add button that adds by code is rendered. Add
 * clicks push the item into the cart held on the shared WebAppState, and for suggested or featured
 * items they also send an analytics event and a server tracking call. Notify creates one
 * back-in-stock notifier per login e-mail of the selected customer.
 */
using KeyHubShared.Models;
using Blazor.Analytics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using KeyHubShared.Classes;
using Microsoft.JSInterop;
using System.Text.Json;
using CaltaBex.Utilities.HttpClientCustomProvider;

namespace CaltaBex.Shared
{
    public class AddToCartButton : ComponentBase
    {
        [Parameter]
        public WebItem? Item { get; set; }

        [Parameter]
        public string ItemCode { get; set; }

        [Parameter]
        public bool IsSuggestedItem { get; set; }

        [Parameter]
        public bool IsFeaturedItem { get; set; }

        /// <summary>
        /// When nonzero, this overrides Item.QuantityAdding at click time; zero leaves whatever
        /// quantity the item already carries.
        /// </summary>
        [Parameter]
        public int QuantityAdding { get; set; }

        [CascadingParameter]
        public CaltaBex.Classes.WebAppState WebAppState { get; set; }

        /// <summary>
        /// Fallback for WebAppState when no cascading value reaches this component; OnInitializedAsync,
        /// BuildRenderTree and AddItem copy it over only while the cascaded value is null.
        /// </summary>
        [Parameter]
        public CaltaBex.Classes.WebAppState WebAppStateDirectParameter { get; set; }

        [Inject]
        private IAnalytics Analytics { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private AuthorizedKeyApiHttpClient HttpClient { get; set; }

        /// <summary>
        /// Hides only the daily-limit label; the Add button still renders.
        /// </summary>
        [Parameter]
        public bool ShowDailyLimit { get; set; } = true; 

        private string _emailList = "";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Repeated on every render so that a component placed outside the cascade still has a
            // customer and cart to work with.
            if (WebAppState is null && WebAppStateDirectParameter is not null)
            {
                WebAppState = WebAppStateDirectParameter;
            }

            if (Item is not null)
            {
                // Checked before stock, so a customer who may not buy this item type sees only the
                // questionnaire link, even for an out-of-stock item.
                if (!WebAppState.SelectedCustomer.AllowedItemType(Item).Valid)
                {
                    builder.OpenComponent<MudContainer>(0);
                    builder.AddAttribute(1, "Style", "text-align: center; font-weight: bold;");
                    builder.AddAttribute(2, "ChildContent", (RenderFragment)(container =>
                    {
                        container.AddMarkupContent(3, "\n            Click\n            ");
                        container.OpenComponent<MudLink>(4);
                        container.AddAttribute(5, "Href", "/ControlledSubstanceQuestionnaire");
                        container.AddAttribute(6, "Color", Color.Primary);
                        container.AddAttribute(7, "Style", "font-weight: bold;");
                        container.AddAttribute(8, "ChildContent", (RenderFragment)(link => link.AddContent(9, "Here")));
                        container.CloseComponent();
                        container.AddMarkupContent(10, "\n            To Apply For Controls\n        ");
                    }));
                    builder.CloseComponent();
                    return;
                }

                // The Notify button reuses the ItemCode + "_AddBtn" id. Because these branches
                // return early, only one button with that id exists per item.
                if (Item.IsOutOfStock())
                {
                    builder.OpenComponent<MudText>(11);
                    builder.AddAttribute(12, "Typo", Typo.subtitle2);
                    builder.AddAttribute(13, "Color", Color.Secondary);
                    builder.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, "No Stock")));
                    builder.CloseComponent();
                    builder.AddMarkupContent(16, "\n        ");
                    builder.OpenComponent<MudTooltip>(17);
                    builder.AddAttribute(18, "Text", "Receive A Notification When This Item Is In Stock");
                    builder.AddAttribute(19, "Arrow", true);
                    builder.AddAttribute(20, "Placement", Placement.Top);
                    builder.AddAttribute(21, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudButton>(22);
                        tooltip.AddAttribute(23, "id", Item.ItemCode + "_AddBtn");
                        tooltip.AddAttribute(24, "Variant", Variant.Filled);
                        tooltip.AddAttribute(25, "Color", Color.Primary);
                        tooltip.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNotifier));
                        tooltip.AddAttribute(27, "ChildContent", (RenderFragment)(button => button.AddContent(28, "Notify")));
                        tooltip.CloseComponent();
                    }));
                    builder.CloseComponent();
                    return;
                }

                // Specialty items show a hover hint and a clickable label instead of an Add
                // button.
                if (Item.IsCallRep)
                {
                    builder.OpenComponent<MudTooltip>(29);
                    builder.AddAttribute(30, "Text", "To Purchase This Specialty Item Please Call Your Sales Associate");
                    builder.AddAttribute(31, "Arrow", true);
                    builder.AddAttribute(32, "Placement", Placement.Top);
                    builder.AddAttribute(33, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudText>(34);
                        tooltip.AddAttribute(35, "Typo", Typo.subtitle2);
                        tooltip.AddAttribute(36, "Color", Color.Secondary);
                        tooltip.AddAttribute(37, "style", "cursor: pointer;");
                        tooltip.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CallRep));
                        tooltip.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddContent(40, "Call Rep")));
                        tooltip.CloseComponent();
                    }));
                    builder.CloseComponent();
                    return;
                }

                // This branch does not return, so the label is drawn just before the Add button.
                // For example, DailyLimit 12 shows "Daily Limit: 12" and then Add, while 99999 or
                // more shows Add alone.
                if (Item.DailyLimit < 99999 && ShowDailyLimit)
                {
                    builder.OpenComponent<MudText>(41);
                    builder.AddAttribute(42, "Typo", Typo.subtitle2);
                    builder.AddAttribute(43, "Color", Color.Secondary);
                    builder.AddAttribute(44, "ChildContent", (RenderFragment)(text =>
                    {
                        text.OpenElement(45, "span");
                        text.AddContent(46, "Daily Limit: ");
                        text.AddContent(47, Item.DailyLimit);
                        text.CloseElement();
                    }));
                    builder.CloseComponent();
                }

                builder.OpenComponent<MudButton>(48);
                builder.AddAttribute(49, "id", Item.ItemCode + "_AddBtn");
                builder.AddAttribute(50, "Variant", Variant.Filled);
                builder.AddAttribute(51, "Color", Color.Primary);
                builder.AddAttribute(52, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddItem));
                builder.AddAttribute(53, "ChildContent", (RenderFragment)(button => button.AddContent(54, "Add")));
                builder.CloseComponent();
                return;
            }

            // Reached only while Item is null, that is, before the catalog lookup finishes or
            // after it finds nothing. The click then adds by ItemCode alone.
            builder.OpenComponent<MudButton>(55);
            builder.AddAttribute(56, "id", ItemCode + "_AddBtn");
            builder.AddAttribute(57, "Variant", Variant.Filled);
            builder.AddAttribute(58, "Color", Color.Primary);
            builder.AddAttribute(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddByItemCode));
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(button => button.AddContent(61, "Add")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Looks the item up by code, using the selected customer's pricing, allocation,
        /// salesperson and chain fields. FirstOrDefault leaves Item null on an empty result, so the
        /// by-code button remains.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            if (WebAppState is null && WebAppStateDirectParameter is not null)
            {
                WebAppState = WebAppStateDirectParameter;
            }

            if (Item is null && !string.IsNullOrWhiteSpace(ItemCode))
            {
                var webCatalogItems = await HttpClient.GetWebCatalog("", ItemCode ?? "", WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.PriceLevel, WebAppState.SelectedCustomer.AllocationGroup,
                    WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo, WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV, WebAppState.SelectedCustomer.Chain, "", WebAppState.IsSpecialtySite);
                Item = webCatalogItems.FirstOrDefault();
                // Forces a re-render so the fetched item switches the output to the full state
                // checks.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Adds only when the code matches this button's item. A caller holding several buttons can
        /// pass the same code to each, and only the matching one adds.
        /// </summary>
        public async Task AddItemFromEnterKey(string itemCode)
        {
            if (itemCode == Item.ItemCode)
            {
                await AddItem();
            }
        }

        private async Task AddItem()
        {
            if (WebAppState is null && WebAppStateDirectParameter is not null)
            {
                WebAppState = WebAppStateDirectParameter;
            }

            // For example, QuantityAdding 3 sets the item to 3. With 0, the item's own value is
            // kept, and if that is 0 or less the warning below shows and nothing is added.
            if (QuantityAdding != 0)
            {
                Item.QuantityAdding = QuantityAdding;
            }
            if (Item.QuantityAdding <= 0)
            {
                WebAppState.SendSnackbarNotification("Please Enter A Quantity Above 0", Severity.Warning);
                return;
            }
            else
            {
                // The item's quantity is already set here, so the cart receives the final amount.
                await WebAppState.ShoppingCartContainer.AddItemToCart(Item, "");
            }

            // Tracking runs only after a cart add, because a bad quantity returns earlier. The
            // value is quantity times DiscountMarkup1; for example, 4 × 2.50 gives 10.00. Both
            // flags can be true, which sends both events.
            if (IsSuggestedItem)
            {
                //GA Event suggestedItemAdded
                Analytics.TrackEvent("suggestedItemAdded", new {
                    transaction_id = WebAppState.SelectedCustomer.CustomerNo,
                    currency = "USD", // The currency for the transaction.
                    value = Item.QuantityAdding * Item.DiscountMarkup1 // The total revenue/worth of a transaction.
                });
                await HttpClient.TrackSuggestedProductAdded(WebAppState.SelectedCustomer.CustomerNo, Item.ItemCode, Item.QuantityAdding, Item.DiscountMarkup1);
            }
            if (IsFeaturedItem)
            {
                //GA Event featuredItemAdded
                Analytics.TrackEvent("featuredItemAdded", new
                {
                    transaction_id = WebAppState.SelectedCustomer.CustomerNo,
                    currency = "USD", // The currency for the transaction.
                    value = Item.QuantityAdding * Item.DiscountMarkup1 // The total revenue/worth of a transaction.
                });
                await HttpClient.TrackFeaturedProductAdded(WebAppState.SelectedCustomer.CustomerNo, Item.ItemCode, Item.QuantityAdding, Item.DiscountMarkup1);
            }
        }


        /// <summary>
        /// Replaces Item with a new WebItem that carries only ItemCode. Later renders therefore
        /// take the Item branch and run their state checks against this sparse item.
        /// </summary>
        private async Task AddByItemCode()
        {
            if (string.IsNullOrWhiteSpace(ItemCode))
            {
                WebAppState.SendSnackbarNotification("No Item code defined", Severity.Warning);
                return;
            }

            Item = new WebItem() { ItemCode = ItemCode };

            // Unless the parameter is nonzero, the new item keeps WebItem's default quantity,
            // which the check below must find above 0.
            if (QuantityAdding != 0)
            {
                Item.QuantityAdding = QuantityAdding;
            }
            if (Item.QuantityAdding <= 0)
            {
                WebAppState.SendSnackbarNotification("Please Enter A Quantity Above 0", Severity.Warning);
                return;
            }
            else
            {
                await WebAppState.ShoppingCartContainer.AddItemToCart(Item, "");
            }
        }

        private async Task AddNotifier()
        {
            // The cache record supplies the NDC for the notifiers. Without a record, a warning is
            // shown and nothing is created.
            var currentCacheRecord = WebAppState.ItemCacheRecords.FirstOrDefault(x => x.ItemCode == Item.ItemCode);

            if (currentCacheRecord is null)
            {
                WebAppState.SendSnackbarNotification($"Unable to find Item {Item.ItemCode} to Add a Notification to", Severity.Warning);
                return;
            }

            // Every login e-mail for the customer gets its own notifier, not just the logged-in
            // user.
            var emails = await HttpClient.GetWebLoginEmailsByCustomerNo(WebAppState.SelectedCustomer.CustomerNo);

            var notifiers = new List<StockNotifier>();

            foreach (var email in emails)
            {
                // Each notifier starts as not notified and not yet received. WhoAdded records the
                // logged-in user, while RecipientEmail varies per login.
                notifiers.Add(new StockNotifier()
                {
                    CustomerNo = WebAppState.SelectedCustomer.CustomerNo,
                    ItemCode = Item.ItemCode,
                    DateAdded = DateTime.Now,
                    RecipientEmail = email,
                    WhoAdded = WebAppState.LoggedInUser.Email,
                    NDC = currentCacheRecord.NDC,
                    WasNotified = false,
                    WhenNotified = null,
                    HasStockBeenReceived = false,
                    WhenReceived = null
                });
            }

            // All notifiers go in one call, and the success message follows only after it returns.
            // An empty e-mail list still sends an empty batch and still reports success.
            await HttpClient.CreateStockNotifier(notifiers);

            WebAppState.SendSnackbarNotification($"Stock Notifications added for {Item.ItemCode}", MudBlazor.Severity.Success);
        }

        private void CallRep()
        {
        }
    }
}
