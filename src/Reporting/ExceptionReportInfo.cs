using System;

namespace ch.iterate.mountainduck.windows.Reporting
{
    /// <summary>
    /// What a crash report is made of: the exception that ended the program and its name.
    /// </summary>
    public class ExceptionReportInfo
    {
        public string AppName { get; set; }

        public Exception MainException { get; set; }
    }
}
