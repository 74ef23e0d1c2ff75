/*
 * Renders a fixed page about supplying generic pharmaceuticals to pharmacies, built directly with
 * a RenderTreeBuilder instead of Razor markup. BuildRenderTree sets the browser title and a flat,
 * full-size MudPaper, then hands its content to private methods passed as RenderFragment
 * delegates. RenderContainer wraps a MudGrid, RenderGridItems lays out a full-width heading row
 * above an image and a text column placed side by side, and RenderHeading and RenderDescription
 * emit the text. The component holds no state, so every render produces the same tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages
{
    [Route("/IndependentPharmaciesAndRetailChainPharmacies")]
    public class IndependentPharmaciesAndRetailChainPharmacies : ComponentBase
    {
        /// <summary>
        /// Each RenderFragment gets its own builder, so sequence numbers restart at 0 inside every
        /// fragment. Within one builder they must stay fixed and increasing so Blazor's diff can
        /// match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // PageTitle uses its ChildContent as the browser tab title, which differs slightly
            // from the visible heading text.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Independent Pharmacies And Retail Chain Pharmacies")));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(2);
            builder.AddAttribute(3, "Height", "100%");
            builder.AddAttribute(4, "Width", "100%");
            // Outlined false and Elevation 0 draw the paper with no border and no shadow.
            builder.AddAttribute(5, "Outlined", false);
            builder.AddAttribute(6, "Elevation", 0);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderContainer);
            builder.CloseComponent();
        }

        private void RenderContainer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "MaxWidth", MaxWidth.ExtraLarge);
            builder.AddAttribute(2, "Style", "margin-bottom: 15px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudGrid>(0);
                container.AddAttribute(1, "Style", "margin-bottom: 25px;");
                // MudGrid splits each row into 12 columns, so the xs values below add up to a full
                // row (12) and then two halves (6 + 6).
                container.AddAttribute(2, "ChildContent", (RenderFragment)RenderGridItems);
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderGridItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            // xs 12 fills all twelve columns, so the heading sits alone on the first row.
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderHeading);
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(3);
            // Only xs is set, so the image and the description stay side by side at half width on
            // every screen size.
            builder.AddAttribute(4, "xs", 6);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudImage>(0);
                // Fluid scales the image to the column width, and height 100% stretches it to the
                // item's height.
                item.AddAttribute(1, "Style", "height: 100%");
                item.AddAttribute(2, "Fluid", true);
                item.AddAttribute(3, "Src", "Images/PharmacyBackRoom.jpg");
                item.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(6);
            builder.AddAttribute(7, "xs", 6);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderDescription);
            builder.CloseComponent();
        }

        private void RenderHeading(RenderTreeBuilder builder)
        {
            // MudText is rendered Inline, so centring comes from text-align on this wrapping div.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "width: 100%; text-align: center");
            builder.OpenComponent<MudText>(2);
            builder.AddAttribute(3, "Inline", true);
            builder.AddAttribute(4, "Typo", Typo.h6);
            // Typo.h6 chooses the typography variant, but the inline font-size of 40px overrides
            // its size.
            builder.AddAttribute(5, "Style", "color: #0071c1; font-size: 40px");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Independent Pharmacies & Retail Chain Pharmacies")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderDescription(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "margin-bottom: 10px;");
            builder.OpenComponent<MudText>(2);
            builder.AddAttribute(3, "Inline", true);
            builder.AddAttribute(4, "Style", "color: black;");
            // The description is one hard-coded string, so changing the copy means editing this
            // literal.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, "RenlaLix is a trusted and reliable source for supplying generic pharmaceuticals to meet our customers’ and their patients’ budgets and prescription needs.")));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
