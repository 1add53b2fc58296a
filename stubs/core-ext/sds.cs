// Stand-in for the core library's data-room storage support (ch.cyberduck.core.sds and its
// generated REST model ch.cyberduck.core.sds.io.swagger.client.model): the upload-share request,
// and the worker that creates it by posting the folder's path and the options that are set as a
// form to the setting sds.share.url (the stand-in server in stubs/server), whose answer is the
// share's link.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.sds.io.swagger.client.model;

namespace ch.cyberduck.core.sds.io.swagger.client.model
{
    public class ObjectExpiration
    {
        internal java.lang.Boolean enabled;
        internal org.joda.time.DateTime expireAtValue;

        public ObjectExpiration enableExpiration(java.lang.Boolean enableExpiration)
        {
            enabled = enableExpiration;
            return this;
        }

        public ObjectExpiration expireAt(org.joda.time.DateTime expireAt)
        {
            expireAtValue = expireAt;
            return this;
        }
    }

    /// <summary>The options of an upload share as sent to the server.</summary>
    public class CreateUploadShareRequest
    {
        private ObjectExpiration expiration;
        private java.lang.Boolean notifyCreator, sendMail, sendSms, showUploadedFiles;
        private string password, mailRecipients, mailSubject, mailBody, smsRecipients, notes;
        private java.lang.Integer maxSlots;
        private java.lang.Long maxSize;

        public void setExpiration(ObjectExpiration value) => expiration = value;
        public void setNotifyCreator(java.lang.Boolean value) => notifyCreator = value;
        public void setPassword(string value) => password = value;
        public void setSendMail(java.lang.Boolean value) => sendMail = value;
        public void setMailRecipients(string value) => mailRecipients = value;
        public void setMailSubject(string value) => mailSubject = value;
        public void setMailBody(string value) => mailBody = value;
        public void setSendSms(java.lang.Boolean value) => sendSms = value;
        public void setSmsRecipients(string value) => smsRecipients = value;
        public void setMaxSlots(java.lang.Integer value) => maxSlots = value;
        public void setMaxSize(java.lang.Long value) => maxSize = value;
        public void setNotes(string value) => notes = value;
        public void setShowUploadedFiles(java.lang.Boolean value) => showUploadedFiles = value;

        /// <summary>The options that are set, by name; the expiry date only when expiry is enabled.</summary>
        internal IEnumerable<KeyValuePair<string, string>> Fields()
        {
            (string, object)[] fields =
            {
                ("expireAt", expiration?.enabled?.booleanValue() == true ? expiration.expireAtValue : null),
                ("notifyCreator", notifyCreator), ("password", password), ("sendMail", sendMail),
                ("mailRecipients", mailRecipients), ("mailSubject", mailSubject), ("mailBody", mailBody),
                ("sendSms", sendSms), ("smsRecipients", smsRecipients), ("maxSlots", maxSlots),
                ("maxSize", maxSize), ("notes", notes), ("showUploadedFiles", showUploadedFiles)
            };
            return fields.Where(f => f.Item2 != null).Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2.ToString()));
        }
    }
}

namespace ch.cyberduck.core.sds
{
    /// <summary>
    /// Asks the data-room server to create an upload share for a folder and returns its link. A
    /// server that cannot be reached or answers an error fails the work with the reason.
    /// </summary>
    public class UploadShareWorker : worker.Worker
    {
        private readonly Path file;
        private readonly CreateUploadShareRequest options;

        public UploadShareWorker(Path file, CreateUploadShareRequest options, PasswordCallback callback, Share.ShareeCallback prompt)
        {
            this.file = file;
            this.options = options;
        }

        public override object run()
        {
            List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("path", file.getAbsolute()) };
            form.AddRange(options.Fields());
            try
            {
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = client.PostAsync(PreferencesFactory.get().getProperty("sds.share.url"), new FormUrlEncodedContent(form)).GetAwaiter().GetResult())
                {
                    response.EnsureSuccessStatusCode();
                    return new DescriptiveUrl(response.Content.ReadAsStringAsync().GetAwaiter().GetResult().Trim(), null);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is TaskCanceledException || e is UriFormatException)
            {
                throw new BackgroundException($"Creating an upload share for {file.getName()} failed.", e.Message);
            }
        }

        public override string ToString() => $"Creating upload share for {file.getName()}";
    }
}
