/*
 * Renders a row of badges for one WebItem: a red "No Returns" label when AllowReturns is "N", a
 * red expiration date for short-dated items that have not yet expired, and tooltip icons for
 * ground-only shipping, refrigeration and short dating. Each check reads the Item parameter on its
 * own, so any mix of badges can appear, always in this order, and Item must be set before
 * rendering.
 */
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;

using MudBlazor;

namespace CaltaBex.Shared;

public class ItemIcons : ComponentBase
{
    /// <summary>
    /// The integer arguments are Blazor sequence numbers, and each branch uses its own range so the
    /// diff can match elements across renders when the conditions change.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        if(Item.AllowReturns == "N") {
#pragma warning disable ASP0006
            __builder.AddMarkupContent(0, "<span style=\"color: red; font-weight: bold; display: block\">No Returns</span>");
#pragma warning restore ASP0006
        }

        if (Item.IsShortDate()) {
            // The null check guards the nullable date. The date is then compared with local
            // DateTime.Now including time of day, so an item whose ExpirationDate is 09:00 today
            // stops showing its date from 09:00 on, while the Short Date icon below still shows.
            if (Item.ExpirationDate != null && Item.ExpirationDate >= DateTime.Now) {
                __builder.OpenElement(1, "span");
                __builder.AddAttribute(2, "style", "color: red; font-weight: bold; display: block");
                __builder.AddContent(3, "Exp: ");
                // The "d" format follows the current culture's short date pattern.
                __builder.AddContent(4, Item.ExpirationDate?.ToString("d"));
                __builder.CloseElement();
            }
        }

        if(Item.MustShipGround()) {
            __builder.OpenComponent<MudTooltip>(5);
            __builder.AddAttribute(6, "Placement", Placement.Right);
            __builder.AddAttribute(7, "Text", "Ground Ship Item");
            __builder.AddAttribute(8, "ChildContent", (RenderFragment)(__builder2 => {
#pragma warning disable ASP0006
                __builder2.AddMarkupContent(9, "<i class=\"fa-solid fa-truck\"></i>");
#pragma warning restore ASP0006
            }
            ));
            __builder.CloseComponent();
        }
        if(Item.IsRefrigerated()) {
            __builder.OpenComponent<MudTooltip>(10);
            __builder.AddAttribute(11, "Placement", Placement.Right);
            __builder.AddAttribute(12, "Text", "Refrigerated");
            __builder.AddAttribute(13, "ChildContent", (RenderFragment)(__builder2 => {
#pragma warning disable ASP0006
                __builder2.AddMarkupContent(14, "<i class=\"fa-solid fa-snowflake\" style=\"color: dodgerblue;\"></i>");
#pragma warning restore ASP0006
            }
            ));
            __builder.CloseComponent();
        }
        if (Item.IsShortDate()) {
            __builder.OpenComponent<MudTooltip>(15);
            __builder.AddAttribute(16, "Placement", Placement.Right);
            __builder.AddAttribute(17, "Text", "Short Date");
            __builder.AddAttribute(18, "ChildContent", (RenderFragment)(__builder2 => {
#pragma warning disable ASP0006
                __builder2.AddMarkupContent(19, "<i class=\"fa-solid fa-timer\"></i>");
#pragma warning restore ASP0006
            }
            ));
            __builder.CloseComponent();
        }
    }

    [CascadingParameter]
    public Classes.WebAppState WebAppState { get; set; }
    [Parameter]
    public WebItem Item { get; set; }
}
