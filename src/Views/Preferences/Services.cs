/*
 * Registers each preferences page's view as the IViewFor of its view model in the service
 * collection; these are the same five view models that PreferencesWindow adds as tabs.
 */
using ch.iterate.mountainduck.windows.ViewModels.Preferences;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.Preferences
{
    /// <summary>
    /// Maps each preferences page's view model to its view.
    /// </summary>
    public static class Services
    {
        public static void RegisterPreferencesViews(this IServiceCollection services)
        {
            // Transient, so every resolve builds a new view control.
            services.AddTransient<IViewFor<AutostartViewModel>, AutostartView>();
            services.AddTransient<IViewFor<BandwidthViewModel>, BandwidthView>();
            services.AddTransient<IViewFor<ConnectionViewModel>, ConnectionView>();
            services.AddTransient<IViewFor<CryptomatorViewModel>, CryptomatorView>();
            services.AddTransient<IViewFor<VersionsViewModel>, VersionsView>();
        }
    }
}
