/*
 * Keeps a read-only IsTextTrimmed flag on every TextBlock up to date, and offers an IsDialogText
 * flag that appends an ellipsis to the text. A class-level SizeChanged handler is registered once
 * in the static constructor. On each size change it measures the text with FormattedText and
 * compares that width with the room inside the padding. Setting IsDialogText, either directly or
 * through its property-changed callback, stores the value and adds the suffix when it is missing.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SpinFire.Controls.Utilities
{
    public static class TextBlockUtilities
    {
        private const string _ellipsisText = "...";

        /// <summary>
        /// The key is private, so only this class can write IsTextTrimmed; outside code can only
        /// read it through the public property.
        /// </summary>
        private static readonly DependencyPropertyKey _IsTextTrimmedKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsTextTrimmed",
                typeof(bool),
                typeof(TextBlockUtilities),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsTextTrimmedProperty = _IsTextTrimmedKey.DependencyProperty;

        public static readonly DependencyProperty IsDialogTextProperty;

        static TextBlockUtilities()
        {
            // Passing true makes the handler run even when another handler has already marked
            // SizeChanged as handled, so every TextBlock in the process is tracked.
            EventManager.RegisterClassHandler(typeof(TextBlock), FrameworkElement.SizeChangedEvent,
                new SizeChangedEventHandler(OnTextBlockSizeChanged), true);
            IsDialogTextProperty = DependencyProperty.RegisterAttached("IsDialogText", typeof(bool),
                typeof(TextBlockUtilities), new FrameworkPropertyMetadata(false,
                    OnIsDialogTextChanged));
        }
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTextTrimmed(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(IsTextTrimmedProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsDialogText(DependencyObject dependencyObject)
        {
            return (bool) dependencyObject.GetValue(IsDialogTextProperty);
        }

        private static bool CalculateIsTextTrimmed(TextBlock textBlock)
        {
            // Before arrange is valid, ActualWidth is not settled, so the last stored value is
            // returned unchanged.
            if (!textBlock.IsArrangeValid) return GetIsTextTrimmed(textBlock);

            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            var formattedText = new FormattedText(textBlock.Text, Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground, VisualUtilities.PixelsPerDip);

            // Both sides are truncated to whole units before comparing. For example, text 120.7
            // wide in a block with ActualWidth 110 and padding 2 and 2 compares 120 > 106, so the
            // result is true.
            return (int) formattedText.Width > (int) (textBlock.ActualWidth - textBlock.Padding.Left - textBlock.Padding.Right);
        }
        private static void OnIsDialogTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Calling the setter with the new value stores the same value again, which raises no
            // second change, and then applies the ellipsis.
            if (d is TextBlock textBlock) SetIsDialogText(textBlock, (bool) e.NewValue);
        }
        private static void SetIsTextTrimmed(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(_IsTextTrimmedKey, value);
        }
        public static void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is TextBlock textBlock)) return;

            // Blocks whose TextTrimming is None are reported as untrimmed without any measuring.
            SetIsTextTrimmed(textBlock, textBlock.TextTrimming != TextTrimming.None && CalculateIsTextTrimmed(textBlock));
        }
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static void SetIsDialogText(TextBlock target, bool value)
        {
            target.SetValue(IsDialogTextProperty, value);
            // Text that is null, empty or whitespace, or that already ends in three dots, is left
            // alone; setting the flag to false never removes a suffix.
            if (value && !string.IsNullOrWhiteSpace(target.Text) &&
                !target.Text.EndsWith(_ellipsisText, System.StringComparison.OrdinalIgnoreCase))
                target.Text = target.Text + _ellipsisText;
        }
    }
}
