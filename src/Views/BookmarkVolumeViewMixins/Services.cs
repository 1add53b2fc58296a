/*
 * Registers one view control per bookmark option view model in the dependency-injection container,
 * so asking the container for IViewFor of a given view model yields the matching control.
 */
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;
using ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins.HostOptions;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;

namespace ch.iterate.mountainduck.windows.Views.BookmarkVolumeViewMixins;
public static class Services {
    /// <summary>
    /// Extension on IServiceCollection; it must run before the service provider is built, since
    /// later registrations do not reach a provider that already exists.
    /// </summary>
    public static void RegisterBookmarkVolumeViews(this IServiceCollection services) {
        // Transient lifetime creates a new control on each resolution, so separate requests never
        // share one control instance.
        services.AddTransient<IViewFor<CredentialsViewModel>, CredentialsMixin>();
        services.AddTransient<IViewFor<EncodingViewModel>, EncodingMixin>();
        services.AddTransient<IViewFor<LabelsViewModel>, LabelsMixin>();
        services.AddTransient<IViewFor<NicknameViewModel>, NicknameMixin>();
        services.AddTransient<IViewFor<PathViewModel>, PathMixin>();
        services.AddTransient<IViewFor<ProtocolSelectorViewModel>, ProtocolSelectorMixin>();
        services.AddTransient<IViewFor<ServerViewModel>, ServerMixin>();
        services.AddTransient<IViewFor<TimezoneViewModel>, TimezoneMixin>();
        services.AddTransient<IViewFor<URLDisplayViewModel>, URLDisplayMixin>();
        services.AddTransient<IViewFor<ConnectModeViewModel>, ConnectModeMixin>();
        services.AddTransient<IViewFor<DriveLetterViewModel>, DriveLetterMixin>();
        services.AddTransient<IViewFor<MountOptionsViewModel>, MountOptionsMixin>();
        services.AddTransient<IViewFor<VersioningViewModel>, VersioningModeMixin>();
    }
}
