/*
 * Checks that a DerivedCyberduckCollection is already up to date when the source's
 * CollectionChanged listeners run.
 */
using System.Linq;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.Interop;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class DerivedCyberduckCollectionTests
    {
        [Fact]
        public void ListenerHeardBeforeTheDerivedCollectionReadsAndFindsTheNewItem()
        {
            var source = new CyberduckCollection<Collection, string>(new Collection());
            DerivedCyberduckCollection<string, string> derived = null;
            string[] read = null;
            string found = null;
            // This handler is subscribed before the derived collection exists, so it runs ahead of
            // it, yet both enumeration and Find must already see "a" mapped to "A".
            source.CollectionChanged += (_, _) =>
            {
                read = derived.ToArray();
                found = derived.Find("a");
            };
            derived = new DerivedCyberduckCollection<string, string>(source, s => s.ToUpperInvariant());

            source.Add("a");

            Assert.Equal(new[] { "A" }, read);
            Assert.Equal("A", found);
        }
    }
}
