/*
 * Shows an item's price in a paragraph. When the item is on sale at a lower price, DiscountMarkup1
 * is crossed out with a red tilted bar and SalePrice follows it.
 */
using KeyHubShared.Models;

using Microsoft.AspNetCore.Components;

using System.Globalization;

namespace CaltaBex.Shared;

public class PriceDisplay : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
#pragma warning disable ASP0006
        // Replaces the usual line-through on s and strike with a drawn red bar rotated 15 degrees,
        // and the straight class keeps the bar level.
        __builder.AddMarkupContent(0, "<style>\ns, strike{text-decoration:none;position:relative;}\ns::before, strike::before {\n    top: 50%; /*tweak this to adjust the vertical position if it\'s off a bit due to your font family */\n    background:red; /*this is the color of the line*/\n    opacity:.7;\n    content: \'\';\n    width: 110%;\n    position: absolute;\n    height:.1em;\n    border-radius:.1em;\n    left: -5%;\n    white-space:nowrap;\n    display: block;\n    transform: rotate(-15deg);  \n}\ns.straight::before, strike.straight::before{transform: rotate(0deg);left:-1%;width:102%;}\n</style>\n\n");
#pragma warning restore ASP0006
        __builder.OpenElement(1, "p");
        // SalePrice must be strictly lower than DiscountMarkup1. An equal or higher sale price
        // falls through to the plain price, formatted as en-US currency, for example 12.5 as
        // $12.50.
        if(Item.IsOnSale && Item.SalePrice < Item.DiscountMarkup1) {
            __builder.OpenElement(2, "s");
            __builder.AddContent(3, Item.DiscountMarkup1.ToString("C", new CultureInfo("en-US")));
            __builder.CloseElement();
            __builder.AddContent(4, Item.SalePrice.ToString("C", new CultureInfo("en-US")));
        }
        else {
            __builder.AddContent(5, Item.DiscountMarkup1.ToString("C", new CultureInfo("en-US")));
        }
        __builder.CloseElement();
    }

    [Parameter]
    public WebItem Item { get; set; }
}
