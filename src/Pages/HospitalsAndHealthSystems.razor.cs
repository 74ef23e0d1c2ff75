/*
 * Renders the hospitals and health systems page. After the title comes a flat, full-size MudPaper
 * with a large-width container, whose grid shows a centered heading row and then an image beside a
 * description. A style block after the paper gives the support e-mail link its color. All content
 * is static, so repeat renders produce identical frames.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages
{
    [Route("/HospitalsAndHealthSystems")]
    public class HospitalsAndHealthSystems : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // Unlike the contact page, this title is added with AddMarkupContent, so the & goes
            // into the title as raw markup rather than encoded text.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(2, "Hospitals & Health Systems")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");

            builder.OpenComponent<MudPaper>(4);
            builder.AddAttribute(5, "Height", "100%");
            builder.AddAttribute(6, "Width", "100%");
            builder.AddAttribute(7, "Outlined", false);
            builder.AddAttribute(8, "Elevation", 0);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudContainer>(10);
                paper.AddAttribute(11, "MaxWidth", MaxWidth.Large);
                paper.AddAttribute(12, "Style", "margin-bottom: 15px;");
                paper.AddAttribute(13, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudGrid>(14);
                    container.AddAttribute(15, "Style", "margin-bottom: 25px;");
                    container.AddAttribute(16, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Heading
                        grid.OpenComponent<MudItem>(17);
                        grid.AddAttribute(18, "xs", 12);
                        grid.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenElement(20, "div");
                            item.AddAttribute(21, "style", "width: 100%; text-align: center");
                            item.OpenComponent<MudText>(22);
                            item.AddAttribute(23, "Inline", true);
                            item.AddAttribute(24, "Typo", Typo.h6);
                            // The heading color is a fixed hex value in Style rather than a theme
                            // Color, so it does not follow theme changes; the 40px size overrides
                            // the h6 size.
                            item.AddAttribute(25, "Style", "color: #0071c1; font-size: 40px");
                            item.AddAttribute(26, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(27, "\n                        Hospitals & Health Systems\n                    ")));
                            item.CloseComponent();
                            item.CloseElement();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(28, "\n            \n            ");

                        // Picture
                        grid.OpenComponent<MudItem>(29);
                        // Two items at xs 6 split the 12-column row in half at every width, which
                        // puts the image beside the description.
                        grid.AddAttribute(30, "xs", 6);
                        grid.AddAttribute(31, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudImage>(32);
                            // Fluid scales the image to the width of its column, and height 100%
                            // asks it to fill the grid item vertically.
                            item.AddAttribute(33, "Style", "height: 100%");
                            item.AddAttribute(34, "Fluid", true);
                            item.AddAttribute(35, "Src", "Images/HospitalHall.jpg");
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(36, "\n            ");

                        // Description
                        grid.OpenComponent<MudItem>(37);
                        grid.AddAttribute(38, "xs", 6);
                        grid.AddAttribute(39, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenElement(40, "div");
                            // The bottom margin separates the two paragraphs, because each MudText
                            // is Inline and adds no block spacing of its own.
                            item.AddAttribute(41, "style", "margin-bottom: 10px;");
                            item.OpenComponent<MudText>(42);
                            item.AddAttribute(43, "Inline", true);
                            item.AddAttribute(44, "Style", "color: black;");
                            item.AddAttribute(45, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(46, "\n                        RenlaLix is devoted to meeting the needs of its hospitals and health systems. With a stock of thousands of generic medications,\n                        we are educated on industry procedures and constantly monitor trends in products to secure best pricing for our hospitals and health systems.\n                    ")));
                            item.CloseComponent();
                            item.CloseElement();
                            item.AddMarkupContent(47, "\n                ");
                            item.OpenElement(48, "div");
                            item.OpenComponent<MudText>(49);
                            item.AddAttribute(50, "Inline", true);
                            item.AddAttribute(51, "Style", "color: black;");
                            item.AddAttribute(52, "ChildContent", (RenderFragment)(text =>
                            {
                                text.AddMarkupContent(53, "\n                        For more information, reach out to ");
                                // The anchor is raw markup rather than a NavLink, so only the
                                // colorCorrection class defined at the end of the page sets its
                                // color, which matches the heading's #0071c1.
                                text.AddMarkupContent(54, "<a class=\"colorCorrection\" href=\"mailto:support@store.example?subject=Inquiry\">support@store.example</a>.\n                    ");
                            }));
                            item.CloseComponent();
                            item.CloseElement();
                        }));
                        grid.CloseComponent();
                    }));
                    container.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
            // The style block follows the paper so that it is rendered and removed along with this
            // page.
            builder.AddMarkupContent(55, "\n\n");
            // While the page is shown, this rule applies to every element with the colorCorrection
            // class; !important lets the blue win over other stylesheet rules that color the link.
            builder.AddMarkupContent(56, "<style>\n    .colorCorrection{\n    color: #0071c1 !important;\n    }\n</style>");
        }
    }
}
