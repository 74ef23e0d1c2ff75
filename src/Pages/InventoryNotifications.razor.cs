/*
 * Shows the selected customer's back-in-stock notification requests as a table. On load it fetches
 * the user through WebAppState when no e-mail is held yet, then loads the notifiers for that
 * customer and login. BuildRenderTree hides deleted entries and, unless the switch is on, those
 * added over 30 days ago; RowContent builds each row through AddCell. In-stock rows get a quantity
 * field and an add-to-cart button, and every row gets a delete button that removes it locally and
 * through the API.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace CaltaBex.Pages
{
    /// <summary>
    /// Only authenticated users reach this page.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/InventoryNotifications")]
    public class InventoryNotifications:ComponentBase
    {
        [CascadingParameter] public WebAppState WebAppState { get; set; }
        /// <summary>
        /// Passed to GetUser when this page loads before the layout has fetched the user.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }
        [Inject] private AuthorizedKeyApiHttpClient HttpClient { get; set; }
        /// <summary>
        /// Starts empty so the first render, before OnInitializedAsync finishes, shows an empty
        /// table.
        /// </summary>
        public List<StockNotifier> StockNotifiers { get; set; } = new List<StockNotifier>();
        /// <summary>
        /// Off at first, so only notifications from the last 30 days are listed until the switch
        /// turns it on.
        /// </summary>
        private bool _showOlderNotifications = false;

        /// <summary>
        /// One header per column in row order; the three nulls stand over the quantity, add and
        /// delete cells. Keep the count at eleven, in step with ColumnGroupMarkup and RowContent.
        /// </summary>
        private static readonly string[] _headers =
        {
            "Item", "Description", "Manufacturer", "NDC", "Availabilty", "Date Added", "Notified?", "When Notified", null, null, null
        };

        /// <summary>
        /// Eleven col elements, one per column; the fourth (NDC) and eighth (When Notified) are
        /// fixed at 150px.
        /// </summary>
        private const string ColumnGroupMarkup = "<col>\n            <col>\n            <col>\n            <col style=\"width:150px;\">\n            <col>\n            <col>\n            <col>\n            <col style=\"width:150px;\">\n            <col>\n            <col>\n            <col>";

        /// <summary>
        /// SVG path markup used as the delete button's Icon, the same form as MudBlazor's built-in
        /// icon strings.
        /// </summary>
        private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

        protected override async Task OnInitializedAsync()
        {
            // An empty e-mail means the user is not loaded yet; GetUser returns the load already
            // running, if any, so this waits for it instead of starting a second one.
            if (String.IsNullOrWhiteSpace(WebAppState.LoggedInUser.Email))
            {
                await WebAppState.GetUser(AuthenticationStateTask);
                this.StateHasChanged();

            }

            // Needs a selected customer, which GetUser sets to the login's first customer.
            StockNotifiers = await HttpClient.GetStockNotifiersByCustomerNoAndWebLoginId(WebAppState.SelectedCustomer.CustomerNo, WebAppState.LoggedInUser.WebLoginID);
        }

        /// <summary>
        /// The row leaves the local list before the API call, so the table drops it as soon as the
        /// handler yields; an unknown id changes nothing locally, but the API call is still made.
        /// </summary>
        private async Task RemoveStockNotification(int id)
        {
            StockNotifiers.Remove(StockNotifiers.FirstOrDefault(x => x.StockNotifierID == id));
            await HttpClient.RemoveStockNotification(id);
            this.StateHasChanged();
        }

        /// <summary>
        /// Sequence numbers are fixed per call site so Blazor's diff can match frames between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Inventory Notifications")));
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\n");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "height:405px; overflow: auto");

            // Deleted entries stay hidden in both modes; the filter runs on every render, so list
            // and switch changes show at once.
            var activeNotifiers = StockNotifiers.Where(x => !x.IsMarkedDeleted);
            // With the switch off, an entry added 31 days ago is hidden and one added 29 days ago
            // shows; the cut-off counts from DateTime.Now, time of day included.
            var visibleNotifiers = _showOlderNotifications
                ? activeNotifiers
                : activeNotifiers.Where(x => x.DateAdded >= DateTime.Now.AddDays(-30));

            builder.OpenComponent<MudTable<StockNotifier>>(5);
            builder.AddAttribute(6, "Items", visibleNotifiers);
            builder.AddAttribute(7, "Hover", true);
            builder.AddAttribute(8, "Breakpoint", Breakpoint.Sm);
            builder.AddAttribute(9, "ColGroup", (RenderFragment)(b => b.AddMarkupContent(0, ColumnGroupMarkup)));
            builder.AddAttribute(10, "HeaderContent", (RenderFragment)(b =>
            {
                foreach (var header in _headers)
                {
                    b.OpenComponent<MudTh>(0);
                    // A null header still emits an empty MudTh, so header cells line up with the
                    // row cells.
                    if (header != null)
                    {
                        b.AddAttribute(1, "ChildContent", (RenderFragment)(c => c.AddContent(0, header)));
                    }
                    b.CloseComponent();
                }
            }));
            builder.AddAttribute(11, "RowTemplate", (RenderFragment<StockNotifier>)RowContent);
            builder.CloseComponent();

            builder.OpenComponent<MudSwitch<bool>>(12);
            builder.AddAttribute(13, "Color", Color.Info);
            builder.AddAttribute(14, "Value", _showOlderNotifications);
            // The EventCallback re-renders this component, which re-runs the 30-day filter.
            builder.AddAttribute(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _showOlderNotifications = value));
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Show Notifications Older than 30 days")));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Each AddCell opens its own region, so the inner sequence numbers only need to be unique
        /// within one cell.
        /// </summary>
        private RenderFragment RowContent(StockNotifier context) => builder =>
        {
            AddCell(builder, 0, "ItemCode", null, b => b.AddContent(0, context.ItemCode));
            AddCell(builder, 1, "ItemCodeDesc", null, b => b.AddContent(0, context.ItemCodeDesc));
            AddCell(builder, 2, "Manufacturer", null, b => b.AddContent(0, context.Manufacturer));
            AddCell(builder, 3, "NDC", null, b => b.AddContent(0, context.NDC));
            // In-stock and out-of-stock cells take different sequences, 4 and 5, so a stock change
            // replaces the cell instead of patching it.
            if (context.QuantityAvailable > 0)
            {
                AddCell(builder, 4, "QuantityAvailable", "color:green", b => b.AddContent(0, "In Stock"));
            }
            else
            {
                AddCell(builder, 5, "QuantityAvailable", "color:grey", b => b.AddContent(0, "No Stock"));
            }
            AddCell(builder, 6, "DateAdded", null, b => b.AddContent(0, context.DateAdded.ToShortDateString()));
            AddCell(builder, 7, "WasNotified", null, b =>
            {
                if (context.WasNotified)
                {
                    b.AddMarkupContent(0, "<span style=\"background-color: yellow\">Yes</span>");
                }
                else
                {
                    b.AddMarkupContent(1, "<span>No</span>");
                }
            });
            AddCell(builder, 8, "WhenNotified", null, b =>
            {
                // An empty span keeps the cell's content present when WhenNotified is null.
                if (context.WhenNotified.HasValue)
                {
                    b.OpenElement(0, "span");
                    b.AddAttribute(1, "style", "background-color: yellow");
                    b.AddContent(2, context.WhenNotified.Value.ToShortDateString());
                    b.CloseElement();
                }
                else
                {
                    b.AddMarkupContent(3, "<span></span>");
                }
            });
            // In-stock rows only; the field is bounded from 1 to QuantityAvailable, and each
            // keystroke writes QuantityToAdd on the notifier, which the add button in the next
            // cell reads on the re-render.
            AddCell(builder, 9, "", null, b =>
            {
                if (context.QuantityAvailable > 0)
                {
                    b.OpenComponent<MudNumericField<int>>(0);
                    // Ties the field to its notifier, e.g. "42_QuantityAllowed" for
                    // StockNotifierID 42.
                    b.AddAttribute(1, "id", $"{context.StockNotifierID}_QuantityAllowed");
                    b.AddAttribute(2, "Variant", Variant.Outlined);
                    b.AddAttribute(3, "Min", 1);
                    b.AddAttribute(4, "Margin", Margin.Dense);
                    b.AddAttribute(5, "Max", context.QuantityAvailable);
                    b.AddAttribute(6, "Immediate", true);
                    b.AddAttribute(7, "Style", "width: 75px;");
                    b.AddAttribute(8, "Value", context.QuantityToAdd);
                    b.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<int>(this, value => context.QuantityToAdd = value));
                    b.CloseComponent();
                }
            });
            AddCell(builder, 10, null, null, b =>
            {
                if (context.QuantityAvailable > 0)
                {
                    b.OpenComponent<AddToCartButton>(0);
                    b.AddAttribute(1, "ItemCode", context.ItemCode);
                    b.AddAttribute(2, "QuantityAdding", context.QuantityToAdd);
                    b.CloseComponent();
                }
            });
            AddCell(builder, 11, null, null, b =>
            {
                b.OpenComponent<MudIconButton>(0);
                // The lambda captures this row's StockNotifierID, so the click removes the row it
                // was rendered for.
                b.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveStockNotification(context.StockNotifierID)));
                b.AddAttribute(2, "Icon", DeleteIcon);
                b.AddAttribute(3, "Color", Color.Secondary);
                b.AddAttribute(4, "Variant", Variant.Filled);
                b.CloseComponent();
            });
        };

        /// <summary>
        /// Sets DataLabel and Style only when given: the empty label of the quantity cell is still
        /// set, while the null label of the last two cells leaves them without one. MudTable shows
        /// DataLabel beside the value once the table stacks below the Sm breakpoint.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, string dataLabel, string style, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudTd>(0);
            if (dataLabel != null)
            {
                builder.AddAttribute(1, "DataLabel", dataLabel);
            }
            if (style != null)
            {
                builder.AddAttribute(2, "Style", style);
            }
            builder.AddAttribute(3, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

    }
}
