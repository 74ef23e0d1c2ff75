#nullable disable

using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CaltaBex.Shared.Tutorials;

public partial class SaturdayShippingTutorial : ComponentBase
{
}
