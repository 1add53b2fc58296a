namespace ch.iterate.mountainduck.windows.i18n {

    public class FolderStrings : Strings {

        public static string Create {
            get { return Localize("Create"); }
        }

        public static string ChooseRegion {
            get { return Localize("Choose Region"); }
        }

        public static string EnterTheNameForTheNewFolder {
            get { return Localize("Enter the name for the new folder"); }
        }

        public static string CreateNewFolder {
            get { return Localize("Create new folder"); }
        }

        public static string NewFolder {
            get { return Localize("New Folder"); }
        }

        public static string SelectTheRegionForTheNewFolder {
            get { return Localize("Select the region for the new folder"); }
        }

        /// <summary>
        /// The same "Cancel" key appears in several classes here. Each lookup names its own table,
        /// so each dialog's Cancel can be translated separately.
        /// </summary>
        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        /// <summary>
        /// Hides Strings.Localize with a "Folder"-table version. Because the properties call the
        /// unqualified name, they resolve to this method within the class.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Folder") ?? localize;


        /// <summary>
        /// Translates the format first, then substitutes args by index. A translated text with a
        /// stray brace, or a placeholder index beyond args, makes string.Format throw
        /// FormatException.
        /// </summary>
        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class LoginStrings : Strings {

        public static string AddToKeychain {
            get { return Localize("Add to Keychain"); }
        }

        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        public static string AnonymousLogin {
            get { return Localize("Anonymous Login"); }
        }

        public static string SSHPrivateKey {
            // The trailing colon belongs to the key, so it is also part of the fallback text shown
            // when no translation comes back.
            get { return Localize("SSH Private Key:"); }
        }

        public static string Login {
            get { return Localize("Login"); }
        }

        /// <summary>
        /// Looks up the "Login" table. When locale is null, the null-conditional yields null and ??
        /// hands back the English key.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Login") ?? localize;


        /// <summary>
        /// Same translate-then-format pattern as the other classes, bound to the "Login" table.
        /// </summary>
        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }


    /// <summary>
    /// Area names and refusal messages for the document-box areas, read from the "Evnerio" table.
    /// </summary>
    public class EvnerioStrings : Strings {

        public static string Documents {
            get { return Localize("Documents"); }
        }

        public static string Trash {
            get { return Localize("Trash"); }
        }

        /// <summary>
        /// The organisation-level, inbox, boxes-area and generic refusal messages are four separate
        /// keys, each translated on its own.
        /// </summary>
        public static string AddingFilesIsNotPermittedAtTheOrganisationLevel {
            get { return Localize("Adding files is not permitted at the organisation level"); }
        }

        public static string Inbox {
            get { return Localize("Inbox"); }
        }

        public static string BoxesSharedWithMe {
            get { return Localize("Boxes shared with me"); }
        }

        public static string AddingFoldersIsNotPermittedInTheInbox {
            get { return Localize("Adding folders is not permitted in the inbox"); }
        }

        public static string AddingFilesIsNotPermittedInThisArea {
            get { return Localize("Adding files is not permitted in this area"); }
        }

        public static string AddingFilesIsNotPermittedInTheBoxesArea {
            get { return Localize("Adding files is not permitted in the boxes area"); }
        }

        /// <summary>
        /// Reads only from the "Evnerio" table. Identical wording in other tables, such as
        /// "Cancel", does not affect these entries.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Evnerio") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class DuplicateStrings : Strings {

        public static string Edit {
            get { return Localize("Edit"); }
        }

        public static string DuplicateFile {
            get { return Localize("Duplicate File"); }
        }

        public static string EnterTheNameForTheNewFile {
            get { return Localize("Enter the name for the new file"); }
        }

        /// <summary>
        /// The whole question, punctuation included, is the key. Changing any character here
        /// changes both the key sent to the lookup and the fallback text.
        /// </summary>
        public static string AFileWithTheSameNameAlreadyExistsDoYouWantToReplaceTheExistingFile {
            get { return Localize("A file with the same name already exists. Do you want to replace the existing file?"); }
        }

        public static string Duplicate {
            get { return Localize("Duplicate"); }
        }

        public static string DoYouWantToMoveTheSelectedFiles {
            get { return Localize("Do you want to move the selected files?"); }
        }

        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        /// <summary>
        /// Looks up the "Duplicate" table. Each property read repeats this lookup.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Duplicate") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class KeychainStrings : Strings {

        public static string AlwaysTrust {
            get { return Localize("Always Trust"); }
        }

        public static string SavePassword {
            get { return Localize("Save Password"); }
        }

        /// <summary>
        /// The getter returns the translated template with {0} still unfilled. Substitution happens
        /// through a later string.Format. For example, string.Format(text, "example.org") with no
        /// translation gives "...pretending to be example.org which could put...".
        /// </summary>
        public static string TheCertificateForThisServerIsNotYetValidYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway {
            get { return Localize("The certificate for this server is not yet valid. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?"); }
        }

        public static string TheServerRequiresACertificateToValidateYourIdentitySelectTheCertificateToAuthenticateYourselfToP1 {
            get { return Localize("The server requires a certificate to validate your identity. Select the certificate to authenticate yourself to {0}."); }
        }

        public static string TheCertificateForThisServerHasExpiredYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway {
            get { return Localize("The certificate for this server has expired. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?"); }
        }

        public static string TheCertificateForThisServerIsInvalidYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway {
            get { return Localize("The certificate for this server is invalid. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?"); }
        }

        public static string ShowCertificate {
            get { return Localize("Show Certificate"); }
        }

        /// <summary>
        /// The not-yet-valid, expired, invalid and unknown-authority texts differ only in their
        /// first sentence. Each is still a separate key with its own {0}.
        /// </summary>
        public static string TheCertificateForThisServerWasSignedByAnUnknownCertifyingAuthorityYouMightBeConnectingToAServerThatIsPretendingToBeP1WhichCouldPutYourConfidentialInformationAtRiskWouldYouLikeToConnectToTheServerAnyway {
            get { return Localize("The certificate for this server was signed by an unknown certifying authority. You might be connecting to a server that is pretending to be {0} which could put your confidential information at risk. Would you like to connect to the server anyway?"); }
        }

        public static string CertificateError {
            get { return Localize("Certificate Error"); }
        }

        /// <summary>
        /// Looks up the "Keychain" table. A null locale or null result returns the English template
        /// with its placeholder intact.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Keychain") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class InfoPlistStrings : Strings {

        /// <summary>
        /// The key is the identifier NSHumanReadableCopyright, not English text. That identifier is
        /// what comes back when no translation is returned.
        /// </summary>
        public static string Nshumanreadablecopyright {
            get { return Localize("NSHumanReadableCopyright"); }
        }

        /// <summary>
        /// Looks up the "InfoPlist" table, which here holds a single entry.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "InfoPlist") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }


    public class GotoStrings : Strings {

        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        public static string Go {
            get { return Localize("Go"); }
        }

        public static string ChangeDirectory {
            get { return Localize("Change directory"); }
        }

        public static string GoToFolder {
            get { return Localize("Go to folder"); }
        }

        /// <summary>
        /// The colon is part of the key and of the fallback text.
        /// </summary>
        public static string EnterThePathnameToList {
            get { return Localize("Enter the pathname to list:"); }
        }

        /// <summary>
        /// Looks up the "Goto" table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Goto") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class DownloadStrings : Strings {

        public static string URL {
            get { return Localize("URL"); }
        }

        public static string NewDownload {
            get { return Localize("New Download"); }
        }

        public static string Cancel {
            get { return Localize("Cancel"); }
        }

        public static string Download {
            get { return Localize("Download"); }
        }

        /// <summary>
        /// Looks up the "Download" table. "Cancel" here is translated independently of the other
        /// classes' "Cancel".
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Download") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class CrashStrings : Strings {

        public static string DoYouWantToReportTheLastCrash {
            get { return Localize("Do you want to report the last crash?"); }
        }

        public static string Send {
            get { return Localize("Send"); }
        }

        public static string DontSend {
            get { return Localize("Don't Send"); }
        }

        public static string TheApplicationHasRecentlyCrashedToHelpImproveItYouCanSendTheCrashLogToTheAuthor {
            get { return Localize("The application %@ has recently crashed. To help improve it, you can send the crash log to the author."); }
        }

        /// <summary>
        /// Looks up the "Crash" table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Crash") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class LicenseStrings : Strings {

        public static string YourRegistrationKeyHasBeenCopiedToTheApplicationSupportFolder {
            get { return Localize("Your registration key has been copied to the Application Support folder."); }
        }

        /// <summary>
        /// The getter returns "Registered to {0}" unfilled. LicenseStrings.Localize("Registered to
        /// {0}", "x") with no translation gives "Registered to x".
        /// </summary>
        public static string RegisteredToP1 {
            get { return Localize("Registered to {0}"); }
        }

        public static string ThanksForYourSupportYourContributionHelpsToFurtherAdvanceDevelopmentToMakeCyberduckEvenBetter {
            get { return Localize("Thanks for your support! Your contribution helps to further advance development to make Cyberduck even better."); }
        }

        public static string Continue {
            get { return Localize("Continue"); }
        }

        public static string GetARegistrationKey {
            get { return Localize("Get a registration key!"); }
        }

        public static string ThisRegistrationKeyDoesNotAppearToBeValid {
            get { return Localize("This registration key does not appear to be valid."); }
        }

        public static string NotAValidRegistrationKey {
            get { return Localize("Not a valid registration key"); }
        }

        /// <summary>
        /// Looks up the "License" table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "License") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class SftpStrings : Strings {

        public static string ChangedFingerprint {
            get { return Localize("Changed fingerprint"); }
        }

        public static string UnknownFingerprint {
            get { return Localize("Unknown fingerprint"); }
        }

        /// <summary>
        /// The sentence uses {1} before {0}. string.Format matches by index, not position, so
        /// Localize(format, "aa:bb", "RSA") with no translation gives "The fingerprint for the RSA
        /// key sent by the server is aa:bb.". A translation may place the two freely.
        /// </summary>
        public static string TheFingerprintForTheP2KeySentByTheServerIsP1 {
            get { return Localize("The fingerprint for the {1} key sent by the server is {0}."); }
        }

        /// <summary>
        /// Looks up the "Sftp" table. The format overload needs two args, or a {1} in the text
        /// throws FormatException.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Sftp") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class ServicesMenuStrings : Strings {

        /// <summary>
        /// The slash is an ordinary character in the key and in the fallback text.
        /// </summary>
        public static string CyberduckUpload {
            get { return Localize("Cyberduck/Upload"); }
        }

        public static string UploadFileWithCyberduck {
            get { return Localize("Upload file with Cyberduck"); }
        }

        /// <summary>
        /// Looks up the "ServicesMenu" table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "ServicesMenu") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }

    public class CommandStrings : Strings {

        public static string Send {
            get { return Localize("Send"); }
        }

        public static string EnterTheCommandToSendToTheServer {
            get { return Localize("Enter the command to send to the server:"); }
        }

        public static string Close {
            get { return Localize("Close"); }
        }

        public static string SendCommand {
            get { return Localize("Send Command"); }
        }

        /// <summary>
        /// Looks up the "Command" table. "Send" here is separate from the "Send" key in the "Crash"
        /// table.
        /// </summary>
        public static new string Localize(string localize) => locale?.localize(localize, "Command") ?? localize;


        public static new string Localize(string format, params string[] args) => string.Format(Localize(format), args);
    }
}
