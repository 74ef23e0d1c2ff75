/*
 * Wraps a lazily imported JS module: the first get or set imports it, later calls await the same
 * import task, and disposal releases the module only if it was ever imported.
 */
using Microsoft.JSInterop;

namespace CaltaBex.Classes;

/// <summary>
/// Reads and writes the browser's local storage through the js/LocalStorageAccessor.js module.
/// </summary>
public class LocalStorageAccessor : IAsyncDisposable
{
    private readonly IJSRuntime _jsRuntime;
    private Lazy<Task<IJSObjectReference>> _accessorModule;

    public LocalStorageAccessor(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
        // Lazy hands every first caller one shared import task, so the module loads once.
        _accessorModule = new Lazy<Task<IJSObjectReference>>(() =>
            _jsRuntime.InvokeAsync<IJSObjectReference>("import", "./js/LocalStorageAccessor.js").AsTask());
    }

    public async Task<string> GetValueAsync(string key)
    {
        var module = await _accessorModule.Value;
        return await module.InvokeAsync<string>("get", key);
    }

    public async Task SetValueAsync(string key, string value)
    {
        var module = await _accessorModule.Value;
        await module.InvokeVoidAsync("set", key, value);
    }

    public async ValueTask DisposeAsync()
    {
        // Skipping when never created avoids importing the module only to dispose it.
        if (_accessorModule.IsValueCreated)
        {
            var module = await _accessorModule.Value;
            await module.DisposeAsync();
        }
    }
}
