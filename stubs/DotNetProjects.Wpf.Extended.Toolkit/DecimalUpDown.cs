// Stand-in for Xceed.Wpf.Toolkit.DecimalUpDown, written from the callers in this repository
// (ConvertTextToValue, the TextBox part, Value). The text box commits its text on losing focus
// or on Enter; Up/Down step the value by Increment.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class DecimalUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(decimal?), typeof(DecimalUpDown),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((DecimalUpDown)d).SyncTextFromValue()));

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register(nameof(Increment), typeof(decimal?), typeof(DecimalUpDown), new PropertyMetadata((decimal?)1m));

        static DecimalUpDown()
        {
            var box = new FrameworkElementFactory(typeof(TextBox), "PART_TextBox");
            TemplateProperty.OverrideMetadata(typeof(DecimalUpDown),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(DecimalUpDown)) { VisualTree = box }));
        }

        public decimal? Value
        {
            get => (decimal?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public decimal? Increment
        {
            get => (decimal?)GetValue(IncrementProperty);
            set => SetValue(IncrementProperty, value);
        }

        /// <summary>The editable text part of the template.</summary>
        protected TextBox TextBox { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (TextBox != null)
            {
                TextBox.LostFocus -= TextBox_LostFocus;
                TextBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }
            TextBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (TextBox != null)
            {
                TextBox.LostFocus += TextBox_LostFocus;
                TextBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                SyncTextFromValue();
            }
        }

        /// <summary>Parses the text with the current culture; empty text is no value.</summary>
        protected virtual decimal? ConvertTextToValue(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            return decimal.Parse(text, NumberStyles.Any, CultureInfo.CurrentCulture);
        }

        protected virtual string ConvertValueToText()
        {
            return Value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
        }

        private void CommitText()
        {
            if (TextBox == null)
                return;
            try
            {
                Value = ConvertTextToValue(TextBox.Text);
            }
            catch (System.FormatException)
            {
                SyncTextFromValue();
            }
            catch (System.OverflowException)
            {
                SyncTextFromValue();
            }
        }

        private void SyncTextFromValue()
        {
            if (TextBox != null)
                TextBox.Text = ConvertValueToText();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e) => CommitText();

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    CommitText();
                    break;
                case Key.Up:
                    CommitText();
                    Value = (Value ?? 0m) + (Increment ?? 1m);
                    e.Handled = true;
                    break;
                case Key.Down:
                    CommitText();
                    Value = (Value ?? 0m) - (Increment ?? 1m);
                    e.Handled = true;
                    break;
            }
        }
    }
}
