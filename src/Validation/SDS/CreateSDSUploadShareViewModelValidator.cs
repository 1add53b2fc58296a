using System;
using System.Linq;
using ch.iterate.mountainduck.windows.ViewModels.SDS;

namespace ch.iterate.mountainduck.windows.Validation.SDS;

/// <summary>
/// Each rule applies only while its option is on: a password needs a passphrase repeated in the
/// confirmation, mail needs a recipient, expiry a date after today, limits a positive number.
/// </summary>
public class CreateSDSUploadShareViewModelValidator : FluentValidator<CreateSDSUploadShareViewModel>
{
    public CreateSDSUploadShareViewModelValidator()
    {
        RuleFor(nameof(CreateSDSUploadShareViewModel.Password), m => m.Password || !m.PasswordRequired, "A password is required.")
            .RuleFor(nameof(CreateSDSUploadShareViewModel.Passphrase), m => !m.Password || !string.IsNullOrEmpty(m.Passphrase), "Enter a password.")
            .RuleFor(nameof(CreateSDSUploadShareViewModel.PassphraseConfirmation), m => !m.Password || m.Passphrase == m.PassphraseConfirmation, "The passwords do not match.")
            .RuleFor(nameof(CreateSDSUploadShareViewModel.MailRecipients), m => !m.MailSend
                || (m.MailRecipients ?? string.Empty).Split(new[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Any(), "Enter at least one recipient.")
            .RuleFor(nameof(CreateSDSUploadShareViewModel.ExpiryDate), m => !m.Expires || m.ExpiryDate.Date > DateTime.Today, "The expiry date must be in the future.")
            .RuleFor(nameof(CreateSDSUploadShareViewModel.FileCountLimit), m => !m.FileCountLimited || m.FileCountLimit > 0, "The limit must be positive.")
            .RuleFor(nameof(CreateSDSUploadShareViewModel.FileSizeLimit), m => !m.FileSizeLimited || m.FileSizeLimit > 0, "The limit must be positive.");
    }
}
