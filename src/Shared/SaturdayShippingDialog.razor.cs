/*
 * Explains, inside a MudBlazor dialog, why a cart cannot ship on Saturday. A one-row table shows
 * an icon for CartNumber, the cart's type and its item count, and
 * Cart.CannotDoSaturdayShippingReason is printed beneath a heading. Return To Carts cancels the
 * dialog, while the second button, labelled by ButtonText and coloured by Color, closes it with
 * Ok(true), so the opener can tell the two choices apart from the DialogResult. Cart, Cart.Items
 * and the cascaded dialog instance must all be set before rendering or clicking.
 */
using KeyHubShared.Models;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

namespace CaltaBex.Shared;

public class SaturdayShippingDialog : ComponentBase
{

    /// <summary>
    /// The header and body rows are nested thead, tr and th or td elements. Each Close call pairs
    /// with the most recent Open, so adding a column means adding an Open and Close pair at the
    /// same depth in both rows.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (RenderFragment)(__builder2 => {
            // Dense, bordered and unstriped with hover off, since the table only ever holds a
            // single data row.
            __builder2.OpenComponent<MudSimpleTable>(2);
            __builder2.AddAttribute(3, "Bordered", true);
            __builder2.AddAttribute(4, "Outlined", true);
            __builder2.AddAttribute(5, "Striped", false);
            __builder2.AddAttribute(6, "Dense", true);
            __builder2.AddAttribute(7, "Hover", false);
            __builder2.AddAttribute(8, "Style", "margin-bottom: 25px; margin-top: 25px;");
            __builder2.AddAttribute(9, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.OpenElement(10, "thead");
                __builder3.OpenElement(11, "tr");
                __builder3.OpenElement(12, "th");
                __builder3.OpenComponent<MudText>(13);
                __builder3.AddAttribute(14, "ChildContent", (RenderFragment)(__builder4 => {
                    __builder4.AddContent(15, "Cart #");
                }
                ));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(16, "\n                ");
                __builder3.OpenElement(17, "th");
                __builder3.OpenComponent<MudText>(18);
                __builder3.AddAttribute(19, "ChildContent", (RenderFragment)(__builder4 => {
                    __builder4.AddContent(20, "Cart Type");
                }
                ));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(21, "\n                ");
                __builder3.OpenElement(22, "th");
                __builder3.OpenComponent<MudText>(23);
                __builder3.AddAttribute(24, "ChildContent", (RenderFragment)(__builder4 => {
                    __builder4.AddContent(25, "Items");
                }
                ));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(26, "\n                ");
                __builder3.OpenElement(27, "tbody");
                __builder3.OpenElement(28, "tr");
                __builder3.OpenElement(29, "td");

                // Only cart numbers 1 through 4 get an icon. Any other value, including 0 when the
                // parameter is never passed, leaves the first cell empty. Each case uses its own
                // sequence numbers, so changing from one number to another replaces the icon
                // instead of patching it.
                switch(CartNumber) {
                    case 1:
                        __builder3.OpenComponent<MudIcon>(30);
                        __builder3.AddAttribute(31, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm11 10h2V5h-4v2h2v8zm7-14H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14z\"/>");
                        __builder3.CloseComponent();
                        break;
                    case 2:
                        __builder3.OpenComponent<MudIcon>(32);
                        __builder3.AddAttribute(33, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm18-4H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14zm-4-4h-4v-2h2c1.1 0 2-.89 2-2V7c0-1.11-.9-2-2-2h-4v2h4v2h-2c-1.1 0-2 .89-2 2v4h6v-2z\"/>");
                        __builder3.CloseComponent();
                        break;
                    case 3:
                        __builder3.OpenComponent<MudIcon>(34);
                        __builder3.AddAttribute(35, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21 1H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14zM3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm14 8v-1.5c0-.83-.67-1.5-1.5-1.5.83 0 1.5-.67 1.5-1.5V7c0-1.11-.9-2-2-2h-4v2h4v2h-2v2h2v2h-4v2h4c1.1 0 2-.89 2-2z\"/>");
                        __builder3.CloseComponent();
                        break;
                    case 4:
                        __builder3.OpenComponent<MudIcon>(36);
                        __builder3.AddAttribute(37, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm12 10h2V5h-2v4h-2V5h-2v6h4v4zm6-14H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14z\"/>");
                        __builder3.CloseComponent();
                        break;
                    default:
                        break;
                }

                __builder3.CloseElement();
                __builder3.AddMarkupContent(38, "\n                    ");
                __builder3.OpenElement(39, "td");
                __builder3.OpenComponent<MudText>(40);
                __builder3.AddAttribute(41, "ChildContent", (RenderFragment)(__builder4 => {
                    // ShoppingCartType is rendered as text, and a null value leaves the cell
                    // blank.
                    __builder4.AddContent(42, Cart.ShoppingCartType);
                }
                ));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(43, "\n                    ");
                __builder3.OpenElement(44, "td");
                __builder3.OpenComponent<MudText>(45);
                __builder3.AddAttribute(46, "ChildContent", (RenderFragment)(__builder4 => {
                    // Reading Items.Count throws if Cart or its Items list is null, so the caller
                    // must supply both.
                    __builder4.AddContent(47, Cart.Items.Count);
                }
                ));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(48, "\n\n        ");
            __builder2.OpenComponent<MudText>(49);
            __builder2.AddAttribute(50, "Typo", Typo.h6);
            __builder2.AddAttribute(51, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.AddContent(52, "Cannot Do Saturday Shipping Because: ");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(53, "\n        ");
            __builder2.OpenComponent<MudText>(54);
            __builder2.AddAttribute(55, "Typo", Typo.input);
            __builder2.AddAttribute(56, "ChildContent", (RenderFragment)(__builder3 => {
                // The reason string is shown as given, in Typo.input styling. An empty reason
                // leaves the heading above with nothing beneath it.
                __builder3.AddContent(57, Cart.CannotDoSaturdayShippingReason);
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddAttribute(58, "DialogActions", (RenderFragment)(__builder2 => {
            __builder2.OpenComponent<MudButton>(59);
            __builder2.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs __e) => Cancel()));
            __builder2.AddAttribute(61, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.AddContent(62, "Return To Carts");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(63, "\n        ");
            __builder2.OpenComponent<MudButton>(64);
            // The caller picks the submit button's colour. If the parameter is left unset, the
            // enum's default value is used.
            __builder2.AddAttribute(65, "Color", Color);
            __builder2.AddAttribute(66, "Variant", Variant.Filled);
            __builder2.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs __e) => Submit()));
            __builder2.AddAttribute(68, "ChildContent", (RenderFragment)(__builder3 => {
                // The label comes entirely from ButtonText, so an unset value renders a button
                // with no text.
                __builder3.AddContent(69, ButtonText);
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// MudBlazor supplies this only when the dialog is opened through its dialog service, and both
    /// Submit and Cancel call into it.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }
    [Parameter]
    public Classes.WebAppState WebAppState { get; set; }
    [Parameter]
    public string ContentText { get; set; }
    [Parameter]
    public string ButtonText { get; set; }
    /// <summary>
    /// This MudBlazor Color applies to the confirming button only; the Return To Carts button keeps
    /// its default look.
    /// </summary>
    [Parameter]
    public Color Color { get; set; }
    [Parameter]
    public WebShoppingCart Cart { get; set; }
    /// <summary>
    /// Selects the icon in the first column; the switch in the render method holds the accepted
    /// range.
    /// </summary>
    [Parameter]
    public int CartNumber { get; set; }

    /// <summary>
    /// Ok(true) marks the result as not cancelled, with Data set to true.
    /// </summary>
    private void Submit() {
        MudDialog.Close(DialogResult.Ok(true));
    }
    /// <summary>
    /// Produces a result with Canceled set to true.
    /// </summary>
    private void Cancel() {
        MudDialog.Cancel();
    }
}
