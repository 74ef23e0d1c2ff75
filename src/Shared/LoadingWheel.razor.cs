#nullable disable

using Blazor.Analytics;
using CaltaBex.Classes;
using CaltaBex.Pages;
using CaltaBex.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using Serilog;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;

namespace CaltaBex.Shared;

public partial class LoadingWheel : ComponentBase
{
}
