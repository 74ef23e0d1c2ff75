/*
 * Renders a static information page at /PrivateLabel: a browser title, then a full-size flat paper
 * surface holding a container whose grid shows a centered heading row, then an image beside two
 * text paragraphs, the second ending in a contact link. All content is built by hand in the single
 * render method through nested ChildContent fragments, with no parameters, state or event
 * handlers, so each render produces the same tree. A trailing style block defines the link color
 * class used in the contact paragraph.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages
{
    [Route("/PrivateLabel")]
    public class PrivateLabel : ComponentBase
    {
        /// <summary>
        /// Every builder call carries a sequence number that Blazor uses to diff successive
        /// renders; each number must stay fixed for its source position and rise in source order,
        /// and each Open call needs its matching Close, or the tree structure and the diff break.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // PageTitle sets the document title; AddContent encodes its text as plain text rather
            // than parsing it as markup.
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(2, "Private Label");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n");
            // Height and Width of 100% with no outline and zero elevation make the paper a flat
            // full-area backdrop rather than a raised card.
            __builder.OpenComponent<MudPaper>(4);
            __builder.AddAttribute(5, "Height", "100%");
            __builder.AddAttribute(6, "Width", "100%");
            __builder.AddAttribute(7, "Outlined", false);
            __builder.AddAttribute(8, "Elevation", 0);
            __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MudContainer>(10);
                __builder2.AddAttribute(11, "MaxWidth", MaxWidth.Large);
                __builder2.AddAttribute(12, "Style", "margin-bottom: 15px;");
                __builder2.AddAttribute(13, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    // MudGrid places items on a 12-column scale: the heading item spans all 12,
                    // then the image takes 5 and the text 6, so that row fills 11 of 12 columns
                    // and leaves one empty.
                    __builder3.OpenComponent<MudGrid>(14);
                    __builder3.AddAttribute(15, "Style", "margin-bottom: 25px;");
                    __builder3.AddAttribute(16, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudItem>(17);
                        __builder4.AddAttribute(18, "xs", 12);
                        __builder4.AddAttribute(19, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // The block div with centered text is what centers the heading,
                            // because the MudText inside it is inline.
                            __builder5.OpenElement(20, "div");
                            __builder5.AddAttribute(21, "style", "width: 100%; text-align: center");
                            __builder5.OpenComponent<MudText>(22);
                            __builder5.AddAttribute(23, "Inline", true);
                            __builder5.AddAttribute(24, "Typo", Typo.h6);
                            __builder5.AddAttribute(25, "Style", "color: #0071c1; font-size: 40px");
                            __builder5.AddAttribute(26, "ChildContent", (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(27, "\n                        Private Label\n                    ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(28, "\n            \n            ");
                        __builder4.OpenComponent<MudItem>(29);
                        __builder4.AddAttribute(30, "xs", 5);
                        __builder4.AddAttribute(31, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudImage>(32);
                            __builder5.AddAttribute(33, "Style", "height: 90%;");
                            __builder5.AddAttribute(34, "Fluid", true);
                            // The relative path resolves against the app's base URI; Fluid lets
                            // the image scale to the width of its 5-column item.
                            __builder5.AddAttribute(35, "Src", "Images/IxneVo.png");
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(36, "\n            ");
                        __builder4.OpenComponent<MudItem>(37);
                        __builder4.AddAttribute(38, "xs", 6);
                        __builder4.AddAttribute(39, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // Each paragraph gets its own div with a bottom margin, so the inline
                            // MudText elements stack with spacing instead of running together.
                            __builder5.OpenElement(40, "div");
                            __builder5.AddAttribute(41, "style", "margin-bottom: 10px;");
                            __builder5.OpenComponent<MudText>(42);
                            __builder5.AddAttribute(43, "Inline", true);
                            __builder5.AddAttribute(44, "Style", "color: black;");
                            __builder5.AddAttribute(45, "ChildContent", (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(46, "\n                        Northwind Labs offers customers, including government and institutional entities as well as independent pharmacies, the opportunity to provide customers with OTC and prescription products in private label offerings, including unit of use and unit dose packaging.\n                    ");
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(47, "\n                ");
                            __builder5.OpenElement(48, "div");
                            __builder5.AddAttribute(49, "style", "margin-bottom: 10px;");
                            __builder5.OpenComponent<MudText>(50);
                            __builder5.AddAttribute(51, "Inline", true);
                            __builder5.AddAttribute(52, "Style", "color: black;");
                            __builder5.AddAttribute(53, "ChildContent", (RenderFragment)((__builder6) =>
                            {
                                __builder6.AddMarkupContent(54, "\n                        For private label product inquiries, please contact Jane Doe, President, Northwind Labs at: ");
                                // Added as raw markup, so the anchor HTML is emitted unescaped; it
                                // opens a mail client with a preset subject and uses the
                                // colorCorrection class from the style block below.
                                __builder6.AddMarkupContent(55, "<a class=\"colorCorrection\" href=\"mailto:jdoe@vendor.example?subject=Inquiry\">JDoe@vendor.example</a>");
                            }
                            ));
                            __builder5.CloseComponent();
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
            __builder.CloseComponent();
            __builder.AddMarkupContent(56, "\n\n");
            // The style block is emitted into the page itself; !important lets this link color win
            // over other rules that set the link's color.
            __builder.AddMarkupContent(57, "<style>\n    .colorCorrection{\n    color: #0071c1 !important;\n    }\n</style>");
        }
    }
}
