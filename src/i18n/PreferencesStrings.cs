/*
 * Provides the texts of the preferences window from the "Preferences" table through the inherited
 * locale. Each getter passes a fixed English key and returns the translation. When the locale is
 * null or returns null, it returns the key itself. Section titles, option labels, fragments and
 * explanatory sentences all use the same single-argument lookup. None of these keys contains a
 * placeholder.
 */
namespace ch.iterate.mountainduck.windows.i18n {

    public class PreferencesStrings : Strings {

        public static string UseLargeIcons {
            get { return Localize("Use Large Icons"); }
        }

        /// <summary>
        /// "Log" also exists in SupportStrings. The two lookups name different tables, so their
        /// translations can differ.
        /// </summary>
        public static string Log {
            get { return Localize("Log"); }
        }

        public static string DefaultProtocolHandler {
            get { return Localize("Default Protocol Handler"); }
        }

        public static string Timestamps {
            get { return Localize("Timestamps"); }
        }

        /// <summary>
        /// "Verify checksum" and the later "Checksum" are separate keys, each needing its own
        /// entry.
        /// </summary>
        public static string VerifyChecksum {
            get { return Localize("Verify checksum"); }
        }

        public static string Application {
            get { return Localize("Application"); }
        }

        public static string ThrottleTransfers {
            get { return Localize("Throttle Transfers"); }
        }

        public static string EnableVersioning {
            get { return Localize("Enable Versioning"); }
        }

        public static string Versioning {
            get { return Localize("Versioning"); }
        }

        /// <summary>
        /// Protocol-name keys such as FTP, SFTP and S3 appear exactly as written when no
        /// translation is returned.
        /// </summary>
        public static string FTP {
            get { return Localize("FTP"); }
        }

        public static string ChangePermissions {
            get { return Localize("Change permissions"); }
        }

        /// <summary>
        /// Keys ending in a colon keep it in both the lookup key and the fallback text.
        /// </summary>
        public static string SkipFilesMatchingTheRegularExpression {
            get { return Localize("Skip files matching the regular expression:"); }
        }

        public static string OpenNewConnection {
            get { return Localize("Open new connection"); }
        }

        /// <summary>
        /// "for Folders" and "for Files" begin in lower case as sentence fragments, and the key
        /// keeps that case.
        /// </summary>
        public static string ForFolders {
            get { return Localize("for Folders"); }
        }

        public static string Encryption {
            get { return Localize("Encryption"); }
        }

        public static string UploadWithTemporaryFilename {
            get { return Localize("Upload with temporary filename"); }
        }

        public static string ExistingFiles {
            get { return Localize("Existing Files:"); }
        }

        public static string ShowHiddenFiles {
            get { return Localize("Show hidden files"); }
        }

        public static string Connection {
            get { return Localize("Connection"); }
        }

        public static string ChangesTakeEffectTheNextTimeYouOpenTheApplication {
            get { return Localize("Changes take effect the next time you open the application."); }
        }

        public static string AlwaysOverwriteWhenReloading {
            get { return Localize("Always overwrite when reloading"); }
        }

        public static string GoogleDocs {
            get { return Localize("Google Docs"); }
        }

        /// <summary>
        /// The whole sentence, parentheses and commas included, is the key. Editing the wording
        /// changes what is looked up.
        /// </summary>
        public static string ChooseReducedRedundancyStorageRRSToReduceCostsByStoringNonCriticalReproducibleDataAtLowerLevelsOfRedundancy {
            get { return Localize("Choose Reduced Redundancy Storage (RRS) to reduce costs by storing non-critical, reproducible data at lower levels of redundancy."); }
        }

        public static string Editor {
            get { return Localize("Editor"); }
        }

        public static string Uploads {
            get { return Localize("Uploads"); }
        }

        /// <summary>
        /// This fragment, its "local" counterpart and "to these permissions:" are three separate
        /// keys.
        /// </summary>
        public static string ToThePermissionsOfTheRemoteFileOrFolder {
            get { return Localize("to the permissions of the remote file or folder"); }
        }

        public static string OpenDownloadedFilesWithDefaultApplication {
            get { return Localize("Open downloaded files with default application"); }
        }

        public static string CloseWindowWhenTransferCompletes {
            get { return Localize("Close window when transfer completes"); }
        }

        public static string PreserveModificationDate {
            get { return Localize("Preserve modification date"); }
        }

        public static string OpenAnEmptyBrowserWhenOpeningTheApplicationAConnectionToTheSelectedBookmarkIsOpenedForANewBrowser {
            get { return Localize("Open an empty browser when opening the application. A connection to the selected bookmark is opened for a new browser."); }
        }

        public static string SegmentedDownloadsWithMultipleConnectionsPerFile {
            get { return Localize("Segmented downloads with multiple connections per file"); }
        }

        public static string InfoWindowAlwaysShowsCurrentSelection {
            get { return Localize("Info window always shows current selection"); }
        }

        public static string ConfirmDisconnect {
            get { return Localize("Confirm disconnect"); }
        }

