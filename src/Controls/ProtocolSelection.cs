using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ch.cyberduck.core;
using ch.iterate.mountainduck.windows.Interop;
using ch.iterate.mountainduck.windows.ViewModels;
using ch.iterate.mountainduck.windows.Views.Descriptions;

namespace ch.iterate.mountainduck.windows.Controls
{
    /// <summary>
    /// Drop-down of the enabled protocols as ProtocolViewModel items, grouped and ordered by
    /// Groups (bundled protocols of the listed types first, all others last). The group names are
    /// indexes, so each group is headed by a plain separator line only.
    /// </summary>
    public class ProtocolSelection : ComboBox
    {
        public ProtocolSelection()
        {
            ProtocolGroupDescription grouping = new ProtocolGroupDescription();
            foreach (Protocol.Type.__Enum type in System.Enum.GetValues(typeof(Protocol.Type.__Enum)))
            {
                grouping.Groups.Add(new ProtocolGroup { ProtocolTypes = { new ProtocolType { Type = type } } });
            }
            ListCollectionView view = new ListCollectionView(JavaList<Protocol>.Select(ProtocolFactory.get().find())
                .Select(p => new ProtocolViewModel(p))
                .OrderBy(p => grouping.Groups.Index(p.Protocol))
                .ThenBy(p => p.Description)
                .ToList());
            view.GroupDescriptions.Add(grouping);
            GroupStyle.Add(new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(Separator)) } });
            ItemsSource = view;
        }
    }
}
