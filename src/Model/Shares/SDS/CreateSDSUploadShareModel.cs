using System;
using ch.cyberduck.core;
using ch.iterate.mountainduck.fs;

namespace ch.iterate.mountainduck.windows.Model.Shares.SDS;

/// <summary>
/// Input of an upload share for a folder: the options of the share request before it is sent.
/// </summary>
public class CreateSDSUploadShareModel
{
    public CreateSDSUploadShareModel(Filesystem filesystem, Path path)
    {
        Filesystem = filesystem;
        Path = path;
    }

    public string Annotations { get; set; } = string.Empty;

    public bool Expires { get; set; }

    public DateTime ExpiryDate { get; set; } = DateTime.Today.AddDays(1);

    public int FileCountLimit { get; set; }

    public bool FileCountLimited { get; set; }

    public int FileSizeLimit { get; set; }

    public bool FileSizeLimited { get; set; }

    public FileSizeSuffix FileSizeLimitSuffix { get; set; } = FileSizeSuffix.MB;

    public Filesystem Filesystem { get; }

    public string MailBody { get; set; } = string.Empty;

    public string MailRecipients { get; set; } = string.Empty;

    public bool MailSend { get; set; }

    public string MailSubject { get; set; } = string.Empty;

    public bool NotifyUpload { get; set; }

    public string Passphrase { get; set; } = string.Empty;

    public string PassphraseConfirm { get; set; } = string.Empty;

    public bool Password { get; set; }

    /// <summary>
    /// Set when the server accepts upload shares only with a password.
    /// </summary>
    public bool PasswordRequired { get; set; }

    public Path Path { get; }

    public bool RevealUploadedFiles { get; set; }

    /// <summary>
    /// Set when the server can send the password by text message.
    /// </summary>
    public bool SMSEnabled { get; set; }

    public string SMSRecipients { get; set; } = string.Empty;
}
