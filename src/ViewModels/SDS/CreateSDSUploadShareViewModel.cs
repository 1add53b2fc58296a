/*
 * Backs the dialog that creates an upload share for Model.Path. Every editable property reads and
 * writes CreateSDSUploadShareModel. A setter acts only when the value differs: it then notifies
 * bindings and revalidates the whole view model with CreateSDSUploadShareViewModelValidator.
 * CreateCommand turns the model into a CreateUploadShareRequest and runs UploadShareWorker on the
 * controller's background queue from a thread-pool task, waiting there for its URL. It then
 * reports success, optionally copies the URL, and closes the window. Turning off Password or
 * MailSend clears the fields that depend on them.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using ch.cyberduck.core.local;
using ch.cyberduck.ui.pasteboard;
using ch.iterate.mountainduck.windows.i18n;
using ch.iterate.mountainduck.windows.Model.Shares.SDS;
using ch.iterate.mountainduck.windows.Services.Interfaces;
using ch.iterate.mountainduck.windows.Validation.SDS;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;
using ch.iterate.mountainduck.windows.Model;
using org.apache.logging.log4j;
using FileSizeSuffix = ch.iterate.mountainduck.windows.Model.FileSizeSuffix;
using ch.iterate.mountainduck.windows.Interop;
using System.Threading;
using System.Threading.Tasks;
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.sds;
using ch.cyberduck.core.sds.io.swagger.client.model;
using ch.cyberduck.core.worker;
using ch.iterate.mountainduck.windows.Services.Dialog;
using Ch.Cyberduck.Core.TaskDialog;
using org.joda.time;
using DateTime = System.DateTime;
using Logger = org.apache.logging.log4j.Logger;
using PreferencesStrings = ch.iterate.mountainduck.windows.i18n.PreferencesStrings;

namespace ch.iterate.mountainduck.windows.ViewModels.SDS
{
    public class CreateSDSUploadShareViewModel : CreateSDSShareViewModel<CreateSDSUploadShareViewModel>
    {
        /// <summary>
        /// Declared new to hide the base class logger; it is named after this type's
        /// assembly-qualified name.
        /// </summary>
        public static new Logger Logger { get; } = LogManager.getLogger(typeof(CreateSDSUploadShareViewModel).AssemblyQualifiedName);
        /// <summary>
        /// Sent as the share's notes. Like the other model-backed setters, a change is written to
        /// the model, announced with NotifyAuto and followed by a full revalidation, which also
        /// announces HasErrors.
        /// </summary>
        public string Annotations
        {
            get { return Model.Annotations; }
            set
            {
                if (this.WouldChange(Model.Annotations, value))
                {
                    Model.Annotations = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        private Command<Window> cancelCommand;
        public Command<Window> CancelCommand
        {
            get
            {
                // Created on first access and reused afterwards. The command receives the window
                // to close as its parameter.
                return cancelCommand ?? (cancelCommand = new Command<Window>((window) =>
                {
                    window.Close();
                }));
            }
        }

        private Command<Window> createCommand;
        public Command<Window> CreateCommand
        {
            get
            {
                // The disposable from Lock() stays open until the share is created, reported and
                // the window closed, or until creation yields nothing or throws.
                return createCommand ?? (createCommand = new Command<Window>(async (window) =>
                           {
                               using (Lock())
                               {
                                   DescriptiveUrl sharelink = await CreateShareLink(window);
                                   // A null or DescriptiveUrl.EMPTY result shows no message and
                                   // leaves the window open.
                                   if (sharelink != null && !DescriptiveUrl.EMPTY.equals(sharelink))
                                   {
                                       IDialogService dialogService = App.GetInstance<IDialogService>();

                                       // The dialog is owned by the window's native handle and
                                       // offers Continue and Copy. Only an IDOK result copies the
                                       // link to the pasteboard as a URL.
                                       if (dialogService.Show(new WindowInteropHelper(window).Handle,
                                               false,
                                               UploadStrings.CreateUploadShare,
                                               null,
                                               string.Format(SDSStrings
                                                   .YouHaveSuccessfullyCreatedTheUploadAccountP1,
                                                   Model.Path.getName()),
                                               null, null, false, default(TASKDIALOG_COMMON_BUTTON_FLAGS),
                                               new[] { PromptStrings.Continue, MainStrings.Copy }
                                           ).Button == MESSAGEBOX_RESULT.IDOK)
                                       {
                                           PasteboardServiceFactory.get().add(PasteboardService.Type.url,
                                               sharelink.getUrl());
                                       }

                                       // Closing is queued on the application dispatcher, so the
                                       // window is closed on the dispatcher's thread whichever
                                       // thread resumes after the await.
                                       await App.Dispatcher.InvokeAsync(window.Close);
                                   }
                               }
                           }));
            }
        }

        /// <summary>
        /// Controls whether expiry is enabled. CreateShareLink sends the date in either case,
        /// together with this flag.
        /// </summary>
        public bool Expires
        {
            get { return Model.Expires; }
            set
            {
                if (this.WouldChange(Model.Expires, value))
                {
                    Model.Expires = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        /// <summary>
        /// The time of day chosen here does not reach the request unchanged, because
        /// CreateShareLink replaces it with midnight.
        /// </summary>
        public DateTime ExpiryDate
        {
            get { return Model.ExpiryDate; }
            set
            {
                if (this.WouldChange(Model.ExpiryDate, value))
                {
                    Model.ExpiryDate = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        /// <summary>
        /// Sent as the maximum number of slots, but only while FileCountLimited is true.
        /// </summary>
        public int FileCountLimit
        {
            get { return Model.FileCountLimit; }
            set
            {
                if (this.WouldChange(Model.FileCountLimit, value))
                {
                    Model.FileCountLimit = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public bool FileCountLimited
        {
            get { return Model.FileCountLimited; }
            set
            {
                if (this.WouldChange(Model.FileCountLimited, value))
                {
                    Model.FileCountLimited = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        /// <summary>
        /// Multiplied by FileSizeLimitSuffix.Modifier to give the size that is sent, and used only
        /// while FileSizeLimited is true.
        /// </summary>
        public int FileSizeLimit
        {
            get { return Model.FileSizeLimit; }
            set
            {
                if (this.WouldChange(Model.FileSizeLimit, value))
                {
                    Model.FileSizeLimit = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public bool FileSizeLimited
        {
            get { return Model.FileSizeLimited; }
            set
            {
                if (this.WouldChange(Model.FileSizeLimited, value))
                {
                    Model.FileSizeLimited = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public FileSizeSuffix FileSizeLimitSuffix
        {
            get { return Model.FileSizeLimitSuffix; }
            set
            {
                if (this.WouldChange(Model.FileSizeLimitSuffix, value))
                {
                    Model.FileSizeLimitSuffix = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public string MailBody
        {
            get { return Model.MailBody; }
            set
            {
                if (this.WouldChange(Model.MailBody, value))
                {
                    Model.MailBody = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public string MailRecipients
        {
            get { return Model.MailRecipients; }
            set
            {
                if (this.WouldChange(Model.MailRecipients, value))
                {
                    Model.MailRecipients = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public bool MailSend
        {
            get { return Model.MailSend; }
            set
            {
                if (this.WouldChange(Model.MailSend, value))
                {
                    Model.MailSend = value;

                    // Switching mail off clears the mail fields. The SMS recipients stay, because SMS
                    // depends on the password alone. NotifyAll is used because several bound
                    // properties change at once.
                    if (!value)
                    {
                        Model.MailSubject = string.Empty;
                        Model.MailRecipients = string.Empty;
                        Model.MailBody = string.Empty;
                    }

                    NotifyAll();
                    this.ValidateAllProperties();
                }
            }
        }

        public string MailSubject
        {
            get { return Model.MailSubject; }
            set
            {
                if (this.WouldChange(Model.MailSubject, value))
                {
                    Model.MailSubject = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public CreateSDSUploadShareModel Model { get; }

        public bool NotifyUpload
        {
            get { return Model.NotifyUpload; }
            set
            {
                if (this.WouldChange(Model.NotifyUpload, value))
                {
                    Model.NotifyUpload = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public string Passphrase
        {
            get { return Model.Passphrase; }
            set
            {
                if (this.WouldChange(Model.Passphrase, value))
                {
                    Model.Passphrase = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public string PassphraseConfirmation
        {
            get { return Model.PassphraseConfirm; }
            set
            {
                if (this.WouldChange(Model.PassphraseConfirm, value))
                {
                    Model.PassphraseConfirm = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        /// <summary>
        /// Turning the password off clears the passphrase, its confirmation and the SMS recipients,
        /// since CreateShareLink sends SMS only with a password. NotifyAll then refreshes every
        /// cleared field and the read-only values.
        /// </summary>
        public bool Password
        {
            get { return Model.Password; }
            set
            {
                if (this.WouldChange(Model.Password, value))
                {
                    Model.Password = value;

                    if (!value)
                    {
                        Model.Passphrase = string.Empty;
                        Model.PassphraseConfirm = string.Empty;
                        Model.SMSRecipients = string.Empty;
                    }

                    NotifyAll();
                    this.ValidateAllProperties();
                }
            }
        }

        /// <summary>
        /// Read-only pass-throughs from the model. They are announced again by the NotifyAll calls
        /// in the Password and MailSend setters.
        /// </summary>
        public bool PasswordRequired => Model.PasswordRequired;

        public bool RevealUploadedFiles
        {
            get { return Model.RevealUploadedFiles; }
            set
            {
                if (this.WouldChange(Model.RevealUploadedFiles, value))
                {
                    Model.RevealUploadedFiles = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        /// <summary>
        /// Used only while Password is on. CreateShareLink splits this text on ';' and ','.
        /// </summary>
        public string SMSRecipients
        {
            get { return Model.SMSRecipients; }
            set
            {
                if (this.WouldChange(Model.SMSRecipients, value))
                {
                    Model.SMSRecipients = value;
                    NotifyAuto();
                    this.ValidateAllProperties();
                }
            }
        }

        public bool SMSEnabled => Model.SMSEnabled;

        /// <summary>
        /// One validator instance per view model, used by ValidateAllProperties.
        /// </summary>
        public override Validation.FluentValidator<CreateSDSUploadShareViewModel> Validator { get; } = new CreateSDSUploadShareViewModelValidator();

        /// <summary>
        /// Validates once at construction, so errors and HasErrors reflect the initial model before
        /// any edit.
        /// </summary>
        public CreateSDSUploadShareViewModel(CreateSDSUploadShareModel model)
        {
            Model = model;
            this.ValidateAllProperties();
        }

        /// <summary>
        /// Runs the validator over all properties and then announces HasErrors, so bindings on it
        /// update after every change.
        /// </summary>
        public override void ValidateAllProperties()
        {
            Validator.Validate(this);

            Notify(nameof(HasErrors));
        }

        /// <summary>
        /// Builds the request from the model on the calling thread, then runs the worker and
        /// returns the URL it delivers.
        /// </summary>
        private async Task<DescriptiveUrl> CreateShareLink(Window window)
        {
            try
            {
                CreateUploadShareRequest options = new CreateUploadShareRequest();

                // The expiration is always set, with enableExpiration carrying Expires. ExpiryDate
                // becomes UTC milliseconds since the Unix epoch: ticks are divided by 10,000, so
                // one day of 864,000,000,000 ticks gives 86,400,000 ms.
                // withTime(LocalTime.MIDNIGHT) then moves the time to the start of that day in the
                // joda DateTime's zone.
                options.setExpiration(new ObjectExpiration()
                    .enableExpiration(java.lang.Boolean.valueOf(Model.Expires))
                    .expireAt(new org.joda.time.DateTime(Model.ExpiryDate.ToUniversalTime()
                            .Subtract(DateTime.UnixEpoch)
                            .Ticks / TimeSpan.TicksPerMillisecond)
                        .withTime(LocalTime.MIDNIGHT)
                    ));

                options.setNotifyCreator(java.lang.Boolean.valueOf(Model.NotifyUpload));

                // Without Password, no password is sent.
                options.setPassword(Model.Password ? Model.Passphrase : null);

                options.setSendMail(java.lang.Boolean.valueOf(Model.MailSend));

                // Recipients, subject and body are added only when mail is sent.
                if (Model.MailSend)
                {
                    // Mail recipients may be separated by spaces, semicolons or commas and are
                    // rejoined with ';'. For example, "a,b c" becomes "a;b;c" and "a, b" becomes "a;b".
                    options.setMailRecipients(string.Join(";", Model.MailRecipients.Split(new[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries)));
                    options.setMailSubject(Model.MailSubject);
                    options.setMailBody(Model.MailBody);
                }

                // SMS needs both Password and non-blank recipients. The recipients are split on
                // ';' and ',' only, keeping empty parts and spaces, so "a, b" becomes "a; b" and
                // "a,,b" becomes "a;;b".
                if (Model.Password && !string.IsNullOrWhiteSpace(Model.SMSRecipients))
                {
                    options.setSendSms(java.lang.Boolean.TRUE);
                    options.setSmsRecipients(string.Join(";", Model.SMSRecipients.Split(new[] { ';', ',' })));
                }

                // An unlimited count or size is sent as null rather than as a number.
                options.setMaxSlots(Model.FileCountLimited ? java.lang.Integer.valueOf(Model.FileCountLimit) : null);

                // For example, a limit of 5 with a Modifier of 1024 sends 5120.
                options.setMaxSize(Model.FileSizeLimited
                    ? java.lang.Long.valueOf(Model.FileSizeLimit * Model.FileSizeLimitSuffix.Modifier)
                    : null);

                options.setNotes(Model.Annotations);

                options.setShowUploadedFiles(java.lang.Boolean.valueOf(Model.RevealUploadedFiles));

                // The worker is started from a thread-pool task. That task's thread blocks on
                // delivered until the callback hands over the URL, which keeps the blocking off
                // the thread that awaits this method.
                return await Task.Run(() =>
                {
                    DescriptiveUrl result = null;
                    ManualResetEventSlim delivered = new ManualResetEventSlim();
                    var controller = App.GetInstance<ch.cyberduck.core.Controller>();
                    var alertCallback = new WindowReferenceAlertCallback(window);
                    // The action runs UploadShareWorker against the filesystem's pool. It uses a
                    // password callback from PasswordCallbackFactory, disables the sharee
                    // callback, and passes the worker's result to its last argument.
                    var background = new NativeWorkerBackgroundAction<DescriptiveUrl>(controller,
                        Model.Filesystem.getPool(),
                        new UploadShareWorker(
                            Model.Path,
                            options,
                            PasswordCallbackFactory.get(controller),
                            Share.ShareeCallback.disabled),
                        controller,
                        alertCallback,
                        url =>
                        {
                            // result is written before Set, so the waiting thread sees it once
                            // Wait returns.
                            result = url;
                            delivered.Set();
                        });
                    controller.background(background);
                    delivered.Wait();

                    return result;
                });
            }
            catch (BackgroundException e)
            {
                // A BackgroundException is logged at debug level and rethrown to the command that
                // awaited this method.
                Logger.debug(e.Message, e);

                throw e;
            }
        }
    }
}
