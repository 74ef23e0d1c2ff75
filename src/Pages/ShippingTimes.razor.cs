/*
 * Builds a static shipping schedule page by hand on a RenderTreeBuilder. It sets the browser title
 * through PageTitle, then nests a borderless MudPaper, a MudContainer and a MudGrid with two
 * items: an image on the left and a text column on the right. The text column holds two parallel
 * blocks, Monday through Thursday and Friday. Each block has a colored heading, an order cutoff
 * line, a read-only list of services and footnotes that explain the asterisks. Each nesting level
 * is a ChildContent RenderFragment lambda with its own builder, and every Open call is closed in
 * reverse order before its lambda ends.
 */
using MudBlazor;
using System.Reflection.Metadata;
using Microsoft.AspNetCore.Components;
using static MudBlazor.Icons;

namespace CaltaBex.Pages
{
    /// <summary>
    /// The attribute registers the component with the router, so the page is reached at this path.
    /// No parameters or state are declared, so every render produces the same tree.
    /// </summary>
    [Route("/ShippingTimes")]
    public class ShippingTimes : ComponentBase
    {
        /// <summary>
        /// The sequence number on each call tells the diffing step which source position a frame
        /// came from. They are literal constants that never decrease through the method, including
        /// inside the nested lambdas, so new frames should get new hardcoded numbers rather than
        /// computed ones.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // PageTitle sets the document title to Shipping Times through the app's head outlet
            // instead of rendering a title tag in place.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            // Child content is supplied as a RenderFragment attribute named ChildContent. The
            // lambda runs later with its own builder, which is why the inner calls use __builder2.
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(2, "Shipping Times");
            }
            ));
            // PageTitle is closed before the paper opens, so it is a sibling frame at the top
            // level, not a child of the layout.
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n");
            // The outer paper fills its parent at 100% height and width. With no outline and
            // elevation 0 it draws no border or shadow, so it acts as a plain backdrop.
            __builder.OpenComponent<MudBlazor.MudPaper>(4);
            __builder.AddAttribute(5, "Height", "100%");
            __builder.AddAttribute(6, "Width", "100%");
            __builder.AddAttribute(7, "Outlined", false);
            __builder.AddAttribute(8, "Elevation", 0);
            __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                // The container caps content at MudBlazor's Large max width and centers it, and
                // the bottom margin keeps space under the whole schedule.
                __builder2.OpenComponent<MudBlazor.MudContainer>(10);
                __builder2.AddAttribute(11, "MaxWidth", MudBlazor.MaxWidth.Large);
                __builder2.AddAttribute(12, "Style", "margin-bottom: 15px;");
                __builder2.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    // MudGrid lays children out on a 12-column grid. The two items below take 7
                    // and 5 columns, exactly 12, so they share one row. Only xs is set, so the
                    // same split holds at every screen width. Raising either number so the sum
                    // passes 12 would wrap the text column beneath the image.
                    __builder3.OpenComponent<MudBlazor.MudGrid>(14);
                    __builder3.AddAttribute(15, "Style", "margin-bottom: 25px;");
                    __builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudItem>(17);
                        __builder4.AddAttribute(18, "xs", 7);
                        // Flex with align-items center vertically centers the image within the
                        // item, which stretches to the height of the taller text column.
                        __builder4.AddAttribute(19, "Style", "display: flex; align-items: center");
                        __builder4.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudImage>(21);
                            // The image is forced square: width is 100% of the 7-column item and
                            // aspect-ratio is 1/1, so its height equals its width whatever the
                            // file's own proportions. Fluid lets it scale down with the item.
                            __builder5.AddAttribute(22, "Style", "width: 100%; aspect-ratio: 1/1");
                            __builder5.AddAttribute(23, "Fluid", true);
                            // This is a relative path, so the browser resolves it against the
                            // page's base address.
                            __builder5.AddAttribute(24, "Src", "Images/BluePillsWoodClock.jpg");
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(25, "\n            \n            ");
                        // The right-hand column takes 5 of the 12 grid columns. It holds the
                        // Monday to Thursday block, wrapped in the div opened next, followed by
                        // the Friday block.
                        __builder4.OpenComponent<MudBlazor.MudItem>(26);
                        __builder4.AddAttribute(27, "xs", 5);
                        __builder4.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            // This div wraps the whole Monday to Thursday block and is closed only
                            // after its last footnote. Its 15px bottom margin separates it from
                            // the Friday block.
                            __builder5.OpenElement(29, "div");
                            __builder5.AddAttribute(30, "style", "margin-bottom: 15px;");
                            __builder5.OpenElement(31, "div");
                            // Each MudText is Inline, so it renders as inline text. Wrapping each
                            // one in its own div is what still puts every line on a new row.
                            __builder5.OpenComponent<MudBlazor.MudText>(32);
                            __builder5.AddAttribute(33, "Inline", true);
                            __builder5.AddAttribute(34, "Typo", MudBlazor.Typo.h4);
                            // The heading color is a fixed hex value, not a theme color, so it
                            // does not follow palette changes. The Thursday span below uses the
                            // theme's secondary color variable instead.
                            __builder5.AddAttribute(35, "Style", "color: #0071c1;");
                            __builder5.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // The heading reads Monday - Thursday in two colors: the plain
                                // text takes the component color, and the span overrides it for
                                // the second day only.
                                __builder6.AddMarkupContent(37, "\n                            Monday - ");
                                __builder6.AddMarkupContent(38, "<span style=\"color: var(--mud-palette-secondary)\">Thursday</span>");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(39, "\n                    ");
                            __builder5.OpenElement(40, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(41);
                            __builder5.AddAttribute(42, "Inline", true);
                            __builder5.AddAttribute(43, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // The asterisk after 8PM points to the footnotes rendered after
                                // the list, which set an earlier 6PM cutoff for ground-only,
                                // hazardous and refrigerated items.
                                __builder6.AddMarkupContent(45, "\n                            Order before 8PM* EST for delivery the following business day.\n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(46, "\n    \n                    ");
                            // ReadOnly stops the items from being selected as choices, and Padding
                            // turns on the list's padding. The string type argument is the item
                            // value type, and no item values are set.
                            __builder5.OpenComponent<MudBlazor.MudList<string>>(47);
                            __builder5.AddAttribute(47, "ReadOnly", true);
                            __builder5.AddAttribute(47, "Padding", true);
                            __builder5.AddAttribute(48, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // Each list item pairs a label with the same icon at small size.
                                // The Icon string is inline SVG markup in a 24 by 24 box, not a
                                // file path, so it is drawn directly. The asterisk on this label
                                // refers to the refrigerated footnote.
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(49);
                                __builder6.AddAttribute(50, "Text", "Refrigerated Items*");
                                __builder6.AddAttribute(51, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(52, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(53, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(54);
                                __builder6.AddAttribute(55, "Text", "Next-Day Air Items");
                                __builder6.AddAttribute(56, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(57, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(58, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(59);
                                __builder6.AddAttribute(60, "Text", "Order by Phone");
                                __builder6.AddAttribute(61, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(62, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(63, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(64);
                                __builder6.AddAttribute(65, "Text", "Order by Web");
                                __builder6.AddAttribute(66, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(67, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(68, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(69);
                                __builder6.AddAttribute(70, "Text", "Order by EDI");
                                __builder6.AddAttribute(71, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(72, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(73, "\n                    \n                    ");
                            // This ground-only and hazardous footnote is repeated word for word in
                            // the Friday block, so a change to that cutoff must be made in both
                            // places.
                            __builder5.OpenElement(74, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(75);
                            __builder5.AddAttribute(76, "Inline", true);
                            __builder5.AddAttribute(77, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddAttribute(78, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(79, "\n                            *Ground-only/hazardous items ordered after 6PM EST will ship via ground the following business day\n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(80, "\n                    ");
                            // The weekday refrigerated footnote sets a 6PM cutoff, which differs
                            // from the Friday refrigerated rule further down.
                            __builder5.OpenElement(81, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(82);
                            __builder5.AddAttribute(83, "Inline", true);
                            __builder5.AddAttribute(84, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddAttribute(85, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(86, "\n                            *Refrigerated items ordered after 6pm EST will ship the following business day\n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            // Closes the Monday to Thursday wrapper div with the 15px margin;
                            // everything from here on belongs to the Friday block.
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(87, "\n                \n                ");
                            // The Friday block mirrors the weekday structure: heading div, cutoff
                            // div, list, then two footnote divs. Its wrapper has no bottom margin
                            // because it comes last.
                            __builder5.OpenElement(88, "div");
                            __builder5.OpenElement(89, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(90);
                            __builder5.AddAttribute(91, "Inline", true);
                            __builder5.AddAttribute(92, "Typo", MudBlazor.Typo.h4);
                            // The heading uses the same fixed hex color as the weekday heading,
                            // but the whole word is in that color with no secondary-color span.
                            __builder5.AddAttribute(93, "Style", "color: #0071c1;");
                            __builder5.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(95, "\n                            Friday\n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(96, "\n                    ");
                            __builder5.OpenElement(97, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(98);
                            __builder5.AddAttribute(99, "Inline", true);
                            __builder5.AddAttribute(100, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddAttribute(101, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // The cutoff is the same 8PM as the weekday block, plus a note
                                // that Saturday delivery covers only some areas.
                                __builder6.AddMarkupContent(102, "\n                            Order before 8PM* EST for delivery the following business day. Saturday delivery is \n                            available in some areas. \n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(103, "\n    \n                    ");
                            // The Friday list has four items, one fewer than the weekday list.
                            // Refrigerated Items is left out, which matches the footnote below
                            // that moves Friday refrigerated orders to the next business day.
                            __builder5.OpenComponent<MudBlazor.MudList<string>>(104);
                            __builder5.AddAttribute(104, "ReadOnly", true);
                            __builder5.AddAttribute(104, "Padding", true);
                            __builder5.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(106);
                                __builder6.AddAttribute(107, "Text", "Next-Day Air Items");
                                __builder6.AddAttribute(108, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(109, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(110, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(111);
                                __builder6.AddAttribute(112, "Text", "Order by Phone");
                                __builder6.AddAttribute(113, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(114, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(115, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(116);
                                __builder6.AddAttribute(117, "Text", "Order by Web");
                                __builder6.AddAttribute(118, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(119, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(120, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudListItem<string>>(121);
                                __builder6.AddAttribute(122, "Text", "Order by EDI");
                                __builder6.AddAttribute(123, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>");
                                __builder6.AddAttribute(124, "IconSize", MudBlazor.Size.Small);
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(125, "\n                    \n                    ");
                            __builder5.OpenElement(126, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(127);
                            __builder5.AddAttribute(128, "Inline", true);
                            __builder5.AddAttribute(129, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddAttribute(130, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(131, "\n                            *Ground-only/hazardous items ordered after 6PM EST will ship via ground the following business day\n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(132, "\n                    ");
                            __builder5.OpenElement(133, "div");
                            __builder5.OpenComponent<MudBlazor.MudText>(134);
                            __builder5.AddAttribute(135, "Inline", true);
                            __builder5.AddAttribute(136, "Typo", MudBlazor.Typo.h6);
                            __builder5.AddAttribute(137, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                // The Friday refrigerated footnote covers orders placed on Friday
                                // or before a holiday, which ship the next business day. This
                                // replaces the weekday 6PM rule.
                                __builder6.AddMarkupContent(138, "\n                            *Refrigerated items ordered on Friday or before a holiday will ship the following business day\n                        ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            // Closes the Friday wrapper div. The closes that follow unwind the
                            // item, grid, container and paper in reverse order of opening, and a
                            // missing or misordered close would leave the tree unbalanced.
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Closes the MudPaper. It is the only frame still open on the outer builder, since
            // PageTitle was already closed.
            __builder.CloseComponent();
        }
    }
}
