/*
 * Renders a static information page as a MudBlazor layout: a full-width paper holds a container
 * and a centered grid, and five private helpers append the grid's sections in page order from top
 * to bottom. Each helper writes into the same grid builder, so their sequence numbers form one
 * rising range that continues from helper to helper. After the paper comes a loading overlay whose
 * visibility is the IsVisible parameter, kept in step through its VisibleChanged callback. The one
 * button sends the user to the signup route through the injected NavigationManager.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using CaltaBex.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CaltaBex.Pages
{
    /// <summary>
    /// The router builds this component when the URL path matches this template; the template has
    /// no route parameters, so no value reaches the component from the URL.
    /// </summary>
    [Route("/SpecialtyPharmacies")]
    public class SpecialtyIndex : ComponentBase
    {
        /// <summary>
        /// SVG child elements for the button's StartIcon; MudBlazor draws icon strings inside its
        /// own svg wrapper, so this holds only the inner elements and no outer svg tag.
        /// </summary>
        private const string SignupIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"4\" width=\"4\" x=\"10\" y=\"4\"/><rect height=\"4\" width=\"4\" x=\"4\" y=\"16\"/><rect height=\"4\" width=\"4\" x=\"4\" y=\"10\"/><rect height=\"4\" width=\"4\" x=\"4\" y=\"4\"/><polygon points=\"14,12.42 14,10 10,10 10,14 12.42,14\"/><path d=\"M20.88,11.29l-1.17-1.17c-0.16-0.16-0.42-0.16-0.58,0L18.25,11L20,12.75l0.88-0.88C21.04,11.71,21.04,11.45,20.88,11.29z\"/><polygon points=\"11,18.25 11,20 12.75,20 19.42,13.33 17.67,11.58\"/><rect height=\"4\" width=\"4\" x=\"16\" y=\"4\"/></g></g>";

        /// <summary>
        /// Raw HTML for the integrity paragraph, with &lt;br&gt; pairs between statements; it is
        /// added through AddMarkupContent, so the tags become line breaks instead of literal text,
        /// and the browser collapses the surrounding newlines and indentation.
        /// </summary>
        private const string IntegrityText = "\n                            RenlaLix only purchases products directly from FDA approved manufacturers.\n                            <br>\n                            <br>\n                            RenlaLix is DSCSA-compliant and we ship products from our accredited distribution center which received National Association of Boards of Pharmacy® (NABP®) Drug Distributor re-accreditation, formerly known as Verified-Accredited Wholesale Distributors® (VAWD®) in 2020.\n                            <br>\n                            <br>\n                            RenlaLix is an active member of HDA (Healthcare Distribution Alliance), a national association comprised of America’s largest pharmaceutical distributors.\n                            <br>\n                            <br>\n                            RenlaLix is also an active Corporate Member of NASP (National Association of Specialty Pharmacy), the only national association representing all stakeholders in the specialty pharmacy industry.\n                        ";

        /// <summary>
        /// Linked badge markup inserted unescaped among the badge images; because it is plain HTML
        /// rather than a component, its size is set by HTML width and height attributes instead of
        /// MudImage parameters.
        /// </summary>
        private const string DistributorBadge = "<a title='Drug Distributor' href='https://mybadges.us.openbadges.me/api/badgeitem/00000000-0000-0000-0000-000000000000/metadata'><img src='https://openbadges.blob.core.windows.net/bakedbadges-us/00000000-0000-0000-0000-000000000000.png' alt='Drug Distributor' width='100' height='100' border='0'></a>\n                        ";

        /// <summary>
        /// Sequence numbers are constants that let the Blazor diff match frames between renders,
        /// and they rise in source order: 13–44 intro, 45–69 shipping, 70–130 integrity, 131–150
        /// family, 151–168 partners, then 169–180 here. New frames need fresh numbers in that
        /// order, not reused ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Height", "100%");
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Elevation", 0);
            builder.AddAttribute(4, "Style", "margin-bottom: 25px;");
            // The lambda does not run here; MudPaper calls it with its own builder when it renders
            // its content, which is why nested frames are written to the lambda parameter and not
            // to builder.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paper =>
            {
                paper.OpenComponent<MudContainer>(6);
                // MaxWidth.False removes the container's breakpoint cap, so the grid can span the
                // whole paper width.
                paper.AddAttribute(7, "MaxWidth", MaxWidth.False);
                paper.AddAttribute(8, "ChildContent", (RenderFragment)(container =>
                {
                    container.OpenComponent<MudGrid>(9);
                    container.AddAttribute(10, "Justify", Justify.Center);
                    // Zero spacing removes the gutters between items, so the full-width colored
                    // bands touch the edges.
                    container.AddAttribute(11, "Spacing", 0);
                    container.AddAttribute(12, "ChildContent", (RenderFragment)(grid =>
                    {
                        // Each helper adds items to a 12-column grid, and items wrap to a new row
                        // once a row's xs values pass 12, so the call order fixes the vertical
                        // order of the sections.
                        BuildIntroSection(grid);
                        BuildShippingSection(grid);
                        BuildIntegritySection(grid);
                        BuildFamilySection(grid);
                        BuildPartnersSection(grid);
                    }));
                    container.CloseComponent();
                }));
                paper.CloseComponent();
            }));
            builder.CloseComponent();
            // Whitespace between the paper and the overlay, matching template spacing; it has no
            // visible effect.
            builder.AddMarkupContent(169, "\n\n");

            builder.OpenComponent<MudOverlay>(170);
            builder.AddAttribute(171, "DarkBackground", true);
            builder.AddAttribute(172, "AutoClose", true);
            // Visible reads the parameter on every render, so the overlay shows only while
            // IsVisible is true.
            builder.AddAttribute(173, "Visible", IsVisible);
            // With AutoClose on, a click on the overlay raises VisibleChanged(false); the callback
            // stores it, and because the callback targets this component, the component
            // re-renders. For example, true becomes false after one click and the overlay is
            // hidden.
            builder.AddAttribute(174, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsVisible = value; }));
            builder.AddAttribute(175, "ChildContent", (RenderFragment)(overlay =>
            {
                overlay.OpenElement(176, "div");
                // The outer flex div centers the 100px square box that holds the loading wheel.
                overlay.AddAttribute(177, "style", "width: 100%; height: 100%; display: flex; justify-content: center;");
                overlay.OpenElement(178, "div");
                overlay.AddAttribute(179, "style", "width: 100px; height: 100px;");
                overlay.OpenComponent<LoadingWheel>(180);
                overlay.CloseComponent();
                overlay.CloseElement();
                overlay.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Two half-width items (6 + 6 = 12 columns) fill one row: the image on the left, the
        /// heading and the signup button on the right.
        /// </summary>
        private void BuildIntroSection(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(13);
            grid.AddAttribute(14, "xs", 6);
            grid.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudImage>(16);
                item.AddAttribute(17, "Fluid", true);
                item.AddAttribute(18, "Src", "Images/ScatteredPills.jpg");
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(19, "\n            ");

            grid.OpenComponent<MudItem>(20);
            grid.AddAttribute(21, "xs", 6);
            // Auto margin centers the text column within the row, whose height is set by the image
            // beside it.
            grid.AddAttribute(22, "Style", "margin: auto;");
            grid.AddAttribute(23, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(24);
                item.AddAttribute(25, "Color", Color.Primary);
                item.AddAttribute(26, "Typo", Typo.h2);
                item.AddAttribute(27, "Align", Align.Center);
                item.AddAttribute(28, "ChildContent", (RenderFragment)(text =>
                    text.AddMarkupContent(29, "The RenlaLix Team<br>Has Been Serving Pharmacies Across The US<br>For Over 30 Years")));
                item.CloseComponent();
                item.AddMarkupContent(30, "\n                ");

                item.OpenElement(31, "div");
                item.AddAttribute(32, "style", "width: 100%; text-align: center; margin-top: 25px;");
                item.OpenComponent<MudButton>(33);
                item.AddAttribute(34, "StartIcon", SignupIcon);
                item.AddAttribute(35, "IconColor", Color.Secondary);
                item.AddAttribute(36, "Color", Color.Primary);
                item.AddAttribute(37, "ButtonType", ButtonType.Button);
                item.AddAttribute(38, "Variant", Variant.Outlined);
                item.AddAttribute(39, "Class", "flex-column align-self-center ml-auto");
                // The lambda ignores the MouseEventArgs and always navigates to the signup route.
                item.AddAttribute(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPage("/Signup")));
                item.AddAttribute(41, "Style", "color: black; font-size: large;");
                // AddContent escapes the string, so the label is shown as plain text.
                item.AddAttribute(42, "ChildContent", (RenderFragment)(button => button.AddContent(43, "Become A Customer")));
                item.CloseComponent();
                item.CloseElement();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(44, "\n\n            \n            ");
        }

        /// <summary>
        /// A full-width heading band, then a 2 + 8 + 2 = 12 column row in which two empty items
        /// center the map at two-thirds of the width.
        /// </summary>
        private void BuildShippingSection(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(45);
            grid.AddAttribute(46, "xs", 12);
            grid.AddAttribute(47, "Style", "margin-top:40px;");
            grid.AddAttribute(48, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(49);
                item.AddAttribute(50, "Typo", Typo.h2);
                item.AddAttribute(51, "Align", Align.Center);
                // The banner color comes from the theme's primary palette CSS variable, so it
                // follows the active MudBlazor theme.
                item.AddAttribute(52, "Style", "justify-content: center; color: white; padding: 10px; background-color: var(--mud-palette-primary)");
                item.AddAttribute(53, "ChildContent", (RenderFragment)(text => text.AddContent(54, "Delivering Value to Pharmacies Nationwide")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(55, "\n            ");

            // Spacer items have no ChildContent; they only take up their two columns each.
            grid.OpenComponent<MudItem>(56);
            grid.AddAttribute(57, "xs", 2);
            grid.CloseComponent();
            grid.AddMarkupContent(58, "\n            ");

            grid.OpenComponent<MudItem>(59);
            grid.AddAttribute(60, "xs", 8);
            grid.AddAttribute(61, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudImage>(62);
                item.AddAttribute(63, "Fluid", true);
                // ScaleDown keeps the image's aspect ratio and never enlarges it beyond its
                // natural size.
                item.AddAttribute(64, "ObjectFit", ObjectFit.ScaleDown);
                item.AddAttribute(65, "Src", "Images/DynamicShippingMap.gif");
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(66, "\n            ");

            grid.OpenComponent<MudItem>(67);
            grid.AddAttribute(68, "xs", 2);
            grid.CloseComponent();
            grid.AddMarkupContent(69, "\n\n            \n            ");
        }

        /// <summary>
        /// A full-width heading, then a 5 + 7 = 12 column row with the badge column on the left and
        /// the integrity text on the right.
        /// </summary>
        private void BuildIntegritySection(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(70);
            grid.AddAttribute(71, "xs", 12);
            grid.AddAttribute(72, "Style", "margin-top:40px; margin-bottom: 30px;");
            grid.AddAttribute(73, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(74);
                item.AddAttribute(75, "Color", Color.Primary);
                item.AddAttribute(76, "Typo", Typo.h2);
                item.AddAttribute(77, "Align", Align.Center);
                item.AddAttribute(78, "Style", "justify-content: center; color: white; padding: 10px;");
                item.AddAttribute(79, "ChildContent", (RenderFragment)(text => text.AddContent(80, "Our Commitment To Integrity")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(81, "\n            ");

            grid.OpenComponent<MudItem>(82);
            grid.AddAttribute(83, "xs", 5);
            grid.AddAttribute(84, "ChildContent", (RenderFragment)(item =>
            {
                // Inside the nested grid the items are 10 and 8 columns wide; since 10 + 8 = 18 is
                // more than 12, the image item wraps onto its own row below the badges.
                item.OpenComponent<MudGrid>(85);
                item.AddAttribute(86, "Justify", Justify.SpaceAround);
                item.AddAttribute(87, "ChildContent", (RenderFragment)(badges =>
                {
                    badges.OpenComponent<MudItem>(88);
                    badges.AddAttribute(89, "xs", 10);
                    badges.AddAttribute(90, "Style", "margin: auto; text-align: center;");
                    badges.AddAttribute(91, "ChildContent", (RenderFragment)(badge =>
                    {
                        badge.OpenComponent<MudImage>(92);
                        badge.AddAttribute(93, "Style", "margin-bottom: 30px;");
                        badge.AddAttribute(94, "Width", 150);
                        badge.AddAttribute(95, "Src", "Images/HDA.png");
                        badge.CloseComponent();
                        badge.AddMarkupContent(96, "\n                        ");
                        // The badge markup sits between the two images, which set their own bottom
                        // margins to space the vertical stack.
                        badge.AddMarkupContent(97, DistributorBadge);
                        badge.OpenComponent<MudImage>(98);
                        badge.AddAttribute(99, "Style", "margin-bottom: 30px;");
                        badge.AddAttribute(100, "Width", 150);
                        badge.AddAttribute(101, "Src", "Images/NASPv2.jpg");
                        badge.CloseComponent();
                    }));
                    badges.CloseComponent();
                    badges.AddMarkupContent(102, "\n                    ");

                    badges.OpenComponent<MudItem>(103);
                    badges.AddAttribute(104, "xs", 8);
                    badges.AddAttribute(105, "Style", "margin: auto;");
                    badges.AddAttribute(106, "ChildContent", (RenderFragment)(giveBox =>
                    {
                        giveBox.OpenComponent<MudImage>(107);
                        giveBox.AddAttribute(108, "Style", "margin: auto;");
                        giveBox.AddAttribute(109, "Fluid", true);
                        giveBox.AddAttribute(110, "Src", "Images/KSGiveBox.jpg");
                        giveBox.CloseComponent();
                    }));
                    badges.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(111, "\n            ");

            grid.OpenComponent<MudItem>(112);
            grid.AddAttribute(113, "xs", 7);
            grid.AddAttribute(114, "Style", "margin: auto;");
            grid.AddAttribute(115, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudGrid>(116);
                item.AddAttribute(117, "Style", "margin: auto;");
                item.AddAttribute(118, "ChildContent", (RenderFragment)(textGrid =>
                {
                    textGrid.OpenComponent<MudItem>(119);
                    textGrid.AddAttribute(120, "xs", 1);
                    // A 1-column item with zero max-width and 5px padding on the secondary color
                    // shows as a thin vertical bar whose width comes only from its padding, beside
                    // the 11-column text.
                    textGrid.AddAttribute(121, "Style", "background-color: var(--mud-palette-secondary); max-width: 0px; padding: 5px;");
                    textGrid.CloseComponent();
                    textGrid.AddMarkupContent(122, "\n                    ");

                    textGrid.OpenComponent<MudItem>(123);
                    textGrid.AddAttribute(124, "xs", 11);
                    textGrid.AddAttribute(125, "ChildContent", (RenderFragment)(textItem =>
                    {
                        textItem.OpenComponent<MudText>(126);
                        textItem.AddAttribute(127, "Typo", Typo.h6);
                        // Markup content keeps the <br> line breaks in the integrity text.
                        textItem.AddAttribute(128, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(129, IntegrityText)));
                        textItem.CloseComponent();
                    }));
                    textGrid.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(130, "\n\n            \n            ");
        }

        /// <summary>
        /// A heading followed by a full-width, centered fluid image.
        /// </summary>
        private void BuildFamilySection(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(131);
            grid.AddAttribute(132, "xs", 12);
            grid.AddAttribute(133, "Style", "margin-top: 30px; padding: 30px;");
            grid.AddAttribute(134, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(135);
                item.AddAttribute(136, "Color", Color.Primary);
                item.AddAttribute(137, "Typo", Typo.h2);
                item.AddAttribute(138, "Align", Align.Center);
                item.AddAttribute(139, "Style", "justify-content: center; padding: 10px;");
                item.AddAttribute(140, "ChildContent", (RenderFragment)(text => text.AddContent(141, "Join The RenlaLix Family")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(142, "\n            ");

            grid.OpenComponent<MudItem>(143);
            grid.AddAttribute(144, "xs", 12);
            grid.AddAttribute(145, "Style", "text-align:center;");
            grid.AddAttribute(146, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudImage>(147);
                item.AddAttribute(148, "Fluid", true);
                item.AddAttribute(149, "Src", "Images/KSFamily.png");
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(150, "\n\n            \n            ");
        }

        /// <summary>
        /// Two full-width items share the tertiary background; only the first has a top margin, so
        /// together they appear as one band.
        /// </summary>
        private void BuildPartnersSection(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(151);
            grid.AddAttribute(152, "xs", 12);
            grid.AddAttribute(153, "Style", "background-color: var(--mud-palette-tertiary); margin-top: 50px; padding: 30px;");
            grid.AddAttribute(154, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudText>(155);
                item.AddAttribute(156, "Color", Color.Primary);
                item.AddAttribute(157, "Typo", Typo.h2);
                item.AddAttribute(158, "Align", Align.Center);
                item.AddAttribute(159, "Style", "justify-content: center; padding: 10px;");
                item.AddAttribute(160, "ChildContent", (RenderFragment)(text => text.AddContent(161, "Manufacturers We're Partnered With")));
                item.CloseComponent();
            }));
            grid.CloseComponent();
            grid.AddMarkupContent(162, "\n            ");

            grid.OpenComponent<MudItem>(163);
            grid.AddAttribute(164, "xs", 12);
            grid.AddAttribute(165, "Style", "background-color: var(--mud-palette-tertiary); padding-bottom: 30px;");
            grid.AddAttribute(166, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<ScrollingImagesSection>(167);
                // The same list instance from the field is handed to the scrolling section on
                // every render.
                item.AddAttribute(168, "FilePaths", manufacturerFilePaths);
                item.CloseComponent();
            }));
            grid.CloseComponent();
        }

        /// <summary>
        /// Injected by the framework before the first render; it cannot be supplied by a parent
        /// component.
        /// </summary>
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// A parent sets this value on each render that passes it, which replaces any value the
        /// overlay callback stored in the meantime.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; }

        /// <summary>
        /// A null name becomes an empty string before NavigateTo; in this component it is called
        /// only with the signup route.
        /// </summary>
        private void NavigateToPage(string? pageName)
        {
            NavigationManager.NavigateTo(pageName ?? "");
        }
        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        /// <summary>
        /// Twelve relative image paths, listed in the order handed to the scrolling section;
        /// readonly prevents reassigning the field but not changes to the list itself.
        /// </summary>
        readonly List<string> manufacturerFilePaths = new List<string>
            {
                "Images/Partners/Accord.PNG",
                "Images/Partners/Alembic.png",
                "Images/Partners/DrReddys.png",
                "Images/Partners/Lannett.png",
                "Images/Partners/Mylan.jpg",
                "Images/Partners/Patriot.png",
                "Images/Partners/Perrigo.png",
                "Images/Partners/Teva.png",
                "Images/Partners/Torrent.svg",
                "Images/Partners/Rising.png",
                "Images/Partners/Leading.svg",
                "Images/Partners/Unichem.jpg"
            };
    }
}
