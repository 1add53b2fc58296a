/*
 * Builds once the list of encoding names offered for selection: the localized default entry first,
 * then every charset the default provider reports.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ch.iterate.mountainduck.windows.i18n;
using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.Services
{
    public class EncodingsProvider
    {
        public ReadOnlyCollection<string> Encodings { get; }
        public EncodingsProvider()
        {
            List<string> encodings = new() { LocalizableStrings.Default };
            encodings.AddRange(new DefaultCharsetProvider().availableCharsets());
            Encodings = encodings.AsReadOnly();
        }
    }
}
