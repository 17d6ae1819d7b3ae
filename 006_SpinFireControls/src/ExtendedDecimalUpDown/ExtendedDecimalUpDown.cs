using Xceed.Wpf.Toolkit;

namespace SpinFire.Controls.ExtendedDecimalUpDown
{
    /// <summary>
    /// The class <see cref="ExtendedDecimalUpDown"/> implements
    /// a new class inside xceed DecimadUpDown in order to security checks
    /// of the new value tot be parsed.
    /// </summary>
    public class ExtendedDecimalUpDown : DecimalUpDown
    {
        #region Protected

        /// <summary>
        /// Converts a string to a value.
        /// </summary>
        /// <param name="text">
        ///   The text to convert to value.
        /// </param>
        protected override decimal? ConvertTextToValue(string text)
        {
            decimal resultingValue;
            // Text that decimal.TryParse rejects is not passed to the base conversion. Instead the
            // box is cleared and the value becomes null. Parsing uses the current culture, so
            // "1,5" can be accepted or rejected depending on the locale.
            return decimal.TryParse(text, out resultingValue) ? base.ConvertTextToValue(text) : ClearTextValues(text);
        }
        #endregion

        private decimal? ClearTextValues(string text)
        {
            // Clearing the text keeps the rejected input from staying on screen next to a null
            // value.
            TextBox.Text = string.Empty;
            return null;
        }
    }
}
