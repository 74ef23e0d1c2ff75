/*
 * Renders the contact page as a hand-built render tree. It starts with a page title, then a flat,
 * full-size MudPaper that holds a large-width container and a MudGrid. The grid shows a full-width
 * introduction, then a row of three equal columns for e-mail, phone and address, then a full-width
 * closing note. All content is static, so every render produces the same frames and the diff finds
 * nothing to update after the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages
{
    /// <summary>
    /// This route attribute is what lets the router match /ContactUs to this component; without it
    /// the class could only be used as a child component.
    /// </summary>
    [Route("/ContactUs")]
    public class ContactUs : ComponentBase
    {
        /// <summary>
        /// Raw SVG child elements for MudIcon's Icon parameter, which places them inside its own
        /// svg element; the string is inserted as markup, so it must stay well-formed SVG without
        /// an outer svg tag.
        /// </summary>
        private const string EmailIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>";
        private const string PhoneIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6.62 10.79c1.44 2.83 3.76 5.14 6.59 6.59l2.2-2.2c.27-.27.67-.36 1.02-.24 1.12.37 2.33.57 3.57.57.55 0 1 .45 1 1V20c0 .55-.45 1-1 1-9.39 0-17-7.61-17-17 0-.55.45-1 1-1h3.5c.55 0 1 .45 1 1 0 1.25.2 2.45.57 3.57.11.35.03.74-.25 1.02l-2.2 2.2z\"/>";
        /// <summary>
        /// Shared by both icons so they render the same size; 17.6rem is 281.6px when the root font
        /// size is 16px, and the palette variable makes the icons follow the theme's primary color.
        /// </summary>
        private const string IconStyle = "font-size: 17.6rem; color: var(--mud-palette-primary)";

        /// <summary>
        /// Every frame needs a literal sequence number that rises in source order so the diff can
        /// match frames between renders. The nested RenderFragment lambdas get their own builders
        /// but keep counting upward, so each number here is unique. Each Open call must be matched
        /// by a Close on the same builder before its lambda returns, or the frames nest wrongly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageTitle feeds the browser tab title; AddContent writes the text HTML-encoded.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Contact Us")));
            builder.CloseComponent();
            // Whitespace-only markup between siblings becomes a text node with no visible effect,
            // but it still uses its own sequence number.
            builder.AddMarkupContent(3, "\n\n");

            // Elevation 0 and Outlined false make the paper flat and borderless, so it acts only
            // as a full-size background for the content.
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
                    // MudGrid uses 12 columns. An item with xs 12 takes a whole row, and three
                    // items with xs 4 fill one row (4 + 4 + 4 = 12). Because only xs is set, the
                    // same split holds at every screen width.
                    container.OpenComponent<MudGrid>(14);
                    container.AddAttribute(15, "Style", "margin-bottom: 25px;");
                    container.AddAttribute(16, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Introduction
                        grid.OpenComponent<MudItem>(17);
                        grid.AddAttribute(18, "xs", 12);
                        grid.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                        {
                            // Each sentence gets its own full-width centered div; the MudText
                            // inside is Inline, so the div supplies both the line break and the
                            // centering.
                            item.OpenElement(20, "div");
                            item.AddAttribute(21, "style", "width: 100%; text-align: center");
                            item.OpenComponent<MudText>(22);
                            item.AddAttribute(23, "Inline", true);
                            // Typo.h6 picks the heading tag and theme style, but the 40px
                            // font-size in Style overrides the h6 size while Color.Secondary still
                            // comes from the theme.
                            item.AddAttribute(24, "Typo", Typo.h6);
                            item.AddAttribute(25, "Color", Color.Secondary);
                            item.AddAttribute(26, "Style", " font-size: 40px");
                            item.AddAttribute(27, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(28, "\n                        Have a question? Send as an e-mail or give us a call.\n                    ")));
                            item.CloseComponent();
                            item.CloseElement();
                            item.AddMarkupContent(29, "\n                ");
                            item.OpenElement(30, "div");
                            item.AddAttribute(31, "style", "width: 100%; text-align: center");
                            item.OpenComponent<MudText>(32);
                            item.AddAttribute(33, "Inline", true);
                            item.AddAttribute(34, "Typo", Typo.h6);
                            item.AddAttribute(35, "Color", Color.Secondary);
                            item.AddAttribute(36, "Style", " font-size: 40px");
                            item.AddAttribute(37, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(38, "\n                        You also have access to order online 24/7.\n                    ")));
                            item.CloseComponent();
                            item.CloseElement();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(39, "\n            \n            ");

                        // E-mail
                        grid.OpenComponent<MudItem>(40);
                        grid.AddAttribute(41, "xs", 4);
                        grid.AddAttribute(42, "Style", "text-align: center");
                        grid.AddAttribute(43, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudIcon>(44);
                            item.AddAttribute(45, "Icon", EmailIcon);
                            item.AddAttribute(46, "Style", IconStyle);
                            item.CloseComponent();
                            item.AddMarkupContent(47, "\n                ");
                            // NavLink renders an anchor and forwards unmatched attributes such as
                            // class and href to it; it would add an active class only when href
                            // matches the current URL.
                            item.OpenComponent<NavLink>(48);
                            item.AddAttribute(49, "class", "navbar-brand ml-6 flex-column align-self-center mt-auto mb-auto");
                            item.AddAttribute(50, "href", "mailto:marketing@store.example?subject=Inquiry");
                            item.AddAttribute(51, "ChildContent", (RenderFragment)(link =>
                                link.AddMarkupContent(52, "\n                    marketing@store.example\n                ")));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(53, "\n            ");

                        // Phone
                        grid.OpenComponent<MudItem>(54);
                        grid.AddAttribute(55, "xs", 4);
                        grid.AddAttribute(56, "Style", "text-align: center;");
                        grid.AddAttribute(57, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<MudIcon>(58);
                            item.AddAttribute(59, "Icon", PhoneIcon);
                            item.AddAttribute(60, "Style", IconStyle);
                            item.CloseComponent();
                            item.AddMarkupContent(61, "\n                ");
                            // Unlike the e-mail and address columns, the phone number is plain
                            // MudText rather than a link, so it cannot be clicked.
                            item.OpenComponent<MudText>(62);
                            item.AddAttribute(63, "class", "navbar-brand flex-column align-self-center mt-auto mb-auto");
                            item.AddAttribute(64, "Style", "font-size: 1.25rem; margin-left: 0;");
                            item.AddAttribute(65, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(66, "\n                    1(800) 555-0100\n                ")));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(67, "\n            ");

                        // Address
                        grid.OpenComponent<MudItem>(68);
                        grid.AddAttribute(69, "xs", 4);
                        grid.AddAttribute(70, "Style", "text-align: center");
                        grid.AddAttribute(71, "ChildContent", (RenderFragment)(item =>
                        {
                            // The address column uses an image instead of a MudIcon, so IconStyle
                            // does not apply; Fluid scales the image to the column width.
                            item.OpenComponent<MudImage>(72);
                            item.AddAttribute(73, "Fluid", true);
                            item.AddAttribute(74, "Src", "Images/GlobeIcon.png");
                            item.CloseComponent();
                            item.AddMarkupContent(75, "\n                ");
                            item.OpenComponent<NavLink>(76);
                            item.AddAttribute(77, "class", "navbar-brand ml-6 flex-column align-self-center mt-auto mb-auto");
                            item.AddAttribute(78, "href", "https://maps.example/store-location");
                            // target _blank opens the map link in a new tab and leaves this page
                            // in place; the mail link has no target.
                            item.AddAttribute(79, "target", "_blank");
                            item.AddAttribute(80, "ChildContent", (RenderFragment)(link =>
                                link.AddMarkupContent(81, "\n                    100 Example Ave. \n                    Springfield, OH 00000\n                ")));
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(82, "\n            \n            ");

                        // Closing note
                        grid.OpenComponent<MudItem>(83);
                        // The closing note spans the full row below the three columns again, in
                        // 30px text where the introduction uses 40px.
                        grid.AddAttribute(84, "xs", 12);
                        grid.AddAttribute(85, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenElement(86, "div");
                            item.AddAttribute(87, "style", "width: 100%; text-align: center");
                            item.OpenComponent<MudText>(88);
                            item.AddAttribute(89, "Inline", true);
                            item.AddAttribute(90, "Typo", Typo.h6);
                            item.AddAttribute(91, "Color", Color.Secondary);
                            item.AddAttribute(92, "Style", "font-size: 30px");
                            item.AddAttribute(93, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(94, "\n                        Need more information about a product?\n                    ")));
                            item.CloseComponent();
                            item.CloseElement();
                            item.AddMarkupContent(95, "\n                ");
                            item.OpenElement(96, "div");
                            item.AddAttribute(97, "style", "width: 100%; text-align: center");
                            item.OpenComponent<MudText>(98);
                            item.AddAttribute(99, "Inline", true);
                            item.AddAttribute(100, "Typo", Typo.h6);
                            item.AddAttribute(101, "Color", Color.Secondary);
                            item.AddAttribute(102, "Style", "font-size: 30px");
                            item.AddAttribute(103, "ChildContent", (RenderFragment)(text =>
                                text.AddMarkupContent(104, "\n                        Please choose one of the options above.\n                    ")));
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
        }
    }
}
