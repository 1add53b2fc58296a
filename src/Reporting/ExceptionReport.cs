/*
 * Keeps titled sections in the order they are added, duplicates included, and renders each one as
 * a bracketed title line, then its text, then a blank line.
 */
using System.Collections.Generic;
using System.Text;

namespace ch.iterate.mountainduck.windows.Reporting
{
    /// <summary>
    /// A crash report as titled sections of text; ToString gives the whole report.
    /// </summary>
    public class ExceptionReport
    {
        private readonly List<KeyValuePair<string, string>> sections = new List<KeyValuePair<string, string>>();

        public void Add(string title, string text)
        {
            sections.Add(new KeyValuePair<string, string>(title, text));
        }

        public override string ToString()
        {
            StringBuilder report = new StringBuilder();
            foreach (KeyValuePair<string, string> section in sections)
            {
                // Add("Exception", "boom") renders "[Exception]", then "boom", then an empty line;
                // a null text renders as just a line break.
                report.AppendLine($"[{section.Key}]").AppendLine(section.Value).AppendLine();
            }
            return report.ToString();
        }
    }
}
