using Microsoft.AspNetCore.Components;

namespace CaltaBex.Classes;

public class PageRefreshService : IDisposable
{
    private readonly NavigationManager _navigationManager;
    private Timer? _timer;

    public PageRefreshService(NavigationManager navigationManager)
    {
        _navigationManager = navigationManager;

        // Set the time of day for the refresh (9:00 AM UTC)
        var currentTime = DateTime.UtcNow;
        var refreshTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 9, 0, 0, DateTimeKind.Utc);
        if (currentTime > refreshTime) refreshTime = refreshTime.AddDays(1); // Set for the next day if the time has passed

        var dueTime = refreshTime - currentTime; // Time until the refresh

        // Calculate the due time for the timer
        _timer = new Timer(RefreshPage, null, dueTime, TimeSpan.FromDays(1)); // Daily at the specified time
    }

    private void RefreshPage(object? state)
    {
        _navigationManager.NavigateTo(_navigationManager.Uri, true); // Refresh the page
    }

    public void Dispose()
    {
        _timer?.Dispose();
    }
}
