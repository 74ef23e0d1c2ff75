/*
 * Builds a landing page entirely in C#: a MudBlazor paper holds a single centered grid, and that
 * grid is filled with a series of items that form the page's sections. A loading overlay is
 * rendered next to the paper and is shown or hidden through the IsVisible parameter. The section
 * builders are passed around as RenderFragment delegates and funnel into three shared helpers,
 * AddItem, AddHeading and AddImage. Each helper wraps its output in a region, so every caller
 * numbers its own children from zero without clashing with the sequence numbers of the caller. The
 * tile buttons and the signup button route through NavigateToPage, which uses the injected
 * NavigationManager.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using CaltaBex.Shared;

namespace CaltaBex.Pages
{
    public class RenlaLixIndex : ComponentBase
    {
        /// <summary>
        /// SVG path markup, not a file name; it is handed to MudButton's StartIcon for the signup
        /// button in BuildIntroduction.
        /// </summary>
        private const string SignupIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><rect height=\"4\" width=\"4\" x=\"10\" y=\"4\"/><rect height=\"4\" width=\"4\" x=\"4\" y=\"16\"/><rect height=\"4\" width=\"4\" x=\"4\" y=\"10\"/><rect height=\"4\" width=\"4\" x=\"4\" y=\"4\"/><polygon points=\"14,12.42 14,10 10,10 10,14 12.42,14\"/><path d=\"M20.88,11.29l-1.17-1.17c-0.16-0.16-0.42-0.16-0.58,0L18.25,11L20,12.75l0.88-0.88C21.04,11.71,21.04,11.45,20.88,11.29z\"/><polygon points=\"11,18.25 11,20 12.75,20 19.42,13.33 17.67,11.58\"/><rect height=\"4\" width=\"4\" x=\"16\" y=\"4\"/></g></g>";

        /// <summary>
        /// Inserted with AddMarkupContent, so the br tags render as line breaks instead of literal
        /// text, and the surrounding newlines and indentation collapse to whitespace in HTML.
        /// </summary>
        private const string IntegrityStatementMarkup = "\n                            RenlaLix only purchases products directly from FDA approved manufacturers.\n                            <br>\n                            <br>\n                            RenlaLix is DSCSA-compliant and we ship products from our accredited distribution center which received National Association of Boards of Pharmacy® (NABP®) Drug Distributor re-accreditation, formerly known as Verified-Accredited Wholesale Distributors® (VAWD®) in 2020.\n                            <br>\n                            <br>\n                            RenlaLix is an active member of HDA (Healthcare Distribution Alliance), a national association comprised of America’s largest pharmaceutical distributors.\n                            <br>\n                            <br>\n                            RenlaLix is also an active Corporate Member of NASP (National Association of Specialty Pharmacy), the only national association representing all stakeholders in the specialty pharmacy industry.\n                        ";

        [Inject]
        private NavigationManager NavigationManager { get; set; }
        /// <summary>
        /// Drives the overlay's Visible attribute; the overlay's VisibleChanged callback writes
        /// back into this property, so closing the overlay flips it to false until the parent
        /// supplies a new value.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; } = false;

        /// <summary>
        /// A null page name becomes an empty relative URI, which NavigationManager resolves against
        /// the app's base URI.
        /// </summary>
        private void NavigateToPage(string pageName)
        {
            NavigationManager.NavigateTo(pageName ?? "");
        }

        [Inject]
        IJSRuntime JsRuntime { get; set; }

        /// <summary>
        /// Passed as the same list instance to ScrollingImagesSection on every render; the entries
        /// are relative image paths under Images/Partners.
        /// </summary>
        readonly List<string> manufacturerFilePaths = new()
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

        /// <summary>
        /// Emits two top-level siblings in a fixed order, the paper with the page body and then the
        /// overlay, using ascending sequence numbers 0 to 11 across both.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudPaper>(0);
            builder.AddAttribute(1, "Height", "100%");
            builder.AddAttribute(2, "Width", "100%");
            builder.AddAttribute(3, "Elevation", 0);
            builder.AddAttribute(4, "Style", "margin-bottom: 25px;");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(paperContent =>
            {
                paperContent.OpenComponent<MudContainer>(0);
                paperContent.AddAttribute(1, "MaxWidth", MaxWidth.False);
                paperContent.AddAttribute(2, "ChildContent", (RenderFragment)(containerContent =>
                {
                    containerContent.OpenComponent<MudGrid>(0);
                    containerContent.AddAttribute(1, "Justify", Justify.Center);
                    containerContent.AddAttribute(2, "Spacing", 0);
                    // The method group is cast to RenderFragment so BuildPageSections runs as the
                    // grid's child content each time the grid renders.
                    containerContent.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageSections);
                    containerContent.CloseComponent();
                }));
                paperContent.CloseComponent();
            }));
            builder.CloseComponent();

            // Sequence numbers continue from the paper's attributes (6 onward) because the overlay
            // sits at the same level of the tree.
            builder.OpenComponent<MudOverlay>(6);
            builder.AddAttribute(7, "DarkBackground", true);
            builder.AddAttribute(8, "AutoClose", true);
            builder.AddAttribute(9, "Visible", IsVisible);
            // Two-way binding: when the overlay reports a change, for example an auto-close click,
            // the new value is stored in IsVisible.
            builder.AddAttribute(10, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(overlayContent =>
            {
                overlayContent.OpenElement(0, "div");
                overlayContent.AddAttribute(1, "style", "width: 100%; height: 100%; display: flex; justify-content: center;");
                overlayContent.OpenElement(2, "div");
                overlayContent.AddAttribute(3, "style", "width: 100px; height: 100px;");
                overlayContent.OpenComponent<LoadingWheel>(4);
                overlayContent.CloseComponent();
                overlayContent.CloseElement();
                overlayContent.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Every section becomes one or more MudItem cells in the single outer grid, with widths in
        /// 12-column units. Each row adds up to 12: 6+6 for the introduction, 2+8+2 for the map and
        /// 5+7 for integrity. Sequence numbers 0 to 20 are used once each, so diffing can match
        /// every item across renders.
        /// </summary>
        private void BuildPageSections(RenderTreeBuilder builder)
        {
            // Introduction
            AddItem(builder, 0, 6, null, null, image => AddImage(image, 0, "Images/ScatteredPills.jpg", fluid: true));
            AddItem(builder, 1, 6, "margin: auto;", null, BuildIntroduction);

            // Who we serve
            AddItem(builder, 2, 12, null, "mt-5", heading => AddHeading(heading, 0, null, "justify-content: center; color: white; padding: 10px; background-color: var(--mud-palette-primary)", "Who We Serve"));
            // Six tiles of width 2 fill exactly one 12-column row; the first and third tiles share
            // the same route.
            AddServiceTile(builder, 3, "Images/PharmacyBackground.jpg", "/IndependentPharmaciesAndRetailChainPharmacies", "Independent Retailers");
            AddServiceTile(builder, 4, "Images/HospitalRoom.jpg", "/LongTermCare", "Long Term Care");
            AddServiceTile(builder, 5, "Images/PharmacyBackRoom.jpg", "/IndependentPharmaciesAndRetailChainPharmacies", "Regional Pharmacies");
            AddServiceTile(builder, 6, "Images/HospitalHall.jpg", "/HospitalsAndHealthSystems", "Hospital Health Systems");
            AddServiceTile(builder, 7, "Images/ShoppingCartOnComputer.jpg", "/MailOrders", "Mail Order");
            AddServiceTile(builder, 8, "Images/Syringes.jpg", "/SpecialtyPharmacies", "Specialty Pharmacies");

            // Shipping map
            AddItem(builder, 9, 12, "margin-top:40px;", null, heading => AddHeading(heading, 0, Color.Primary, "justify-content: center; color: white; padding: 10px;", "Delivering Value to Pharmacies Nationwide"));
            // A width-2 item with no content serves as a spacer, and together with the one after
            // the map it centers the 8-wide image.
            AddItem(builder, 10, 2, null, null, null);
            AddItem(builder, 11, 8, null, null, image => AddImage(image, 0, "Images/DynamicShippingMap.gif", fluid: true, objectFit: ObjectFit.ScaleDown));
            AddItem(builder, 12, 2, null, null, null);

            // Testimonials
            AddItem(builder, 13, 12, "background-color: var(--mud-palette-tertiary); padding: 40px; margin-top: 30px;", null, BuildTestimonials);

            // Integrity
            AddItem(builder, 14, 12, "margin-top:40px; margin-bottom: 30px;", null, heading => AddHeading(heading, 0, Color.Primary, "justify-content: center; color: white; padding: 10px;", "Our Commitment To Integrity"));
            AddItem(builder, 15, 5, null, null, BuildAccreditations);
            AddItem(builder, 16, 7, "margin: auto;", null, BuildIntegrityStatement);

            // Family
            AddItem(builder, 17, 12, "margin-top: 30px; padding: 30px;", null, heading => AddHeading(heading, 0, Color.Primary, "justify-content: center; padding: 10px;", "Join The RenlaLix Family"));
            AddItem(builder, 18, 12, "text-align:center;", null, image => AddImage(image, 0, "Images/KSFamily.png", fluid: true));

            // Manufacturers
            AddItem(builder, 19, 12, "background-color: var(--mud-palette-tertiary); margin-top: 50px; padding: 30px;", null, heading => AddHeading(heading, 0, Color.Primary, "justify-content: center; padding: 10px;", "Manufacturers We're Partnered With"));
            AddItem(builder, 20, 12, "background-color: var(--mud-palette-tertiary); padding-bottom: 30px;", null, partners =>
            {
                partners.OpenComponent<ScrollingImagesSection>(0);
                partners.AddAttribute(1, "FilePaths", manufacturerFilePaths);
                partners.CloseComponent();
            });
        }

        /// <summary>
        /// Renders a centered heading and then a div that holds the signup button, as two siblings
        /// with sequence numbers 0 to 16.
        /// </summary>
        private void BuildIntroduction(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Color", Color.Primary);
            builder.AddAttribute(2, "Typo", Typo.h2);
            builder.AddAttribute(3, "Align", Align.Center);
            // Markup content, so the br tags break the heading into three lines.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "The RenlaLix Team<br>Has Been Serving Pharmacies Across The US<br>For Over 30 Years")));
            builder.CloseComponent();

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "style", "width: 100%; text-align: center; margin-top: 25px;");
            builder.OpenComponent<MudButton>(7);
            builder.AddAttribute(8, "StartIcon", SignupIcon);
            builder.AddAttribute(9, "IconColor", Color.Secondary);
            builder.AddAttribute(10, "Color", Color.Primary);
            builder.AddAttribute(11, "ButtonType", ButtonType.Button);
            builder.AddAttribute(12, "Variant", Variant.Outlined);
            builder.AddAttribute(13, "Class", "flex-column align-self-center ml-auto");
            // The lambda ignores the MouseEventArgs and always navigates to /Signup.
            builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPage("/Signup")));
            builder.AddAttribute(15, "Style", "color: black; font-size: large;");
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(label => label.AddContent(0, "Become A Customer")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Wraps a nested grid of two full-width items, the image above the link button, inside a
        /// width-2 outer item at the caller's sequence number. The route and label are captured by
        /// the lambdas, so each tile keeps its own values.
        /// </summary>
        private void AddServiceTile(RenderTreeBuilder builder, int sequence, string imageSrc, string route, string label)
        {
            AddItem(builder, sequence, 2, null, null, tile =>
            {
                tile.OpenComponent<MudGrid>(0);
                tile.AddAttribute(1, "ChildContent", (RenderFragment)(tileGrid =>
                {
                    AddItem(tileGrid, 0, 12, null, null, image => AddImage(image, 0, imageSrc, fluid: true));
                    AddItem(tileGrid, 1, 12, null, null, button =>
                    {
                        button.OpenComponent<MudButton>(0);
                        // The negative top margin pulls the button up over the bottom edge of the
                        // image above it.
                        button.AddAttribute(1, "Style", "width: 100%; margin-top: -25px;");
                        button.AddAttribute(2, "Class", "ml-auto mr-auto");
                        button.AddAttribute(3, "Variant", Variant.Text);
                        button.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateToPage(route)));
                        button.AddAttribute(5, "ChildContent", (RenderFragment)(buttonContent =>
                        {
                            buttonContent.OpenComponent<MudText>(0);
                            buttonContent.AddAttribute(1, "Color", Color.Primary);
                            buttonContent.AddAttribute(2, "Typo", Typo.h5);
                            buttonContent.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
                            buttonContent.CloseComponent();
                        }));
                        button.CloseComponent();
                    });
                }));
                tile.CloseComponent();
            });
        }

        /// <summary>
        /// Static because it touches only its parameters and the static helpers; it renders a
        /// heading, a divider and a nested grid of quotes, a source line and an image.
        /// </summary>
        private static void BuildTestimonials(RenderTreeBuilder builder)
        {
            AddHeading(builder, 0, null, "justify-content: center; color: black; padding-bottom: 30px;", "What People Say");

            builder.OpenComponent<MudDivider>(1);
            builder.AddAttribute(2, "Light", true);
            builder.AddAttribute(3, "DividerType", DividerType.Middle);
            builder.AddAttribute(4, "Style", "margin: auto auto 30px auto; max-width: 400px;");
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(5);
            builder.AddAttribute(6, "Justify", Justify.Center);
            builder.AddAttribute(7, "Spacing", 0);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(reviews =>
            {
                // The plain and markup halves are joined inside AddTestimonial, so this quote
                // renders its opening text followed by a bold "not been let down" and the closing
                // quotation mark.
                AddTestimonial(reviews, 0, "mb-5", "\"Our pharmacy uses RenlaLix and have ", "<b>not been let down</b>\"");
                AddTestimonial(reviews, 1, "mb-5 mt-5", "\"They have great prices and have gone ", "<b>above and beyond</b> to find solutions for our specific pharmacy needs\"");
                AddTestimonial(reviews, 2, "mb-5 mt-5", "\"We love RenlaLix, great and competitive pricing with fast shipping! ", "<b>Wonderful</b> customer service\"");
                AddItem(reviews, 3, 12, null, "mt-5", source =>
                {
                    source.OpenComponent<MudText>(0);
                    source.AddAttribute(1, "Typo", Typo.h5);
                    source.AddAttribute(2, "Align", Align.Center);
                    source.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, "<i>Pulled Directly from RenlaLix <a style=\"color: var(--mud-palette-secondary)\" href=\"https://www.google.com/search?q=renlalix\">Google Reviews</a></i>")));
                    source.CloseComponent();
                });
                AddItem(reviews, 4, 12, null, "mt-5", image => AddImage(image, 0, "Images/Reviews.png", style: "border-radius: 10px; text-align: center; margin:auto;display: flex;"));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The quote goes in through AddContent and is HTML-encoded, while emphasisMarkup goes in
        /// through AddMarkupContent and is inserted as raw HTML. Tags therefore work only in the
        /// second argument.
        /// </summary>
        private static void AddTestimonial(RenderTreeBuilder builder, int sequence, string cssClass, string quote, string emphasisMarkup)
        {
            AddItem(builder, sequence, 12, null, cssClass, testimonial =>
            {
                testimonial.OpenComponent<MudText>(0);
                testimonial.AddAttribute(1, "Typo", Typo.h2);
                testimonial.AddAttribute(2, "Align", Align.Center);
                testimonial.AddAttribute(3, "Color", Color.Secondary);
                testimonial.AddAttribute(4, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddContent(0, quote);
                    text.AddMarkupContent(1, emphasisMarkup);
                }));
                testimonial.CloseComponent();
            });
        }

        /// <summary>
        /// The two items have widths 10 and 8, which exceed 12 columns together, so the image item
        /// starts a new row under the badges.
        /// </summary>
        private static void BuildAccreditations(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Justify", Justify.SpaceAround);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                // Three badges stacked in one centered item at sequences 0, 1 and 2: a local
                // image, an inline HTML badge and another local image.
                AddItem(grid, 0, 10, "margin: auto; text-align: center;", null, badges =>
                {
                    AddImage(badges, 0, "Images/HDA.png", style: "margin-bottom: 30px;", width: 150);
                    // Raw HTML anchor that wraps an externally hosted badge image at a fixed
                    // 100×100 size, placed between the two local images.
                    badges.AddMarkupContent(1, "\n                        <a title='Drug Distributor' href='https://mybadges.us.openbadges.me/api/badgeitem/00000000-0000-0000-0000-000000000000/metadata'><img src='https://openbadges.blob.core.windows.net/bakedbadges-us/00000000-0000-0000-0000-000000000000-00000000-0000-0000-0000-000000000000.png' alt='Drug Distributor' width='100' height='100' border='0'></a>\n                        ");
                    AddImage(badges, 2, "Images/NASPv2.jpg", style: "margin-bottom: 30px;", width: 150);
                });
                // fluid makes the image scale to the item's width.
                AddItem(grid, 1, 8, "margin: auto;", null, image => AddImage(image, 0, "Images/KSGiveBox.jpg", fluid: true, style: "margin: auto;"));
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Pairs a narrow colored bar with the statement text in a 1+11 column grid.
        /// </summary>
        private static void BuildIntegrityStatement(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Style", "margin: auto;");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
            {
                // An item with no content, zero max-width and 5px of padding on the secondary
                // color acts as a thin vertical accent bar beside the text.
                AddItem(grid, 0, 1, "background-color: var(--mud-palette-secondary); max-width: 0px; padding: 5px;", null, null);
                AddItem(grid, 1, 11, null, null, statement =>
                {
                    statement.OpenComponent<MudText>(0);
                    statement.AddAttribute(1, "Typo", Typo.h6);
                    statement.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(0, IntegrityStatementMarkup)));
                    statement.CloseComponent();
                });
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A null style, class or child content leaves out that attribute, so MudItem keeps its own
        /// default. The skipped sequence numbers are fixed per attribute, which keeps the numbering
        /// stable whichever arguments are present.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, string style, string cssClass, RenderFragment childContent)
        {
            // The region scopes the numbers inside it, so callers can pass any outer sequence
            // while the MudItem always uses 0 and its attributes use 1 to 4.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", xs);
            if (style != null)
            {
                builder.AddAttribute(2, "Style", style);
            }
            if (cssClass != null)
            {
                builder.AddAttribute(3, "Class", cssClass);
            }
            if (childContent != null)
            {
                builder.AddAttribute(4, "ChildContent", childContent);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Always renders an h2 centered MudText with the given inline style; passing a null color
        /// omits the Color attribute, and then the style alone decides the text and background
        /// colors, as in the "Who We Serve" heading.
        /// </summary>
        private static void AddHeading(RenderTreeBuilder builder, int sequence, Color? color, string style, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            // Color is nullable so that an absent color and a chosen palette color can be told
            // apart.
            if (color.HasValue)
            {
                builder.AddAttribute(1, "Color", color.Value);
            }
            builder.AddAttribute(2, "Typo", Typo.h2);
            builder.AddAttribute(3, "Align", Align.Center);
            builder.AddAttribute(4, "Style", style);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Only Src is always set; style, width, fluid and object-fit are added only when supplied,
        /// each with a fixed sequence number from 1 to 4.
        /// </summary>
        private static void AddImage(RenderTreeBuilder builder, int sequence, string src, bool fluid = false, string style = null, int? width = null, ObjectFit? objectFit = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudImage>(0);
            if (style != null)
            {
                builder.AddAttribute(1, "Style", style);
            }
            if (width.HasValue)
            {
                builder.AddAttribute(2, "Width", width.Value);
            }
            // False adds no attribute rather than an explicit false, so MudImage's default
            // applies.
            if (fluid)
            {
                builder.AddAttribute(3, "Fluid", true);
            }
            if (objectFit.HasValue)
            {
                builder.AddAttribute(4, "ObjectFit", objectFit.Value);
            }
            // Src gets the last sequence number so it stays after the optional attributes and the
            // numbers keep ascending.
            builder.AddAttribute(5, "Src", src);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
