/*
 * Groups ProtocolViewModel items in a collection view by the index that
 * ProtocolGroupCollection.Index returns, so items with equal indexes share a group.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows.Markup;
using ch.iterate.mountainduck.windows.ViewModels;
using ch.iterate.mountainduck.windows.ViewModels.Preferences;

namespace ch.iterate.mountainduck.windows.Views.Descriptions
{
	[ContentProperty("Groups")]
	public class ProtocolGroupDescription : GroupDescription
	{
		public ProtocolGroupCollection Groups { get; set; } = new ProtocolGroupCollection();

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			// All unbundled or unlisted protocols share the infinity group name.
			return this.Groups.Index((item as ProtocolViewModel).Protocol);
		}
	}
}
