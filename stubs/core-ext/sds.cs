// Stand-in for the core library's data-room storage support (ch.cyberduck.core.sds and its
// generated REST model ch.cyberduck.core.sds.io.swagger.client.model): the upload-share request,
// and the worker meant to create it, which is refused: no data-room server exists here.
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.sds.io.swagger.client.model;

namespace ch.cyberduck.core.sds.io.swagger.client.model
{
    public class ObjectExpiration
    {
        private java.lang.Boolean enabled;
        private org.joda.time.DateTime expireAtValue;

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
    }
}

namespace ch.cyberduck.core.sds
{
    /// <summary>
    /// Asks the data-room server to create an upload share for a folder. No such server is
    /// reachable here, so the request is refused.
    /// </summary>
    public class UploadShareWorker : worker.Worker
    {
        private readonly Path file;

        public UploadShareWorker(Path file, CreateUploadShareRequest options, PasswordCallback callback, Share.ShareeCallback prompt)
        {
            this.file = file;
        }

        public override object run()
        {
            throw new UnsupportedException($"Creating an upload share for {file.getName()} needs a data room server.");
        }

        public override string ToString() => $"Creating upload share for {file.getName()}";
    }
}
