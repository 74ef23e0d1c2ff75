/*
 * Stand-in for the Blazor-Analytics package, which no registry serves. It keeps the part the
 * storefront calls, IAnalytics.TrackEvent and its registration, and writes each event to the log
 * instead of sending it to an analytics service.
 */
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace Blazor.Analytics;

public interface IAnalytics
{
    Task TrackEvent(string eventName, object eventData);
}

public class LogAnalytics : IAnalytics
{
    public Task TrackEvent(string eventName, object eventData)
    {
        Log.Information("Analytics event {EventName} {@EventData}", eventName, eventData);
        return Task.CompletedTask;
    }
}

public static class AnalyticsExtensions
{
    public static IServiceCollection AddAnalytics(this IServiceCollection services)
    {
        return services.AddScoped<IAnalytics, LogAnalytics>();
    }
}
