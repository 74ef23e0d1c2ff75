/*
 * Code-behind for a confirmation dialog whose single button closes it with an Ok result carrying
 * true, so whoever opened it can tell a confirmed signup from a dismissal.
 */
#nullable disable

using Microsoft.AspNetCore.Components;
using MudBlazor;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using CaltaBex.Classes;
using CaltaBex.Pages;
using KeyHubShared;
using KeyHubShared.Classes;
using System.Text.Json;
using CaltaBex.Utilities;
using Blazor.Analytics;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using MudBlazor.Services;
using Serilog;

namespace CaltaBex.Shared;

public partial class SignupFormConfirmationDialog : ComponentBase
{
	/// <summary>
	/// Supplied by the enclosing MudDialog and used to close this instance.
	/// </summary>
	[CascadingParameter] private MudDialogInstance MudDialog { get; set; }

	private void Submit() => MudDialog.Close(DialogResult.Ok(true));
}