        /// <summary>
        /// Short, Medium and Long are scattered single-word keys, each localized on its own.
        /// </summary>
        public static string Long {
            get { return Localize("Long"); }
        }

        /// <summary>
        /// The unit text "(seconds)" is part of this key.
        /// </summary>
        public static string TimeoutForOpeningConnectionsSeconds {
            get { return Localize("Timeout for opening connections (seconds):"); }
        }

        public static string DefaultBucketLocation {
            get { return Localize("Default Bucket Location"); }
        }

        /// <summary>
        /// "with delay (seconds):" and the later "with delay:" differ only in the unit text, yet
        /// they are separate keys.
        /// </summary>
        public static string WithDelaySeconds {
            get { return Localize("with delay (seconds):"); }
        }

        public static string ConnectToBookmark {
            get { return Localize("Connect to bookmark:"); }
        }

        public static string UnlimitedBandwidth {
            get { return Localize("Unlimited Bandwidth"); }
        }

        public static string CheckForUpdateNow {
            get { return Localize("Check for Update Now"); }
        }

        public static string DoubleClickOpensFileInExternalEditor {
            get { return Localize("Double click opens file in external editor"); }
        }

        public static string Appearance {
            get { return Localize("Appearance"); }
        }

        public static string AlwaysUseThisApplication {
            get { return Localize("Always use this application"); }
        }

        public static string ReturnKeySelectsFolderOrFileToRename {
            get { return Localize("Return key selects folder or file to rename"); }
        }

        public static string SaveWorkspace {
            get { return Localize("Save Workspace"); }
        }

        public static string Cryptomator {
            get { return Localize("Cryptomator"); }
        }

        public static string OpenNewBrowserWindowOnStartup {
            get { return Localize("Open new browser window on startup"); }
        }

        public static string UseBrowserConnection {
            get { return Localize("Use browser connection"); }
        }

        /// <summary>
        /// Execute, Write and Read, like Owner, Group and Others further down, are single-word
        /// keys. Each getter localizes only its own word.
        /// </summary>
        public static string Execute {
            get { return Localize("Execute"); }
        }

        public static string ForFiles {
            get { return Localize("for Files"); }
        }

        public static string Write {
            get { return Localize("Write"); }
        }

        public static string DefaultStorageClass {
            get { return Localize("Default Storage Class"); }
        }

        public static string DefaultProtocol {
            get { return Localize("Default protocol:"); }
        }

        public static string Proxies {
            get { return Localize("Proxies"); }
        }

        public static string DownloadFolder {
            get { return Localize("Download Folder:"); }
        }

        public static string Others {
            get { return Localize("Others"); }
        }

        public static string Timeouts {
            get { return Localize("Timeouts"); }
        }

        public static string RepeatFailedNetworkingTasks {
            get { return Localize("Repeat failed networking tasks"); }
        }

        public static string UseSpringLoadedFoldersWhenDraggingFiles {
            get { return Localize("Use spring-loaded folders when dragging files"); }
        }

        public static string HorizontalLines {
            get { return Localize("Horizontal Lines"); }
        }

        public static string Checksum {
            get { return Localize("Checksum"); }
        }

        public static string SelectATextEditorToOpenFilesWithByDefaultIfNoOtherApplicationInstalledCanBeFoundToEditAGivenFileType {
            get { return Localize("Select a text editor to open files with by default if no other application installed can be found to edit a given file type."); }
        }

        /// <summary>
        /// The trailing period is part of this key, unlike the "Save Password" key in the
        /// "Keychain" table.
        /// </summary>
        public static string SavePasswords {
            get { return Localize("Save passwords."); }
        }

        /// <summary>
        /// The arrow character is part of the key and of the fallback text.
        /// </summary>
        public static string KeepPreviousVersionOnServerWhenSavingFileAndAllowRestoreInInfoVersions {
            get { return Localize("Keep previous version on server when saving file and allow restore in Info → Versions."); }
        }

        public static string General {
            get { return Localize("General"); }
        }

        public static string UseSystemProxySettings {
            get { return Localize("Use system proxy settings"); }
        }

        public static string RemoveWhenTransferCompletes {
            get { return Localize("Remove when transfer completes"); }
        }

        public static string TheSelectedDefaultTextEncodingIsUsedToConvertCharactersInFilenamesDisplayedInTheBrowserThisShouldMatchTheTextEncodingUsedOnTheServer {
            get { return Localize("The selected default text encoding is used to convert characters in filenames displayed in the browser. This should match the text encoding used on the server."); }
        }

        public static string RestoreConnectionsWhenOpeningApplication {
            get { return Localize("Restore connections when opening application."); }
        }

        public static string Medium {
            get { return Localize("Medium"); }
        }

        public static string AutomaticallyDownloadAndInstallUpdates {
            get { return Localize("Automatically download and install updates"); }
        }

        public static string BringWindowToFrontWhenTransferStarts {
            get { return Localize("Bring window to front when transfer starts"); }
        }

        public static string AutoDetectAndOpenVaultInBrowser {
            get { return Localize("Auto detect and open vault in browser"); }
        }

