/*
 * Draws the About Us page by writing the render tree directly instead of Razor markup.
 * BuildRenderTree sets the browser title and head meta tags, then places a flat, borderless
 * MudPaper holding a large MudContainer with two MudGrid sections. Each section is a full-width
 * centered heading, then a half-width image beside half-width content: introduction paragraphs
 * with a badge image, or a read-only list built from ComplianceStatements. The shared helpers wrap
 * their output in regions, so each call costs its caller only one sequence number.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages
{
    [Route("/AboutUs")]
    public class AboutUs : ComponentBase
    {
        /// <summary>
        /// Inline SVG markup, not a file path; every compliance list item gets it as its Icon, so
        /// all bullets are identical and need no image request.
        /// </summary>
        private const string BulletIcon =
            "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M12,2C6.47,2,2,6.47,2,12s4.47,10,10,10s10-4.47,10-10S17.53,2,12,2z\"/></g></g>";

        /// <summary>
        /// Each entry is rendered as one list item, in array order, so editing this array is enough
        /// to add, drop or reorder a statement.
        /// </summary>
        private static readonly string[] ComplianceStatements =
        {
            "We apply the highest level of security standards to our products and our processes to protect our customers and the public.",
            "We partner with only verified accredited wholesale distributors and independent pharmacies to ensure the quality of our products",
            "Our account managers work directly with customers to understand their specific needs.",
            "RenlaLix has a consistent product catalog and delivers both value and steadiness to our customers and their patients with a product line designed to save money and routinely supply the same products through the same wholesale distribution facilities."
        };

        /// <summary>
        /// Sequence numbers are literal constants that Blazor uses to match frames between renders,
        /// so they must stay fixed and unique within one builder. Each RenderFragment lambda writes
        /// to its own builder, which is why nested content restarts numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "About Us")));
            builder.CloseComponent();

            builder.OpenComponent<HeadContent>(2);
            // AddMarkupContent inserts the string as raw markup rather than escaped text, so these
            // tags become real meta elements inside the document head.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(head => head.AddMarkupContent(0,
                "<meta Name=\"keywords\" Content=\"About, RenlaLix, Who We Are\">\n" +
                "<meta Property=\"og:title\" Content=\"About Us\">\n" +
                "<meta Name=\"twitter:title\" Content=\"About Us\">")));
            builder.CloseComponent();

            builder.OpenComponent<MudPaper>(4);
            builder.AddAttribute(5, "Height", "100%");
            builder.AddAttribute(6, "Width", "100%");
            builder.AddAttribute(7, "Outlined", false);
            builder.AddAttribute(8, "Elevation", 0);
            // The method group becomes the paper's child content; RenderContainer runs only when
            // MudPaper renders it, not during this call.
            builder.AddAttribute(9, "ChildContent", (RenderFragment)RenderContainer);
            builder.CloseComponent();
        }

        private void RenderContainer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddAttribute(1, "MaxWidth", MaxWidth.Large);
            builder.AddAttribute(2, "Style", "margin-bottom: 15px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                // Two separate grids keep the sections apart, and only the first gets the bottom
                // margin that spaces it from the compliance section.
                content.OpenComponent<MudGrid>(0);
                content.AddAttribute(1, "Style", "margin-bottom: 25px;");
                content.AddAttribute(2, "ChildContent", (RenderFragment)RenderIntroduction);
                content.CloseComponent();

                content.OpenComponent<MudGrid>(3);
                content.AddAttribute(4, "ChildContent", (RenderFragment)RenderCompliance);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a 12-column row: the title item takes xs 12 and fills the first line, and the
        /// image and text items take xs 6 each, sharing the next line half and half.
        /// </summary>
        private static void RenderIntroduction(RenderTreeBuilder builder)
        {
            // The helpers open a region at 0 and 1, so their inner frames are numbered separately
            // and this method can continue at 2 without clashing.
            RenderTitleItem(builder, 0, "About Us");
            RenderImageItem(builder, 1, "Images/ThreeLocations.jpg");

            builder.OpenComponent<MudItem>(2);
            builder.AddAttribute(3, "xs", 6);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "style", "margin-bottom: 10px;");
                RenderParagraph(item, 2,
                    "RenlaLix is a wholesale supplier of generic prescription medications to thousands of owners of independent pharmacies, " +
                    "long-term care organizations and specialty pharmacies across the USA. " +
                    "Headquartered in Cincinnati, OH, and with offices in New York and Florida, RenlaLix provides personalized, " +
                    "one-on-one service to help its customers support the healthcare needs of people in their communities.");
                item.CloseElement();

                item.OpenElement(3, "div");
                RenderParagraph(item, 4,
                    "A privately-held business, RenlaLix offers access to thousands of generic prescription medications and we only purchase from trusted industry manufacturers. " +
                    "RenlaLix is DSCSA-compliant and we ship products from our NABP-accredited distribution center. " +
                    "We are members of both the Healthcare Distribution Alliance (HDA) and the National Association of Specialty Pharmacy (NASP).");
                item.CloseElement();

                item.OpenElement(5, "div");
                item.OpenComponent<MudImage>(6);
                item.AddAttribute(7, "Style", "height: 50px;");
                item.AddAttribute(8, "Fluid", true);
                item.AddAttribute(9, "Src", "Images/NABPAccredited.png");
                item.CloseComponent();
                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses the same layout as RenderIntroduction, with the text half replaced by a list of
        /// ComplianceStatements.
        /// </summary>
        private static void RenderCompliance(RenderTreeBuilder builder)
        {
            RenderTitleItem(builder, 0, "Confidence with Compliance & Security");
            RenderImageItem(builder, 1, "Images/RenlalixWarehouseForklift.jpg");

            builder.OpenComponent<MudItem>(2);
            builder.AddAttribute(3, "xs", 6);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudList<string>>(0);
                item.AddAttribute(0, "ReadOnly", true);
                item.AddAttribute(0, "Padding", true);
                item.AddAttribute(1, "ChildContent", (RenderFragment)(list =>
                {
                    // Every iteration reuses sequences 0 to 3, which Blazor allows inside a loop;
                    // with no key set, items are matched to earlier renders by position.
                    foreach (var statement in ComplianceStatements)
                    {
                        list.OpenComponent<MudListItem<string>>(0);
                        list.AddAttribute(1, "Text", statement);
                        list.AddAttribute(2, "Icon", BulletIcon);
                        list.AddAttribute(3, "IconSize", Size.Small);
                        list.CloseComponent();
                    }
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a full-width centered heading. Opening a region at the caller's sequence gives the
        /// inner frames their own numbering from 0, so callers can place it anywhere with one
        /// number.
        /// </summary>
        private static void RenderTitleItem(RenderTreeBuilder builder, int sequence, string title)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(0, "div");
                item.AddAttribute(1, "style", "width: 100%; text-align: center");
                item.OpenComponent<MudText>(2);
                item.AddAttribute(3, "Inline", true);
                item.AddAttribute(4, "Typo", Typo.h6);
                item.AddAttribute(5, "Style", "color: #0071c1; font-size: 40px");
                item.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, title)));
                item.CloseComponent();
                item.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Source goes straight to MudImage as Src; a relative path like Images/ThreeLocations.jpg
        /// resolves against the app's base address.
        /// </summary>
        private static void RenderImageItem(RenderTreeBuilder builder, int sequence, string source)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 6);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudImage>(0);
                item.AddAttribute(1, "Style", "height: 100%");
                item.AddAttribute(2, "Fluid", true);
                item.AddAttribute(3, "Src", source);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders one block of black inline text; the string goes through AddContent, so it is
        /// shown as text and any markup in it is escaped.
        /// </summary>
        private static void RenderParagraph(RenderTreeBuilder builder, int sequence, string paragraph)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Inline", true);
            builder.AddAttribute(2, "Style", "color: black;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, paragraph)));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
