#nullable disable

using Blazor.Analytics;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Shared.Tutorials;

public partial class SearchTut : ComponentBase
{
}
