// Stand-in for the Xceed WPF toolkit's IntegerUpDown (not served): a text box holding a nullable integer Value.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// This is a plain TextBox: unlike the toolkit's control, it has no spin buttons and no
    /// Minimum, Maximum or Increment.
    /// </summary>
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((IntegerUpDown)d).Text = e.NewValue?.ToString() ?? string.Empty));

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int? parsed = int.TryParse(Text, out var v) ? v : null;
            if (parsed != Value) Value = parsed;
        }
    }
}
