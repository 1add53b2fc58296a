/*
 * Lists the constructors the bookmark editor needs; AutoFactory answers each method by building
 * its return type from the container with the method's arguments, so argument types must fit a
 * constructor of that type and its other parameters come from the container.
 */
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels;
using ch.iterate.mountainduck.windows.ViewModels.BookmarkViewModels.HostOptions;

namespace ch.iterate.mountainduck.windows.ViewModels.Factories;

/// <summary>
/// Builds the bookmark editor's view model and its panels (implemented by AddAutoFactory).
/// </summary>
public interface IBookmarkViewModelFactory
{
    /// <summary>
    /// BookmarkViewModel's bookmark and mount services are not parameters here, so the container
    /// supplies them.
    /// </summary>
    BookmarkViewModel Create(BackedHostBridge bookmark, CredentialsWrapper credentials, LoginOptionsWrapper options, IBookmarkViewModelFactory factory);

    CredentialsWrapper CreateCredentialsWrapper(Credentials credentials);

    ConnectModeViewModel CreateConnectMode(BackedHostBridge bookmark);

    /// <summary>
    /// BookmarkViewModel passes its own wrapper here, so editor and panel share those credentials.
    /// </summary>
    CredentialsViewModel CreateCredentials(BackedHostBridge bookmark, CredentialsWrapper credentials);

    DriveLetterViewModel CreateDriveLetter(BackedHostBridge bookmark);

    EncodingViewModel CreateEncoding(BackedHostBridge bookmark);

    LabelsViewModel CreateLabels(BackedHostBridge bookmark);

    MountOptionsViewModel CreateMountOptions(BackedHostBridge bookmark);

    NicknameViewModel CreateNickname(BackedHostBridge bookmark);

    PathViewModel CreatePath(BackedHostBridge bookmark);

    ProtocolSelectorViewModel CreateProtocolSelector(BackedHostBridge bookmark);

    ServerViewModel CreateServer(BackedHostBridge bookmark);

    TimezoneViewModel CreateTimezone(BackedHostBridge bookmark);

    URLDisplayViewModel CreateURLDisplay(BackedHostBridge bookmark);

    VersioningViewModel CreateVersioning(BackedHostBridge bookmark);
}
