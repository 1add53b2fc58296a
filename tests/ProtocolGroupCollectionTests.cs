/*
 * Checks the number ProtocolGroupCollection.Index gives a protocol. It is the position of the
 * first group that lists the protocol's type, or positive infinity when no group lists it or the
 * protocol is not bundled.
 */
using System;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.Views.Descriptions;
using Xunit;

namespace ch.iterate.mountainduck.windows.Tests
{
    public class ProtocolGroupCollectionTests
    {
        private class TestProtocol : AbstractProtocol
        {
            private readonly Scheme scheme;
            private readonly bool bundled;

            public TestProtocol(string scheme, bool bundled)
            {
                // Finds the scheme by name among Scheme.values(); only the scheme and the bundled
                // flag differ between cases.
                this.scheme = Array.Find(Scheme.values(), s => s.name() == scheme);
                this.bundled = bundled;
            }

            public override string getIdentifier() => scheme.name();
            public override string getDescription() => scheme.name();
            public override Scheme getScheme() => scheme;
            public override bool isBundled() => bundled;
        }

        private static ProtocolGroup Group(params Protocol.Type.__Enum[] types)
        {
            var group = new ProtocolGroup();
            foreach (var type in types)
            {
                group.ProtocolTypes.Add(new ProtocolType { Type = type });
            }
            return group;
        }

        [Theory]
        [InlineData("s3", true, 0f)]
        [InlineData("sftp", true, 1f)]
        [InlineData("dav", true, float.PositiveInfinity)]
        [InlineData("sftp", false, float.PositiveInfinity)]
        public void FirstGroupHoldingTheTypeWinsUnbundledAndUnlistedLast(string scheme, bool bundled, float expected)
        {
            // s3 is in both groups and gets 0, from the first group. sftp is only in the second
            // and gets 1. dav is in neither and gets infinity, and an unbundled sftp gets infinity
            // even though it is listed.
            var groups = new ProtocolGroupCollection
            {
                Group(Protocol.Type.__Enum.s3),
                Group(Protocol.Type.__Enum.sftp, Protocol.Type.__Enum.s3)
            };

            Assert.Equal(expected, groups.Index(new TestProtocol(scheme, bundled)));
        }
    }
}
