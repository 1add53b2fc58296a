/*
 * Checks the upload share view model's validation and how it clears fields when an option is
 * switched off. Each rule test first gives a field a wrong value while its option is off and sees
 * no error. It then turns the option on and sees the error on that field, and finally corrects the
 * value. The model wraps a directory path with a null first argument.
 */
using System;
using System.Linq;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.Model.Shares.SDS;
using ch.iterate.mountainduck.windows.ViewModels.SDS;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    /// <summary>Each rule holds only while its option is on and is checked again on every edit.</summary>
    public class CreateSDSUploadShareViewModelTests
    {
        private readonly CreateSDSUploadShareViewModel model = new CreateSDSUploadShareViewModel(
            new CreateSDSUploadShareModel(null, new Path("/uploads", java.util.EnumSet.of(AbstractPath.Type.directory))));

        /// <summary>
        /// GetErrors returns a non-generic sequence, hence the Cast&lt;string&gt; before Any; true
        /// means at least one message for that property.
        /// </summary>
        private bool Invalid(string property) => model.GetErrors(property).Cast<string>().Any();

        [Fact]
        public void PassphraseMustEqualItsConfirmationWhilePasswordIsOn()
        {
            // Mismatched passphrases give no error until Password is turned on.
            model.Passphrase = "secret";
            model.PassphraseConfirmation = "other";
            Assert.False(model.HasErrors);

            model.Password = true;
            Assert.True(Invalid(nameof(model.PassphraseConfirmation)));

            model.PassphraseConfirmation = "secret";
            Assert.False(model.HasErrors);
        }

        [Fact]
        public void MailNeedsARecipientWhileMailSendIsOn()
        {
            model.MailSend = true;
            // Only separators and spaces: " ;, " counts as no recipient, so MailRecipients is
            // invalid.
            model.MailRecipients = " ;, ";
            Assert.True(Invalid(nameof(model.MailRecipients)));

            model.MailRecipients = "someone@example.net";
            Assert.False(model.HasErrors);
        }

        [Fact]
        public void ExpiryDateMustBeInTheFutureWhileExpiresIsOn()
        {
            // Today is not in the future, but it only counts once Expires is on; tomorrow passes.
            model.ExpiryDate = DateTime.Today;
            Assert.False(model.HasErrors);

            model.Expires = true;
            Assert.True(Invalid(nameof(model.ExpiryDate)));

            model.ExpiryDate = DateTime.Today.AddDays(1);
            Assert.False(model.HasErrors);
        }

        [Fact]
        public void LimitsMustBePositiveWhileLimited()
        {
            // Turning both limits on while they still hold their starting values makes each limit
            // field invalid; 3 and 10 clear both errors.
            model.FileCountLimited = true;
            model.FileSizeLimited = true;
            Assert.True(Invalid(nameof(model.FileCountLimit)));
            Assert.True(Invalid(nameof(model.FileSizeLimit)));

            model.FileCountLimit = 3;
            model.FileSizeLimit = 10;
            Assert.False(model.HasErrors);
        }

        [Fact]
        public void SwitchingMailSendOffClearsTheMailFields()
        {
            model.MailSend = true;
            model.MailSubject = "Upload here";
            model.MailRecipients = "someone@example.net";
            model.MailBody = "Please upload";
            model.SMSRecipients = "+41 00 000 00 00";

            // Turning MailSend off empties the subject, recipients and body, so their
            // concatenation is empty, but it leaves the SMS recipients as they were.
            model.MailSend = false;

            Assert.Equal(string.Empty, model.MailSubject + model.MailRecipients + model.MailBody);
            Assert.Equal("+41 00 000 00 00", model.SMSRecipients);
        }

        [Fact]
        public void SwitchingPasswordOffClearsThePassphrases()
        {
            model.Password = true;
            model.Passphrase = "secret";
            model.PassphraseConfirmation = "other";
            model.SMSRecipients = "+41 00 000 00 00";

            // Unlike MailSend, turning Password off also empties the SMS recipients, besides both
            // passphrases, and removes the mismatch error.
            model.Password = false;

            Assert.Equal(string.Empty, model.Passphrase + model.PassphraseConfirmation + model.SMSRecipients);
            Assert.False(model.HasErrors);
        }
    }
}
