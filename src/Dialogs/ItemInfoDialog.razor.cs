/*
 * Builds a MudBlazor dialog by hand in BuildRenderTree instead of Razor markup, showing one
 * WebItem with its image on the left and, on the right, a quantity field, an add-to-cart button
 * and eight labelled detail rows. BuildRenderTree wraps the dialog shell around BuildItemLayout,
 * which calls BuildImage, BuildQuantityRow and AddDetailRow as render fragments. Item is the
 * shared state: the quantity field writes Item.QuantityAdding, and AddToCartButton receives that
 * same Item object along with WebAppState.
 */
using System;
using System.Globalization;
using KeyHubShared.Models;
using CaltaBex.Classes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Dialogs
{
    public class ItemInfoDialog : ComponentBase
    {
        private const string ImageBaseUrl = "https://storage.example/productimages/";
        /// <summary>
        /// Applied to every row that AddDetailRow builds, so all eight detail rows share one look.
        /// </summary>
        private const string DetailStyle = "text-align: left; margin-top: 0px; overflow-x: visible;";

		/// <summary>
		/// Supplied by MudBlazor's dialog host as a cascading value, so Close only works when this
		/// component is shown through the dialog service.
		/// </summary>
		[CascadingParameter] MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public WebAppState WebAppState { get; set; }

        [Parameter]
        public WebItem Item { get; set; } = default!;

        private void Close() => MudDialog.Close();

        /// <summary>
        /// Sequence numbers are fixed per call site rather than computed, so the renderer can diff
        /// frames across renders; each nested RenderFragment lambda renders into its own frame
        /// list.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudPaper>(2);
                content.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
                {
                    paper.OpenComponent<MudContainer>(4);
                    paper.AddAttribute(5, "ChildContent", (RenderFragment)(container =>
                    {
                        container.OpenComponent<MudGrid>(6);
                        container.AddAttribute(7, "Spacing", 2);
                        container.AddAttribute(8, "Justify", Justify.FlexStart);
                        container.AddAttribute(9, "ChildContent", (RenderFragment)BuildItemLayout);
                        container.CloseComponent();
                    }));
                    paper.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.AddAttribute(10, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(11);
                actions.AddAttribute(12, "Color", Color.Primary);
                // Creating the callback with this as receiver makes Blazor re-render this
                // component after Close runs.
                actions.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                actions.AddAttribute(14, "ChildContent", (RenderFragment)(button => button.AddContent(15, "Close")));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildItemLayout(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display:flex;");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "style", "width: 200px");
            builder.OpenComponent<MudItem>(4);
            builder.AddAttribute(5, "xs", 12);
            builder.AddAttribute(6, "Style", "height: 100px;");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildImage);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "style", "flex: 1");
            builder.OpenComponent<MudItem>(11);
            builder.AddAttribute(12, "xs", 12);
            builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildQuantityRow);
            builder.CloseComponent();
            builder.AddMarkupContent(14, "\n");
            builder.OpenComponent<MudDivider>(15);
            builder.CloseComponent();

            // The en-US culture fixes the currency format whatever the browser culture is, so 12.5
            // renders as "$12.50".
            AddDetailRow(builder, 16, "_MFR", "AWP", Item.SuggestedRetailPrice.ToString("C", new CultureInfo("en-US")));
            // Each call passes its own region number from 16 to 23, which gives every row a
            // separate sequence space, so the numbers 0 to 8 inside AddDetailRow can repeat
            // without clashing.
            AddDetailRow(builder, 17, "_Size", "Size", Item.Size);
            AddDetailRow(builder, 18, "_ItemCode", "Item", Item.ItemCode);
            AddDetailRow(builder, 19, "_NormalizedDescription", "Description", Item.NormalizedDescription);
            AddDetailRow(builder, 20, "_NDC", "NDC", Item.NDC);
            AddDetailRow(builder, 21, "_Manufacturer", "Manufacturer", Item.ManufacturerDescription);
            AddDetailRow(builder, 22, "_Brand", "Brand", Item.Brand);
            AddDetailRow(builder, 23, "_Color", "Color/Shape", Item.Color);

            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildImage(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudImage>(0);
            builder.AddAttribute(1, "Style", "width: 60%; max-height: 100px; margin:auto; display:flex;");
            // C# string concatenation treats a null ImageFileURL as empty, so the source then ends
            // up as the base path alone.
            builder.AddAttribute(2, "Src", ImageBaseUrl + Item.ImageFileURL);
            builder.AddAttribute(3, "Fluid", true);
            // ScaleDown only shrinks the image to fit inside the 100px-high box and keeps its
            // aspect ratio.
            builder.AddAttribute(4, "ObjectFit", ObjectFit.ScaleDown);
            builder.CloseComponent();
        }

        private void BuildQuantityRow(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: inline-block");

            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "style", "display: inline-block; padding-right:20px; width: 100px;");
            builder.OpenComponent<MudNumericField<int>>(4);
            builder.AddAttribute(5, "Style", "padding-right: 5px;");
            // Prefixing the item code keeps the id unique per item when several of these elements
            // are on a page.
            builder.AddAttribute(6, "id", Item.ItemCode + "_QtyInput");
            builder.AddAttribute(7, "Variant", Variant.Outlined);
            // The field does not accept values below 1, so the quantity passed to the cart stays
            // at least 1.
            builder.AddAttribute(8, "Min", 1);
            builder.AddAttribute(9, "Margin", Margin.Dense);
            builder.AddAttribute(10, "HideSpinButtons", true);
            builder.AddAttribute(11, "Value", Item.QuantityAdding);
            // Value and ValueChanged together form a manual two-way binding: each edit is written
            // into the shared Item, and the re-render then feeds the new value back in.
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Item.QuantityAdding = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\n");

            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "style", "display: inline-block;");
            builder.OpenComponent<CaltaBex.Shared.AddToCartButton>(16);
            // The button gets the same Item instance that the quantity field writes to, so it
            // reads the current QuantityAdding directly.
            builder.AddAttribute(17, "Item", Item);
            builder.AddAttribute(18, "WebAppStateDirectParameter", WebAppState);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Builds one labelled row, wrapped in its own region, for any object value.
        /// </summary>
        private void AddDetailRow(RenderTreeBuilder builder, int region, string idSuffix, string label, object value)
        {
            builder.OpenRegion(region);
            builder.AddMarkupContent(0, "\n");
            builder.OpenComponent<MudItem>(1);
            builder.AddAttribute(2, "xs", 12);
            builder.AddAttribute(3, "Style", DetailStyle);
            builder.AddAttribute(4, "id", Item.ItemCode + idSuffix);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenElement(6, "div");
                // The label goes in as raw markup so the bold tags render; every label passed by
                // BuildItemLayout is a constant string.
                row.AddMarkupContent(7, "<b>" + label + "</b>: ");
                // The value goes in as text content, so it is encoded rather than parsed as
                // markup, and a null value renders nothing after the colon.
                row.AddContent(8, value);
                row.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
