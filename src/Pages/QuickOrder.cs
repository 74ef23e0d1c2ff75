/*
 * Blazor page served at /QuickOrder that requires an authorized user and builds its markup by hand
 * in BuildRenderTree. It keeps a list of order rows that starts with 15 blanks. Picking an item in
 * ItemSearch looks it up in the web catalog for the selected customer, then fills the first blank
 * row or appends a new one. "Add Items To Cart" passes each filled row to the shared shopping
 * cart, one at a time, and stores each response on its row. "Clear List" asks for confirmation,
 * then replaces the rows with 5 blanks. The page body only renders once the cascaded WebAppState
 * allows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages
{
    [Authorize]
    [Route("/QuickOrder")]
    public class QuickOrder : ComponentBase
    {
        /// <summary>
        /// Holds every row on the page. Each row is handed to its QuickOrderItemEntry for display,
        /// and AddToCart reads the same list, so replacing this list or any of its elements changes
        /// what both of them see.
        /// </summary>
        List<QuickOrderItem> _quickOrderItems = new List<QuickOrderItem>();

        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        public CaltaBex.Utilities.HttpClientCustomProvider.AuthorizedKeyApiHttpClient HttpClient { get; set; }
        [CascadingParameter]
        public WebAppState WebAppState { get; set; }

        /// <summary>
        /// Runs once, before the first render, so the table shows 15 empty rows from the start.
        /// </summary>
        protected override void OnInitialized()
        {
            for (int i = 0; i < 15; i++)
            {
                _quickOrderItems.Add(new QuickOrderItem());
            }
        }

        private async Task AddToItemList(WebItem webItem)
        {
            // Looks up one item code with the selected customer's pricing, allocation, salesperson
            // and chain values. Only the first match is used.
            var singleItem = (await HttpClient.GetWebCatalog(
                "",
                webItem.ItemCode,
                WebAppState.SelectedCustomer.CustomerNo,
                WebAppState.SelectedCustomer.PriceLevel,
                WebAppState.SelectedCustomer.AllocationGroup,
                WebAppState.SelectedCustomer.SalesPerson.SalesPersonNo,
                WebAppState.SelectedCustomer.SalesPerson.UDF_SALES_DIV,
                WebAppState.SelectedCustomer.Chain,
                "",
                WebAppState.IsSpecialtySite)).FirstOrDefault();
            // If the code is not in the catalog, the rows stay as they are and no re-render is
            // asked for.
            if (singleItem == null)
            {
                return;
            }

            // grab the first empty quickorder object so we can fill that in
            // or otherwise insert the item at the end and refresh
            var emptyIndex = _quickOrderItems.FindIndex(i => string.IsNullOrWhiteSpace(i.WebItem.ItemCode));

            if (emptyIndex >= 0) {
                // This puts a new row object in that slot, so nothing kept on the old blank row
                // carries over.
                _quickOrderItems[emptyIndex] = new QuickOrderItem() { WebItem = singleItem };
            }
            else
            {
                _quickOrderItems.Add(new QuickOrderItem(){ WebItem = singleItem});
            }

            // Calls StateHasChanged through InvokeAsync so the re-render runs on the renderer's
            // own context after the awaited lookup.
            await InvokeAsync(StateHasChanged);
        }

        private async Task AddToCart()
        {

            // The cart calls are awaited one after another in list order. If one throws, the rows
            // after it are never sent and keep their old responses.
            foreach (var quickOrderItem in _quickOrderItems.Where(i => !string.IsNullOrWhiteSpace(i.WebItem.ItemCode)))
            {
                // Need to only apply these results after we get the results so that the fields in the DOM update appropriately
                quickOrderItem.CanPurchaseResponse =
                    await WebAppState.ShoppingCartContainer.AddItemToCart(quickOrderItem.WebItem, "");
            }

            // Runs once, after the loop, so the layout refreshes after every row has been tried
            // rather than once per row.
            WebAppState.RefreshLayout();

            await InvokeAsync(StateHasChanged);
        }

        private async Task  ClearList()
        {
            bool? result = await DialogService.ShowMessageBox(
                    "Warning",
                    "Are you sure you want to clear out all items in the list?",
                    yesText: "Clear", cancelText: "Cancel");


            // Only an explicit "Clear" (true) resets the list. Cancel (false) or closing the box
            // (null) leaves the rows as they are.
            if (result == true)
            {
                // Makes a new list with 5 blank rows, fewer than the 15 used on first load. The
                // re-render comes from the EventCallback that finishes this handler.
                _quickOrderItems = new List<QuickOrderItem>();

                for (int i = 0; i < 5; i++)
                {
                    _quickOrderItems.Add(new QuickOrderItem());
                }
            }
            
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Quick Order")));
            builder.CloseComponent();

            // These checks short-circuit from left to right. Until the cascaded state has a
            // customer allowed to view web products and an authorized user, only the page title
            // renders.
            if (WebAppState != null
                && WebAppState.SelectedCustomer != null
                && WebAppState.SelectedCustomer.CanViewWebProducts
                && WebAppState.LoggedInUser.IsAuthorized)
            {
                builder.OpenComponent<MudPaper>(3);
                builder.AddAttribute(4, "Height", "100%");
                builder.AddAttribute(5, "Width", "100%");
                builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderPageContainer);
                builder.CloseComponent();
            }
        }

        private void RenderPageContainer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(7);
            builder.AddAttribute(8, "MaxWidth", MaxWidth.Small);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderPageBody);
            builder.CloseComponent();
        }

        private void RenderPageBody(RenderTreeBuilder builder)
        {
            // Sequence numbers are hard-coded for each call site and must stay the same across
            // renders so Blazor's diffing can match frames. New markup needs new unused numbers.
            builder.AddMarkupContent(10, "<h1>Quick Order Form</h1>\n\n            ");

            builder.OpenComponent<ItemSearch>(11);
            builder.AddAttribute(12, "ShowAddIcon", true);
            builder.AddAttribute(13, "IsNavBarSearch", false);
            // Connects the search component's add action to AddToItemList, so a chosen WebItem
            // goes to the catalog lookup.
            builder.AddAttribute(14, "OnAddQuickItem",
                EventCallback.Factory.Create<WebItem>(this, AddToItemList));
            builder.CloseComponent();

            builder.AddMarkupContent(15, "\n            ");
            builder.AddMarkupContent(16, "<div class=\"mb-2\" style=\"font-size: 0.9rem\">Enter Item Number and Quantity to add items to your shopping cart</div>\n            ");

            builder.OpenComponent<MudSimpleTable>(17);
            builder.AddAttribute(18, "Style", "overflow-x: auto;");
            builder.AddAttribute(19, "Striped", true);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)RenderItemRows);
            builder.CloseComponent();

            builder.AddMarkupContent(27, "\n            ");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "d-flex flex-row");
            builder.OpenComponent<MudButton>(30);
            builder.AddAttribute(31, "class", "mt-3 mb-3");
            builder.AddAttribute(32, "Color", Color.Primary);
            builder.AddAttribute(33, "StartIcon", Icons.Material.Filled.Add);
            // Adds a blank row. The EventCallback re-renders the component afterwards, so the new
            // row shows up without an explicit StateHasChanged.
            builder.AddAttribute(34, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => _quickOrderItems.Add(new QuickOrderItem())));
            builder.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, "Add Another Row")));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(37, "\n            ");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "d-flex flex-row");
            builder.AddAttribute(40, "style", "padding-bottom: 100px;");

            builder.OpenComponent<MudButton>(41);
            builder.AddAttribute(42, "class", "ml-2");
            builder.AddAttribute(43, "Variant", Variant.Filled);
            builder.AddAttribute(44, "Color", Color.Secondary);
            builder.AddAttribute(45, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, AddToCart));
            builder.AddAttribute(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, "Add Items To Cart")));
            builder.CloseComponent();

            builder.AddMarkupContent(48, "\n                ");

            builder.OpenComponent<MudButton>(49);
            builder.AddAttribute(50, "class", "ml-2");
            builder.AddAttribute(51, "Variant", Variant.Filled);
            builder.AddAttribute(52, "Color", Color.Tertiary);
            builder.AddAttribute(53, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, ClearList));
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, "Clear List")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderItemRows(RenderTreeBuilder builder)
        {
            builder.OpenElement(21, "tbody");
            builder.OpenElement(22, "tr");

            // Each row gets the same sequence numbers and no key, so entry components are matched
            // to rows by position. After a clear or a replaced slot, an existing component gets a
            // new Item at that position.
            foreach (var item in _quickOrderItems)
            {
                builder.OpenComponent<MudPaper>(23);
                builder.AddAttribute(24, "ChildContent", (RenderFragment)(entry =>
                {
                    entry.OpenComponent<QuickOrderItemEntry>(25);
                    entry.AddAttribute(26, "Item", item);
                    entry.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
