/*
 * Holds the card's inputs: the item to render, whether it is suggested or featured (passed on to
 * the add-to-cart button), and whether a daily limit applies.
 */
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Primitives;

namespace CaltaBex.Shared
{
    public partial class ItemCarouselOption
    {


        [CascadingParameter] public CaltaBex.Classes.WebAppState WebAppState { get; set; }

        [Inject] private NavigationManager Navigation { get; set; }

        [Parameter]
        public WebItem Item { get; set; }

        [Parameter]
        public string Image { get; set; } = "Images/KSComingSoon.png";


        [Parameter]
        public bool IsSuggested { get; set; }

        [Parameter]
        public bool IsFeatured { get; set; }

        /// <summary>
        /// Any limit under 9999 counts as a limit. With a limit, the quantity, button and limit
        /// columns each take 4 of 12; without one, quantity and button take 5 and 7.
        /// </summary>
        public bool HasDailyLimit { get { return Item.DailyLimit < 9999; } }
    }
}
