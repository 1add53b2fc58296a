/*
 * Builds a crash report from an ExceptionReportInfo in three sections: Application, Environment
 * and Exception. Each section is made of labelled lines joined with the platform line break.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ch.iterate.mountainduck.windows.Reporting
{
    /// <summary>
    /// Writes the crash report: the application and its version, the environment it ran in and
    /// the exception with its inner exceptions and stack traces.
    /// </summary>
    public static class ExceptionReportGenerator
    {
        public static ExceptionReport CreateExceptionReport(ExceptionReportInfo info)
        {
            Assembly assembly = typeof(ExceptionReportGenerator).Assembly;
            ExceptionReport report = new ExceptionReport();
            // The version prefers the informational version attribute and otherwise uses the
            // assembly version; the date is UTC in the invariant "u" format, so it reads the same
            // in any culture.
            report.Add("Application", string.Join(Environment.NewLine,
                $"Name: {info.AppName}",
                $"Version: {assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? assembly.GetName().Version?.ToString()}",
                $"Date: {DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture)}"));
            // The working set in bytes becomes whole megabytes by integer division, so 52,428,800
            // bytes shows as 50 MB; uptime is the current local time minus the process start time.
            report.Add("Environment", string.Join(Environment.NewLine,
                $"Operating system: {RuntimeInformation.OSDescription} ({Environment.OSVersion})",
                $"Architecture: {RuntimeInformation.OSArchitecture}, process {RuntimeInformation.ProcessArchitecture}",
                $"Runtime: {RuntimeInformation.FrameworkDescription}",
                $"Culture: {CultureInfo.CurrentCulture.Name}, UI {CultureInfo.CurrentUICulture.Name}",
                $"Memory: {Environment.WorkingSet / (1024 * 1024)} MB working set",
                $"Uptime: {DateTime.Now - Process.GetCurrentProcess().StartTime}"));
            // With no exception the section text is null, so the section renders as its title
            // followed by empty lines.
            report.Add("Exception", info.MainException?.ToString());
            return report;
        }
    }
}
