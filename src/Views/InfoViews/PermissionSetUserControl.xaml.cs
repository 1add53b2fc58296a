/*
 * A reusable permission-set panel with a Title dependency property that defaults to an empty
 * string, so each instance can carry its own label.
 */
using System.Windows;
using System.Windows.Controls;

namespace ch.iterate.mountainduck.windows.Views.InfoViews
{
    /// <summary>
    /// Interaction logic for PermissionSetUserControl.xaml
    /// </summary>
    public partial class PermissionSetUserControl : UserControl
    {
        /// <summary>
        /// Registering Title as a dependency property lets bindings and styles set it. The CLR
        /// wrapper below only forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(PermissionSetUserControl), new PropertyMetadata(string.Empty));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public PermissionSetUserControl()
        {
            InitializeComponent();
        }
    }
}
