/*
 * Wraps one protocol enum value so it can be listed inside a ProtocolGroup.
 */
using ch.cyberduck.core;

namespace ch.iterate.mountainduck.windows.Views.Descriptions
{
	public class ProtocolType
	{
		public Protocol.Type.__Enum Type { get; set; }
	}
}
