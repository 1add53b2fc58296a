// Stand-in for the core library's failures (ch.cyberduck.core.exception): BackgroundException with
// a message and a detail, and the kinds the program and the other stand-ins raise or catch.
namespace ch.cyberduck.core.exception
{
    public class BackgroundException : java.lang.Exception
    {
        private readonly string detail;

        public BackgroundException(System.Exception cause) : base(cause)
        {
            detail = cause?.Message;
        }

        public BackgroundException(string detail, System.Exception cause) : base(cause?.Message ?? detail, cause)
        {
            this.detail = detail;
        }

        public BackgroundException(string message, string detail) : base(message)
        {
            this.detail = detail;
        }

        /// <summary>The longer explanation shown below the message.</summary>
        public string getDetail() => detail;

        public override string ToString() => detail == null ? base.ToString() : $"{GetType().FullName}: {Message}. {detail}";
    }

    public class AccessDeniedException : BackgroundException
    {
        public AccessDeniedException(string detail) : base("Access denied", detail) { }
        public AccessDeniedException(string detail, System.Exception cause) : base(detail, cause) { }
    }

    public class LocalAccessDeniedException : AccessDeniedException
    {
        public LocalAccessDeniedException(string detail) : base(detail) { }
        public LocalAccessDeniedException(string detail, System.Exception cause) : base(detail, cause) { }
    }

    public class ConnectionCanceledException : BackgroundException
    {
        public ConnectionCanceledException() : base("Connection canceled", (string)null) { }
        public ConnectionCanceledException(string detail) : base("Connection canceled", detail) { }
        public ConnectionCanceledException(System.Exception cause) : base(cause) { }
    }

    public class HostParserException : BackgroundException
    {
        public HostParserException(string detail) : base("Failure parsing URL", detail) { }
    }

    public class UnsupportedException : BackgroundException
    {
        public UnsupportedException() : base("Unsupported", (string)null) { }
        public UnsupportedException(string detail) : base("Unsupported", detail) { }
    }

    public class NotfoundException : BackgroundException
    {
        public NotfoundException(string detail) : base("Not found", detail) { }
    }
}
