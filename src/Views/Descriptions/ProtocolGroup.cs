/*
 * Holds protocol groups declared in XAML, where the ContentProperty attribute makes child elements
 * fill ProtocolTypes. It maps a protocol to the position of the first group that lists its type.
 */
using ch.cyberduck.core;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace ch.iterate.mountainduck.windows.Views.Descriptions
{
	[ContentProperty("ProtocolTypes")]
	public class ProtocolGroup
	{
		public ProtocolTypeCollection ProtocolTypes { get; set; } = new ProtocolTypeCollection();

		public class ProtocolTypeCollection : Collection<ProtocolType>
		{
			public bool Contains(Protocol.Type type)
			{
				foreach( var item in this )
				{
					// A match needs the enum value's integer to equal the protocol type's ordinal.
					if( (int)item.Type == type.ordinal() )
						return true;
				}
				return false;
			}
		}
	}

	public class ProtocolGroupCollection : Collection<ProtocolGroup>
	{
		/// <summary>
		/// Returns a float so that unbundled or unlisted protocols can sort after every group as
		/// positive infinity. For example, a type listed in groups 1 and 2 gets 1.
		/// </summary>
		public float Index(Protocol protocol)
		{
			// not bundled protocols are displayed at the end
			if( !protocol.isBundled() )
				return float.PositiveInfinity;

			for( int i = 0; i < base.Count; i++ )
			{
				if( base[i].ProtocolTypes.Contains(protocol.getType()) )
					return i;
			}

			return float.PositiveInfinity;
		}
	}
}
