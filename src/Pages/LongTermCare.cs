/*
 * Renders a static information page at the /LongTermCare route. It sets the browser tab title,
 * then builds a borderless, full-size MudPaper that holds a large-width container and a 12-column
 * MudGrid. The grid shows a centered, full-width heading, followed by an image and two paragraphs
 * placed side by side in two half-width items. The whole tree is built in BuildRenderTree, so
 * every Open call must be matched by a Close call at the same nesting level. Each attribute must
 * also be added before any child content of its frame.
 */
using global::MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
namespace CaltaBex.Pages;
/// <summary>
/// The Route attribute makes the router render this component when the path is /LongTermCare; the
/// component takes no parameters and keeps no state.
/// </summary>
[Route("/LongTermCare")] public class LongTermCare : ComponentBase
{
   /// <summary>
   /// Runs on every render. The integer in each builder call is a sequence number that the diff
   /// uses to match frames between renders, so these numbers must stay constants that increase in
   /// source order. Inserted frames need new, unused numbers rather than a renumbering of existing
   /// ones.
   /// </summary>
   protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
   {
      // PageTitle writes its child content into the document title, not into the page body.
      __builder.OpenComponent<PageTitle>(0);
      __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 =>
      {
         __builder2.AddContent(2, "Long Term Care");
      }));
      __builder.CloseComponent();
      __builder.AddMarkupContent(3, "\n\n");
      __builder.OpenComponent<MudPaper>(4);
      __builder.AddAttribute(5, "Height", "100%");
      __builder.AddAttribute(6, "Width", "100%");
      __builder.AddAttribute(7, "Outlined", false);
      __builder.AddAttribute(8, "Elevation", 0);
      // Each ChildContent is a RenderFragment lambda with its own builder (__builder2, __builder3
      // and so on) that writes into the enclosing component, so a builder must not be used outside
      // its own lambda.
      __builder.AddAttribute(9, "ChildContent", (RenderFragment)(__builder2 =>
      {
         __builder2.OpenComponent<MudContainer>(10);
         __builder2.AddAttribute(11, "MaxWidth", MudBlazor.MaxWidth.Large);
         __builder2.AddAttribute(12, "Style", "margin-bottom: 15px;");
         __builder2.AddAttribute(13, "ChildContent", (RenderFragment)(__builder3 =>
         {
            __builder3.OpenComponent<MudGrid>(14);
            __builder3.AddAttribute(15, "Style", "margin-bottom: 25px;");
            __builder3.AddAttribute(16, "ChildContent", (RenderFragment)(__builder4 =>
            {
               __builder4.OpenComponent<MudItem>(17);
               // An xs of 12 spans all twelve grid columns, so the heading fills a whole row at
               // every screen width.
               __builder4.AddAttribute(18, "xs", 12);
               __builder4.AddAttribute(19, "ChildContent", (RenderFragment)(__builder5 =>
               {
                  __builder5.OpenElement(20, "div");
                  __builder5.AddAttribute(21, "style", "width: 100%; text-align: center");
                  __builder5.OpenComponent<MudText>(22);
                  __builder5.AddAttribute(23, "Inline", true);
                  __builder5.AddAttribute(24, "Typo", MudBlazor.Typo.h6);
                  __builder5.AddAttribute(25, "Style", "color: #0071c1; font-size: 40px");
                  __builder5.AddAttribute(26, "ChildContent", (RenderFragment)(__builder6 =>
                  {
                     // AddMarkupContent inserts the string as raw markup without HTML encoding;
                     // its leading and trailing newlines and spaces render only as collapsed
                     // whitespace.
                     __builder6.AddMarkupContent(27, "\n                        Long Term Care\n                    ");
                  }));
                  __builder5.CloseComponent();
                  __builder5.CloseElement();
               }));
               __builder4.CloseComponent();
               __builder4.AddMarkupContent(28, "\n            \n            ");
               __builder4.OpenComponent<MudItem>(29);
               // Two items with xs 6 each take half of the 12 columns, so the image and the text
               // share one row. If the widths summed to more than 12, the second item would wrap
               // to a new row.
               __builder4.AddAttribute(30, "xs", 6);
               __builder4.AddAttribute(31, "ChildContent", (RenderFragment)(__builder5 =>
               {
                  __builder5.OpenComponent<MudImage>(32);
                  __builder5.AddAttribute(33, "Style", "height: 100%");
                  __builder5.AddAttribute(34, "Fluid", true);
                  __builder5.AddAttribute(35, "Src", "Images/HospitalRoom.jpg");
                  __builder5.CloseComponent();
               }));
               __builder4.CloseComponent();
               __builder4.AddMarkupContent(36, "\n            ");
               __builder4.OpenComponent<MudItem>(37);
               __builder4.AddAttribute(38, "xs", 6);
               __builder4.AddAttribute(39, "ChildContent", (RenderFragment)(__builder5 =>
               {
                  __builder5.OpenElement(40, "div");
                  __builder5.AddAttribute(41, "style", "margin-bottom: 10px;");
                  __builder5.OpenComponent<MudText>(42);
                  __builder5.AddAttribute(43, "Inline", true);
                  __builder5.AddAttribute(44, "Style", "color: black;");
                  __builder5.AddAttribute(45, "ChildContent", (RenderFragment)(__builder6 =>
                  {
                     __builder6.AddMarkupContent(46, "\n                        RenlaLix is dedicated to meeting the needs of its long-term care (LTC) organizations, including those who support patients in the following settings:\n                        hospitals, skilled nursing, assisted living, mental health facilities, hospice, home health and nursing homes.\n                    ");
                  }));
                  __builder5.CloseComponent();
                  __builder5.CloseElement();
                  __builder5.AddMarkupContent(47, "\n                ");
                  __builder5.OpenElement(48, "div");
                  __builder5.OpenComponent<MudText>(49);
                  __builder5.AddAttribute(50, "Inline", true);
                  __builder5.AddAttribute(51, "Style", "color: black;");
                  __builder5.AddAttribute(52, "ChildContent", (RenderFragment)(__builder6 =>
                  {
                     __builder6.AddMarkupContent(53, "\n                        RenlaLix has a dedicated team, focused on meeting the needs of our long-term care customers. With a stock of thousands of generic medications,\n                        we are educated on Medicare and Medicaid guidelines and constantly monitor trends in products to secure best pricing for our LTC customers.\n                    ");
                  }));
                  __builder5.CloseComponent();
                  __builder5.CloseElement();
               }));
               __builder4.CloseComponent();
            }));
            __builder3.CloseComponent();
         }));
         __builder2.CloseComponent();
      }));
      __builder.CloseComponent();
   }
}