        public static string MaximumThroughput {
            get { return Localize("Maximum Throughput:"); }
        }

        /// <summary>
        /// Differs from the remote-file fragment above only in "local", so each needs its own table
        /// entry.
        /// </summary>
        public static string ToThePermissionsOfTheLocalFileOrFolder {
            get { return Localize("to the permissions of the local file or folder"); }
        }

        public static string Permissions {
            get { return Localize("Permissions"); }
        }

        public static string Preferences {
            get { return Localize("Preferences"); }
        }

        public static string Short {
            get { return Localize("Short"); }
        }

        public static string Update {
            get { return Localize("Update"); }
        }

        public static string DefaultACL {
            get { return Localize("Default ACL"); }
        }

        public static string Downloads {
            get { return Localize("Downloads"); }
        }

        public static string VerticalLines {
            get { return Localize("Vertical Lines"); }
        }

        public static string TheGeographicLocationInWhichBucketsWillBeCreatedByDefault {
            get { return Localize("The geographic location in which buckets will be created by default."); }
        }

        /// <summary>
        /// "Show in Finder" and "Enable debug log" also exist in SupportStrings, but are looked up
        /// here in the "Preferences" table.
        /// </summary>
        public static string ShowInFinder {
            get { return Localize("Show in Finder"); }
        }

        public static string Transfers {
            get { return Localize("Transfers"); }
        }

        public static string UseSmallIcons {
            get { return Localize("Use Small Icons"); }
        }

        public static string ChooseTheAlgorithmToEncryptFilesWithOnUpload {
            get { return Localize("Choose the algorithm to encrypt files with on upload."); }
        }

        public static string Language {
            get { return Localize("Language"); }
        }

        public static string Group {
            get { return Localize("Group"); }
        }

        public static string WhenUsingSmallIconsOnlyTheNicknameOfTheBookmarkIsDisplayed {
            get { return Localize("When using small icons, only the nickname of the bookmark is displayed."); }
        }

        /// <summary>
        /// This text and the SFTP variant below differ by one word but are distinct keys.
        /// </summary>
        public static string SelectTheDefaultApplicationToBeOpenedForFilesOrLinksPointingToAnFTPLocation {
            get { return Localize("Select the default application to be opened for files or links pointing to an FTP location."); }
        }

        public static string ToThesePermissions {
            get { return Localize("to these permissions:"); }
        }

        public static string AskBeforeClosingConnection {
            get { return Localize("Ask before closing connection."); }
        }

        public static string Owner {
            get { return Localize("Owner"); }
        }

        public static string UseMediumIcons {
            get { return Localize("Use Medium Icons"); }
        }

        public static string Bookmarks {
            get { return Localize("Bookmarks"); }
        }

        public static string ChooseThePredefinedSetOfGranteesAndPermissionsToApplyToNewBucketsAndFiles {
            get { return Localize("Choose the predefined set of grantees and permissions to apply to new buckets and files."); }
        }

        public static string Bandwidth {
            get { return Localize("Bandwidth"); }
        }

        public static string TextEncoding {
            get { return Localize("Text Encoding"); }
        }

        public static string Default {
            get { return Localize("Default"); }
        }

        public static string SFTP {
            get { return Localize("SFTP"); }
        }

        public static string TransferFiles {
            get { return Localize("Transfer Files:"); }
        }

        public static string EnableDebugLog {
            get { return Localize("Enable debug log"); }
        }

        public static string Read {
            get { return Localize("Read"); }
        }

        public static string Filter {
            get { return Localize("Filter"); }
        }

        public static string Browser {
            get { return Localize("Browser"); }
        }

        public static string UseAlternatingRowBackground {
            get { return Localize("Use alternating row background"); }
        }

        /// <summary>
        /// A separate key from "with delay (seconds):", without the unit text.
        /// </summary>
        public static string WithDelay {
            get { return Localize("with delay:"); }
        }

        public static string S3 {
            get { return Localize("S3"); }
        }

        public static string NumberOfRetries {
            get { return Localize("Number of retries:"); }
        }

        public static string UseKeychain {
            get { return Localize("Use Keychain"); }
        }

        public static string SelectTheDefaultApplicationToBeOpenedForFilesOrLinksPointingToAnSFTPLocation {
            get { return Localize("Select the default application to be opened for files or links pointing to an SFTP location."); }
        }

        /// <summary>
        /// The ellipsis at the end belongs to the key.
        /// </summary>
        public static string ChangeSettings {
            get { return Localize("Change Settings…"); }
        }

        /// <summary>
        /// The key ends at "in", with no trailing space or placeholder.
        /// </summary>
        public static string AutomaticallyCheckForUpdatesIn {
            get { return Localize("Automatically check for updates in"); }
        }

        /// <summary>
        /// Hides the base Localize, so every property above reads the "Preferences" table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Preferences") ?? localize;


        /// <summary>
        /// Translates first, then formats. Braces in a translated text without matching args make
        /// string.Format throw FormatException.
        /// </summary>
        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
