using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Controls
{
    /// <summary>
    /// Menu entry holding a text box. Typing raises TextChanged, which bubbles up to this item, so
    /// the owner can listen on the item itself. The menu stays open when the entry is clicked.
    /// </summary>
    public class SearchBoxMenuItem : MenuItem
    {
        private readonly TextBox textBox = new TextBox { MinWidth = 160 };

        public SearchBoxMenuItem()
        {
            Header = textBox;
            StaysOpenOnClick = true;
        }

        public string SearchText => textBox.Text;
    }
}
